/*
 * Rate prompt. Init slides the panel in and records that it was shown. mHasInit stays false until
 * the slide ends, so Back is ignored during the animation and runs only once; it slides the panel
 * to -800 and then opens the win panel.
 */
using DG.Tweening;
using UnityEngine;

public class UIRate : BaseMonoBehaviour {
    public Transform panel;

    private bool mHasInit;

    public void Init() {
        mHasInit = false;
        panel.DOLocalMoveYNew(-800, 19f, 0.25f).OnComplete(() => mHasInit = true);
        SceneSingleton<PrefsManager>.Instance.RateShow();
    }

    public void Back() {
        if (mHasInit) {
            mHasInit = false;
            panel.DOLocalMoveY(-800, 0.25f).OnComplete(() => {
                mGO.Active(false);
                SceneSingleton<UIManager>.Instance.ShowUIWin();
            });
        }
    }

    public void OnBtnRateClick() {
        SceneSingleton<PrefsManager>.Instance.Rate();
        Back();
        Platform.Rating();
    }
}
