/*
 * Slides the credits panels and back button in with tweens, slides them out on exit, then returns
 * to the main UI.
 */
using UnityEngine;
using DG.Tweening;

public class UICredits : BaseMonoBehaviour {
    public Transform btnBack;
    public Transform left;
    public Transform right;

    bool mHasInit;

	public void Init () {
        mHasInit = false;
        left.DOLocalMoveXNew(-385, -85);
        right.DOLocalMoveXNew(416, 116);
        // Back is ignored until the back button has finished sliding in.
        btnBack.DOLocalMoveXNew(-96, 0).OnComplete(() => mHasInit = true);
	}

    void OnClick() {
        Back();
    }

    public void Back()
    {
        if (mHasInit)
        {
            mHasInit = false;
            left.DOLocalMoveX(-385, 0.25f);
            right.DOLocalMoveX(416, 0.25f);
            // Each element returns to the first x used in Init, and the panel hides once the
            // button's tween ends.
            btnBack.DOLocalMoveX(-96, 0.25f).OnComplete(()=>{
                mGO.Active(false);
                SceneSingleton<UIManager>.Instance.ShowUIMain();
            });
        }
    }
}
