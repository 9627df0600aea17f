/*
 * Lose panel. Each time it is enabled it decides whether to offer a rewarded video, logs Flurry
 * events, shows the level markers and remaining juice, and after 0.4 seconds lets Continue close
 * it. A closed video comes back through Platform.videoClosed to OnClose, which refills the
 * player's juice and restarts the current step instead of the whole level.
 */
using DG.Tweening;
using UnityEngine;

public class UILose : MonoBehaviour {
    public UILevel uiLevel;
    public GameObject btnAD;
    public GameObject tap;
    public UISprite fill;
    public UILabel juice;
    public UILabel count;
    public UITexture adFill;

    private PlayerCtrl mPlayer;
    private bool mCanClose;
    private int mCount;
    private UITweener mCT;
    private Tweener mT1;

    void OnEnable() {
        mCanClose = false;
        // Set again on every enable, so the video callback points at this panel.
        Platform.videoClosed = OnClose;
        if (mPlayer == null) {
            mPlayer = SceneSingleton<GameManager>.Instance.player;
        }
        bool ad = false;
        // A video is considered only when a stage has been passed or the player can no longer
        // paint, and ad becomes true only if a video is also ready.
        if (SceneSingleton<GameManager>.Instance.curStep != 0 || !mPlayer.canPaint) {
            if (Platform.CheckNetworkAccess()) {
                // Level events fall into bands: below 50 logs the "_1" name, 50 to 100 logs "_2",
                // and 101 or more logs no level event. The value sent is currentLevel plus one.
                if (SceneSingleton<PrefsManager>.Instance.currentLevel < 50) {
                    Flurry.LogEvent("Level", "level_ad_1", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
                }
                else if (SceneSingleton<PrefsManager>.Instance.currentLevel < 101) {
                    Flurry.LogEvent("Level", "level_ad_2", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
                }
                Flurry.LogEvent("Ad", "ad_video", "ad");
            }
            if (Platform.IsVideoAdsReady()) {
                if (SceneSingleton<PrefsManager>.Instance.currentLevel < 50) {
                    Flurry.LogEvent("Level", "level_adready_1", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
                }
                else if (SceneSingleton<PrefsManager>.Instance.currentLevel < 101) {
                    Flurry.LogEvent("Level", "level_adready_2", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
                }
                Flurry.LogEvent("Ad", "ad_video", "adready");
                ad = true;
            }
        }
        uiLevel.InitLose();
        ShowBtnAD(ad);
        // The tap prompt shows only when no video is offered.
        tap.Active(!ad);
        fill.SetColor(SceneSingleton<PrefsManager>.Instance.curFruit.uiColor);
        fill.fillAmount = mPlayer.fillJuice;
        // The label turns red when the player can no longer paint.
        juice.SetText(mPlayer.remainJuice + "ml").SetColor(mPlayer.canPaint ? Color.white : Color.red);
        GlobalSingleton<AudioManager>.Instance.PlaySound("fail");
        // Taps in the first 0.4 seconds are ignored because mCanClose is still false.
        Invoke("ChangeState", 0.4f);
    }

    public void OnBtnADClick() {
        if (SceneSingleton<PrefsManager>.Instance.currentLevel < 50) {
            Flurry.LogEvent("Level", "level_adtap_1", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
        }
        else if (SceneSingleton<PrefsManager>.Instance.currentLevel < 101) {
            Flurry.LogEvent("Level", "level_adtap_2", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
        }
        Flurry.LogEvent("Ad", "ad_video", "adtap");
        SceneSingleton<GameManager>.Instance.ShowVideoAD();
    }

    public void OnBtnCheatClick() {

    }

    /// <summary>
    /// Runs whenever Platform.videoClosed is invoked. It logs success, hides the panel, refills the
    /// player's juice and restarts from the current step.
    /// </summary>
    public void OnClose() {
        if (SceneSingleton<PrefsManager>.Instance.currentLevel < 50) {
            Flurry.LogEvent("Level", "level_adSuccess_1", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
        }
        else if (SceneSingleton<PrefsManager>.Instance.currentLevel < 101) {
            Flurry.LogEvent("Level", "level_adSuccess_2", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
        }
        Flurry.LogEvent("Ad", "ad_video", "adsuccess");
        gameObject.SetActive(false);
        mPlayer.RefillJuice();
        SceneSingleton<GameManager>.Instance.RestartStep();
    }

    private void ChangeState() {
        mCanClose = true;
    }

    /// <summary>
    /// mCanClose is cleared before UIManager.Continue is called, so a repeated tap cannot restart
    /// the level twice.
    /// </summary>
    public void Continue() {
        if (mCanClose) {
            mCanClose = false;
            SceneSingleton<UIManager>.Instance.Continue();
        }
    }

    private void ShowBtnAD(bool flag) {
    }

    void OnDisable() {
        CancelInvoke("CountDown");
        if (mT1 != null) {
            mT1.Kill();
        }
    }

    /// <summary>
    /// Lowers mCount by one on each call. At zero it stops repeating and swaps the video button and
    /// counter for the tap prompt.
    /// </summary>
    void CountDown() {
        count.SetText(--mCount);
        if (mCount <= 0) {
            CancelInvoke("CountDown");
            btnAD.Active(false);
            count.Active(false);
            tap.Active(true);
        }
    }

    private float GetAdFillAmount() {
        return adFill.fillAmount;
    }

    private void SetAdFillAmount(float x) {
        adFill.fillAmount = x;
    }
}
