/*
 * Switches the scene's panels: it opens and closes the lose, win, main, skin, foot mark, settings,
 * rate and unlock panels and turns the game's blur on or off with them. Update sends the Escape
 * key to the Back of the first open panel in a fixed order.
 */
using UnityEngine;

public class UIManager : SceneSingleton<UIManager> {
    private GameManager mGame;
    public GameObject lose;
    public GameObject win;
    public UIMain uiMain;
    public UISkin uiSkin;
    public UIFootMark uiFootMark;
    public UISettings uiSettings;
    public UIRate uiRate;
    public UIUnlock uiUnlock;

    void Start() {
        mGame = SceneSingleton<GameManager>.Instance;
    }

    void Update() {
        // Only the first open panel in this order handles a press: rate, skin, foot mark,
        // settings, win, then unlock.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (uiRate.gameObject.activeInHierarchy) {
                uiRate.Back();
            }
            else if (uiSkin.gameObject.activeInHierarchy) {
                uiSkin.Back();
            }
            else if (uiFootMark.gameObject.activeInHierarchy) {
                uiFootMark.Back();
            }
            else if (uiSettings.gameObject.activeInHierarchy) {
                uiSettings.Back();
            }
            else if (win.activeInHierarchy) {
                win.GetComponent<UIWin>().UnlockBack();
            }
            else if (uiUnlock.gameObject.activeInHierarchy) {
                uiUnlock.Back();
            }
        }
    }

    public void Lose() {
        uiMain.HideTrapHint();
        mGame.EnableBlur(true);
        lose.SetActive(true);
    }

    /// <summary>
    /// Called from the lose panel once closing is allowed. It restarts the whole level, then asks
    /// for an ad.
    /// </summary>
    public void Continue() {
        mGame.EnableBlur(false);
        lose.SetActive(false);
        mGame.RestartLevel();
        mGame.ShowAD();
    }

    public void LevelClear() {
        uiMain.HideTrapHint();
        // At levels 6, 15, 30, 50 and 100, while not yet rated, the rate panel shows instead. Its
        // Back later opens the win panel through ShowUIWin, and AddStopCount is skipped on that
        // path.
        if (!SceneSingleton<PrefsManager>.Instance.hasRated) {
            int level = SceneSingleton<PrefsManager>.Instance.currentLevel;
            if (level == 6 || level == 15 || level == 30 || level == 50 || level == 100) {
                ShowUIRate();
                return;
            }
        }
        mGame.AddStopCount();
        mGame.EnableBlur(true);
        win.SetActive(true);
        uiMain.gameObject.Active(false);
    }

    public void ShowUIWin() {
        win.SetActive(true);
    }

    /// <summary>
    /// Reverses LevelClear: it brings the HUD back, removes the blur, advances the level and asks
    /// for an ad.
    /// </summary>
    public void NextLevel() {
        uiMain.gameObject.Active(true);
        win.SetActive(false);
        mGame.EnableBlur(false);
        mGame.NextLevel();
        mGame.ShowAD();
    }

    public void ShowUISkin() {
        mGame.EnableBlur(true);
        uiSkin.gameObject.Active(true);
        uiSkin.Init();
    }

    public void ShowUIMain() {
        mGame.EnableBlur(false);
        uiMain.gameObject.Active(true);
    }

    public void ShowUIFootMark() {
        mGame.EnableBlur(true);
        uiFootMark.gameObject.Active(true);
        uiFootMark.Init();
    }

    public void SkipLevel() {
    }

    public void ShowUISettings() {
        mGame.EnableBlur(true);
        uiSettings.gameObject.Active(true);
        uiSettings.Init();
    }

    private void ShowUIRate() {
        mGame.EnableBlur(true);
        uiRate.gameObject.Active(true);
        uiMain.gameObject.Active(false);
        uiRate.Init();
    }

    /// <summary>
    /// Converts a world point into mTrans's local space, which UIMain uses to aim the juice effect
    /// at its fill bar.
    /// </summary>
    public Vector3 GetUILocalPos(Vector3 worldPos) {
        return mTrans.InverseTransformPoint(worldPos);
    }

    /// <summary>
    /// The unlock panel opens only when sevenDayUnlock is zero or more; the HUD is shown either
    /// way.
    /// </summary>
    public void TryShowUIUnlock() {
        uiMain.gameObject.Active(true);
        if (SceneSingleton<PrefsManager>.Instance.sevenDayUnlock >= 0) {
            uiUnlock.gameObject.Active(true);
            uiUnlock.Init();
        }
    }
}
