/*
 * In-game HUD. While enabled it listens to MsgCenter messages and updates the juice fill and
 * label, the level markers and the context hints. The buttons show while idle; ShrinkBtns
 * collapses them into one revert button once play starts, and ResetBtns restores them. Cart and
 * glass hints are armed by a flag and scheduled only when play starts, and the matching message or
 * PlayerDead cancels them.
 */
using DG.Tweening;
using UnityEngine;

public class UIMain : BaseMonoBehaviour {
    public UISprite[] btns;
    public GameObject btnRevert;
    public UISprite fill;
    public UILevel uiLevel;
    public UILabel juice;
    public UILabel hint;
    public EffectJuice effect;
    public GameObject redPoint;
    public GameObject guide;

    private GameManager mGame;
    private bool mIsBtnShow = true;
    private bool mIsShowCartHint;
    private bool mIsShowGlassHint;
    private int mLastRemain = 100;
    private bool mLastColor = true;
    private bool mIsTrapHintShowed;

    /// <summary>
    /// Every listener added here is removed in OnDisable, so the hidden panel stops reacting and
    /// does not register twice when shown again.
    /// </summary>
    void OnEnable() {
        MsgCenter.AddListener("ChangeFruit", ChangeFillColor);
        MsgCenter.AddListener("ChangeCurJuice", ChangeCurJuice);
        MsgCenter.AddListener("RefreshLevel", ChangeLevel);
        MsgCenter.AddListener("ChangeStep", SetStep);
        MsgCenter.AddListener("CartMove", CancelShowCartHint);
        MsgCenter.AddListener("BarrelDown", CancelShowGlassHint);
        MsgCenter.AddListener("AddJuice", AddJuice);
        MsgCenter.AddListener("PlayerDead", ForceHideHint);
        fill.SetColor(SceneSingleton<PrefsManager>.Instance.curFruit.uiColor);
        ChangeLevel(null);
        // On first open the guide and the start hint show at once. Otherwise the start hint is
        // tried after 3 seconds, unless a hint is already up.
        if (SceneSingleton<PrefsManager>.Instance.firstOpen) {
            guide.Active(true);
            ShowHint("Swipe and tilt to start!");
        }
        else if (!hint.gameObject.activeInHierarchy) {
            Invoke("TryShowHint", 3);
        }
        // The red point shows whenever curUnlock is zero or more.
        redPoint.Active(SceneSingleton<PrefsManager>.Instance.curUnlock >= 0);
    }

    void Start() {
        // mGame is cached here, so RevertStage and ChangeCurJuice depend on Start having run.
        mGame = SceneSingleton<GameManager>.Instance;
        uiLevel.Init(SceneSingleton<PrefsManager>.Instance.currentLevel+1, SceneSingleton<PrefsManager>.Instance.curLevelSet.levelCount);
        juice.SetText(SceneSingleton<PrefsManager>.Instance.remainJuice + "ml");
    }

    void OnDisable() {
        MsgCenter.RemoveListener("ChangeFruit", ChangeFillColor);
        MsgCenter.RemoveListener("ChangeCurJuice", ChangeCurJuice);
        MsgCenter.RemoveListener("RefreshLevel", ChangeLevel);
        MsgCenter.RemoveListener("ChangeStep", SetStep);
        MsgCenter.RemoveListener("CartMove", CancelShowCartHint);
        MsgCenter.RemoveListener("BarrelDown", CancelShowGlassHint);
        MsgCenter.RemoveListener("AddJuice", AddJuice);
        MsgCenter.RemoveListener("PlayerDead", ForceHideHint);
    }

