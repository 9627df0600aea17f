public delegate void OnPurcasePackageSuccess(string skuId);
