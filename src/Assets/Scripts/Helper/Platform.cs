/*
 * Bridges the game to its Android host through one persistent MonoBehaviour. Awake or the lazy
 * Instance getter keeps a single object across scene loads, and Init caches the Unity player
 * activity in static fields. Static helpers then call named Java methods on it and return a fixed
 * fallback when it is null, as in debug builds. Purchases notify listeners and may enable ads-free
 * mode, a daily bonus counter is kept in PlayerPrefs by server day, and focus and quit events set
 * or cancel a notification alarm.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Listeners get the purchased SKU id; the field below is multicast, so a listener added twice runs
/// twice until it is removed twice.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);

public class Platform : MonoBehaviour
{

	/// <summary>
	/// On purcase package success.
	/// </summary>
	OnPurcasePackageSuccess onPurcasePackageSuccess;

	public void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
	{
		onPurcasePackageSuccess += listener;
	}

	public void UnRegisterOnPurchaseListener(OnPurcasePackageSuccess listener)
	{
		onPurcasePackageSuccess -= listener;
	}

	/// <summary>
	/// Listeners run first, even for SKUs missing from coinSkus; then the first matching index
	/// selects the flag in adsFree. For example, "coin_499" is index 1 and adsFree[1] is true, so
	/// SetAdsFree runs, while "coin_199" at index 0 does not.
	/// </summary>
	public void OnPurchaseSuccess(string skuId)
	{
		if (skuId == null)
		{
			return;
		}

		if (onPurcasePackageSuccess != null)
		{
			onPurcasePackageSuccess(skuId);
		}


		for (int i = 0; i < coinSkus.Length; i++)
		{
			if (skuId.Equals(coinSkus[i]))
			{
				if (adsFree[i])
				{
					SetAdsFree();
				}

				break;
			}
		}
	}

	private static Platform _instance;



	/// <summary>
	/// Reuses a Platform already in the scene or creates one; AddComponent runs Awake at once, so
	/// the new component has registered itself and run Init before it is assigned here.
	/// </summary>
	public static Platform Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (Platform)FindObjectOfType(typeof(Platform));
				if (_instance == null)
				{
					var go = new GameObject("Platform");
					_instance = go.AddComponent<Platform>();
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Dividing server seconds by this gives a day number, so a new day begins at each multiple of
	/// 86400 rather than 24 hours after a claim.
	/// </summary>
	private const long SECONDS_PER_DAY = 1 * 86400L;

	void Awake()
	{
		// The first instance is kept across scene loads; a duplicate destroys itself and returns
		// before Init, so Init runs only for the kept one.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			if (_instance != this)
			{
				Debug.LogWarning("There is already an instance created (" + _instance.name + "). Destroying new one.");
				Destroy(this.gameObject);
				return;
			}
		}

		Init();
	}

	public void Test()
	{
    }

    /// <summary>
    /// Static, so the activity handle is shared by all static helpers; while it is null, the
    /// guarded Java calls below do nothing.
    /// </summary>
    public static AndroidJavaClass jc;
	public static AndroidJavaObject currentActivity;

	public static Action videoClosed;

	void Init()
	{
        InitDailyBonus();
        // Bonus state is loaded before this check, but debug builds never fetch the activity, so
        // the helpers return their fallbacks.
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
            return;
        }

        if (null == currentActivity)
        {
            // UnityPlayer exposes the running Android activity as its static currentActivity
            // field; it is fetched only if not cached yet.
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// coinSkus, coinCount and adsFree are parallel: index i in each describes one product, so
    /// edits must keep all three aligned, and adsFree must be at least as long as coinSkus for the
    /// loop in OnPurchaseSuccess.
    /// </summary>
    public static string[] coinSkus = new string[] { "coin_199", "coin_499", "coin_999", "coin_1999", "coin_4999", "coin_9999", "gold_199", "gold_499", "gold_999", "gold_1999", "gold_4999", "gold_9999" };
    public static int[] coinCount = new int[] { 5000, 13000, 30000, 65000, 170000, 350000, 5000, 13000, 30000, 65000, 170000, 350000 };
    public static bool[] adsFree = new bool[] { false, true, true, true, true, true, false, true, true, true, true, true };
    private static bool _isBannerShowed = false;

    public void CreateBilling() {
        if (currentActivity != null) {
            // The SKUs cross as one '#'-joined string, e.g. "coin_199#coin_499#...#gold_9999".
            currentActivity.Call("internalCreateBilling", string.Join ("#",coinSkus));
        }
    }

    public static void Billing(string skuid) {
        if (currentActivity != null) {
            currentActivity.Call("internalBilling", skuid);
        }
    }

    public static int VideoAdsType = -1;

    public static void ShowAdsBanner() {
    }

    private void TryShowAdsBanner() {
        ShowAdsBanner();
    }

    public static void HideAdsBanner() {
        if (currentActivity != null && _isBannerShowed) {
            currentActivity.Call("internalHideAdsBanner");

            _isBannerShowed = false;
        }
    }

    public static void ShowAdsInterstitial() {
    }

    public static bool HasAdsReady() {
        bool bRet = false;
        if (currentActivity != null) {
            bRet = currentActivity.Call<bool>("internalHasAdsReady");
        }

        return bRet;
    }

    public static void ShowVideoAds() {
    }

    public static bool IsVideoAdsReady() {
        bool bRet = false;
        if (currentActivity != null) {
            bRet = currentActivity.Call<bool>("internalIsVideoAdsReady");
        }

        return bRet;
    }

    public void VideoAdsReadyCallBack(string adsType)
    {

    }

    public void VideoAdsClosedCallBack(string adsType)
    {
        // The reset happens before the handler, so videoClosed already sees -1.
        VideoAdsType = -1;
        Tools.ExecuteAction(videoClosed);
    }

    public static bool IsAdsFree() {
        return false;
    }

    public static void SetAdsFree() {
        if (currentActivity != null) {
            currentActivity.Call("setAdsFree", true);
        }
    }
    public static long GetTimeLeft()
    {
        long bRet = -1;
        if (currentActivity != null)
        {
            bRet = currentActivity.Call<long>("internalGetTimeLeft");
        }

        return bRet;
    }
    public static void HideFakeLoading()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
    }

    public static long GetServerTime()
    {
        // -1 marks server time as unavailable; the bonus methods treat any value at or below zero
        // that way and stop.
        long bRet = -1;
        if (currentActivity != null)
        {
            bRet = currentActivity.Call<long>("internalGetServerTime");
        }

        return bRet;
    }

    public static void Rating()
    {
        // Touching the singleton first makes sure Init has tried to fetch currentActivity, which
        // stays null if no Platform was created yet.
        MakeSureInstance();

        if (currentActivity != null)
        {
            currentActivity.Call("internalRating");
        }
    }

    /// <summary>
    /// Checks the instance.
    /// </summary>
    private static void MakeSureInstance()
    {
        if (_instance != null)
        {
            return;
        }

        Instance.Test();
    }

    public static bool CheckNetworkAccess()
    {
        // Defaults to true, so without an activity the game acts as if the network is reachable.
        bool bRet = true;
        if (currentActivity != null)
        {
            bRet = currentActivity.Call<bool>("CheckNetworkAccess");
        }
        return bRet;
    }

   



    //
    // Functions calls Android flurry agent
    //
    public static void FlurryLogEvent(string eventName)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", eventName);
        }
    }
    public static void FlurryLogEventMap(string title, string name, string value)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap", title, name, value);
        }
    }
    /// <summary>
    /// bonusCount -1 means nothing has been claimed yet; bonusTime holds the last claim's server
    /// time as a decimal string of seconds. InitDailyBonus replaces both initial values from
    /// PlayerPrefs.
    /// </summary>
    private static int bonusCount = 0;
    private static string bonusTime = "0";
    private static void InitDailyBonus()
    {
        bonusCount = PlayerPrefs.GetInt("BonusCount", -1);
        bonusTime = PlayerPrefs.GetString("BonusTime", "0");
    }

    public static int GetBonusAlreadyGot()
    {
        return bonusCount;
    }

    /// <summary>
    /// Returns -1 when no bonus is due (no server time, or the same day number as the last claim),
    /// 0 if never claimed, and otherwise count + 1. The never-claimed check comes before the day
    /// check. Counting by day number, a claim at 86399 and now 86400 give days 0 and 1, so a bonus
    /// is due one second later, while three days gone still yield only count + 1.
    /// </summary>
    public static int GetBonusCount()
    {
        long time = GetServerTime();
        if (time <= 0)
        {
            return -1;
        }
        long destTime = 0;
        // An unparsable stored time falls back to now, making dayPassd 0.
        if (!long.TryParse(bonusTime, out destTime))
        {
            destTime = time;
        }
        long dayPassd = time / SECONDS_PER_DAY - destTime / SECONDS_PER_DAY;
        if (bonusCount == -1)
        {
            return 0;
        }
        if (dayPassd < 1)
        {
            return -1;
        }
        return bonusCount + 1;
    }

    /// <summary>
    /// Uses the same day rule: the first call saves count 0 and the time, and later calls increment
    /// and save only once the day number has advanced, so repeat calls on one day change nothing.
    /// </summary>
    public static void SetBonusCount() {
        long time = GetServerTime();
        if (time <= 0) {
            return;
        }
        long destTime = 0;
        if (!long.TryParse(bonusTime, out destTime)) {
            destTime = time;
        }
        long dayPassd = time / SECONDS_PER_DAY - destTime / SECONDS_PER_DAY;
        if (bonusCount == -1) {
            bonusCount = 0;
            bonusTime = time.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        } else if (dayPassd > 0) {
            bonusCount += 1;
            bonusTime = time.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
    }

    //
    // Others
    //
    public static string GetPhoneModel()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<string>("getModel");
        }

        return string.Empty;
    }

    //
    // Share screenshot image
    //
    public static void ShareImage(string imagePath, string text, int extraData)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("shareImage", imagePath, text, extraData);
        }
    }

    //
    // Toast widget
    //
    public static void ToastLong(string toastString)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("showToastLong", toastString);
        }
    }

    public static void ToastShort(string toastString)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("showToastShort", toastString);
        }
    }

    /// <summary>
    /// Takes the screenshot.
    /// </summary>
    /// <param name="onStart">On start.</param>
    /// <param name="onFinish">On finish.</param>
    public IEnumerator TakeScreenshot(Action onStart, Action<string> onFinish)
    {
        // A coroutine, run via StartCoroutine; onStart runs before the frame wait, so scene
        // changes it makes show in the capture.
        if (onStart != null)
        {
            onStart();
        }

        // ReadPixels needs the finished frame, so the read waits for end of frame.
        yield return new WaitForEndOfFrame();

        ToastLong("Wait a moment, we are taking a photo..");

        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        // Save image
        string imagePath = Application.persistentDataPath + "/" + DateTime.Now.ToFileTime().ToString() + ".png";
        // The file is named by DateTime.Now as a file time (100-nanosecond ticks), so captures
        // made at different moments get different files.
        File.WriteAllBytes(imagePath, screenshot);

        if (onFinish != null)
        {
            onFinish(imagePath);
        }
    }

    //
    // Get phone memory
    //
    public static long GetPhoneMemory()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("getPhoneMemory");
        }

        return 400;
    }

    //
    // Get Android API Level
    //
    public static int GetAPILevel()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("getAPILevel");
        }

        return 20;
    }

    //
    // Notification
    //

    public static void SetNotificationStatus(bool isNotificationOn)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationStatus", isNotificationOn);
        }
    }

    public static bool IsNotificationOn()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isNotificationOn");
        }

        return true;
    }

    public static void SetNotificationAlarm()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationAlarm");
        }
    }

    public static void CancelNotification()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("cancelNotification");
        }
    }

    public void OnApplicationQuit()
    {
        // Schedules the alarm before teardown, then clears the static reference so it no longer
        // points at the destroyed component.
        SetNotificationAlarm();

        Destroy(this.gameObject);
        _instance = null;
    }

    public static void Vibrate()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("vibrate");
        }
    }

    void Start()
    {
        // Cancels any pending notification at start; with the focus handler below, the alarm is
        // set when focus is lost or the app quits and cancelled when focus returns.
        CancelNotification();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            CancelNotification();
        }
        else
        {
            SetNotificationAlarm();
        }
    }
}