    public void RevertStage() {
        if (SceneSingleton<PrefsManager>.Instance.currentLevel < 50) {
            Flurry.LogEvent("Level", "level_button_1", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
        }
        else if (SceneSingleton<PrefsManager>.Instance.currentLevel < 101) {
            Flurry.LogEvent("Level", "level_button_2", SceneSingleton<PrefsManager>.Instance.currentLevel+1);
        }
        mGame.RevertStage();
    }

    public void ShrinkBtns() {
        // mIsBtnShow makes repeated calls do nothing until ResetBtns runs.
        if (mIsBtnShow) {
            btns.ActiveAll(false);
            btnRevert.Active(true);
            hint.gameObject.Active(false);
            if (guide.activeInHierarchy) {
                guide.Active(false);
            }

            // Any armed cart or glass hint is scheduled now that play has started.
            HintStart();

            mIsBtnShow = false;
        }
    }

    private void BtnMove(Transform btn) {
        btn.DOLocalMoveX(btn.localPosition.x + 256, 0.2f).OnComplete(() => btn.gameObject.Active(false));
    }

    public void ResetBtns() {
        if (!mIsBtnShow) {
            btns.ActiveAll(true);
            btnRevert.Active(false);
            mIsBtnShow = true;
            if (SceneSingleton<PrefsManager>.Instance.firstOpen) {
                guide.Active(true);
                ShowHint("Swipe and tilt to start!");
            }
            else {
                // Always schedules TryShowHint, which checks again when it fires that the buttons
                // are showing and no hint is visible.
                Invoke("TryShowHint", 3);
            }
            redPoint.Active(SceneSingleton<PrefsManager>.Instance.curUnlock >= 0);
        }
    }

    public void ChangeLevel(object obj) {
        uiLevel.Init(SceneSingleton<PrefsManager>.Instance.currentLevel+1, SceneSingleton<PrefsManager>.Instance.curLevelSet.levelCount);
    }

    /// <summary>
    /// The message payload must be a boxed int stage number, which UILevel.SetStep reads as
    /// counting from 1.
    /// </summary>
    public void SetStep(object obj) {
        uiLevel.SetStep((int)obj);
    }

    public void OnBtnSettingsClick() {
        mGO.Active(false);
        SceneSingleton<UIManager>.Instance.ShowUISettings();
        Flurry.LogEvent("Others", "buttons", "setting");
    }

    public void OnBtnMaterialsClick() {
        mGO.Active(false);
        SceneSingleton<UIManager>.Instance.ShowUISkin();
        Flurry.LogEvent("Others", "buttons", "skin");
    }

    /// <summary>
    /// Reports whether the fourth button is active, so btns must hold at least four entries.
    /// </summary>
    public bool TryShowUISkin() {
        if (btns[3].gameObject.activeInHierarchy)
            return true;
        return false;
    }

    public void OnBtnJuicesClick() {
        mGO.Active(false);
        SceneSingleton<UIManager>.Instance.ShowUIFootMark();
        Flurry.LogEvent("Others", "buttons", "footmark");
    }

    private void ChangeFillColor(object obj) {
        fill.SetColor(Data.FruitList[(int)obj].uiColor);
        redPoint.Active(SceneSingleton<PrefsManager>.Instance.curUnlock >= 0);
    }

    /// <summary>
    /// mLastRemain and mLastColor cache what the label shows, so text and colour are reset only
    /// when they change. Because they start at 100 and true, a player at 100 who can still paint
    /// keeps the text set in Start.
    /// </summary>
    private void ChangeCurJuice(object obj) {
        fill.fillAmount = mGame.player.fillJuice;
        if (mGame.player.remainJuice != mLastRemain) {
            mLastRemain = mGame.player.remainJuice;
            juice.SetText(mLastRemain+"ml");
        }
        if (mGame.player.canPaint != mLastColor) {
            mLastColor = mGame.player.canPaint;
            juice.SetColor(mLastColor ? Color.white : Color.red);
        }
    }

    public void OnBtnSkipClick() {
    }

    public void OnBtnUnlockClick() {
    }

    private void TryShowHint() {
        if (mIsBtnShow && !hint.gameObject.activeInHierarchy) {
            ShowHint("Swipe and tilt to start!");
        }
    }

    /// <summary>
    /// Restarts the hint's TweenColor from its first frame, so every new hint replays the effect.
    /// </summary>
    private void ShowHint(string msg) {
        hint.gameObject.Active(true);
        hint.SetText(msg);
        TweenColor tc = hint.GetComponent<TweenColor>();
        tc.ResetToBeginning();
        tc.PlayForward();
    }

    /// <summary>
    /// Only arms the flag. The hint appears 3.5 seconds after HintStart, or never if CartMove
    /// arrives first.
    /// </summary>
    public void ShowCartHint() {
        mIsShowCartHint = true;
    }

    /// <summary>
    /// Schedules the cart hint right away instead of waiting for HintStart.
    /// </summary>
    public void ShowCartHintForce() {
        mIsShowCartHint = true;
        Invoke("TryShowCartHint", 3.5f);
    }

    private void TryShowCartHint() {
        if (mIsShowCartHint) {
            ShowHint("Ride on dinning cart then tilt!");
        }
    }

    private void CancelShowCartHint(object obj) {
        mIsShowCartHint = false;
        hint.gameObject.Active(false);
    }

    public void ShowGlassHint() {
        mIsShowGlassHint = true;
    }

    public void ShowGlassHintForce() {
        mIsShowGlassHint = true;
        Invoke("TryShowGlassHint", 2.8f);
    }

    /// <summary>
    /// The cart hint wins over the glass hint, and IsInvoking stops a second pending call from
    /// stacking.
    /// </summary>
    public void HintStart() {
        if (mIsShowCartHint && !IsInvoking("TryShowCartHint")) {
            Invoke("TryShowCartHint", 3.5f);
        }
        else if (mIsShowGlassHint && !IsInvoking("TryShowGlassHint")) {
            Invoke("TryShowGlassHint", 2.8f);
        }
    }

    /// <summary>
    /// CancelInvoke with no name drops every pending Invoke on this behaviour, including the start,
    /// cart and glass hints.
    /// </summary>
    public void ForceHideHint(object obj) {
        CancelInvoke();
        hint.gameObject.Active(false);
    }

    private void TryShowGlassHint() {
        if (mIsShowGlassHint) {
            ShowHint("Fall into glass then tilt!");
        }
    }

    private void CancelShowGlassHint(object obj) {
        mIsShowGlassHint = false;
        hint.gameObject.Active(false);
    }

    public void AddJuice(object obj) {
        PlayEffectJuice();
    }

    public void PlayEffectJuice() {
        // Places the effect 128 units above its parent's origin. After a 0.7 second delay it moves
        // over 0.7 seconds to the fill's world position, converted into UIManager's local space.
        effect.transform.SetLocalPos(128*Vector3.up).DOLocalMove(SceneSingleton<UIManager>.Instance.GetUILocalPos(fill.transform.position), 0.7f).SetDelay(0.7f);
        effect.Play();
    }

    /// <summary>
    /// Shown at most once until HideTrapHint clears the flag.
    /// </summary>
    public void ShowTrapHint() {
        if (!mIsTrapHintShowed) {
            mIsTrapHintShowed = true;
            ShowHint("High speed makes fruit cross over the trap!");
        }
    }

    public void HideTrapHint() {
        if (mIsTrapHintShowed) {
            mIsTrapHintShowed = false;
            hint.gameObject.Active(false);
        }
    }
}
