/*
 * Settings panel that slides in, toggles the music and sound flags on AudioManager and mirrors
 * them in on/off icons. mHasInit blocks Back until the slide-in ends and stops it from running
 * twice. Closing returns to the HUD.
 */
using DG.Tweening;
using UnityEngine;

public class UISettings : BaseMonoBehaviour {

    public Transform panel;
    public GameObject credits;

    private bool mHasInit;

    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject soundOn;
    public GameObject soundOff;

    public void Init() {
        credits.Active(false);
        mHasInit = false;
        UpdateMusic();
        UpdateSound();
        panel.DOLocalMoveYNew(-800, 30, 0.25f).OnComplete(() => mHasInit = true);
    }

    private void OnClick() {
        Back();
    }

    public void Back() {
        // A back press first closes the credits overlay and leaves the panel open.
        if (credits.activeInHierarchy) {
            credits.Active(false);
            return;
        }
        if (mHasInit) {
            mHasInit = false;
            panel.DOLocalMoveY(-800, 0.25f).OnComplete(() => {
                mGO.Active(false);
                SceneSingleton<UIManager>.Instance.ShowUIMain();
            });
        }
    }

    public void OnBtnMusicClick() {
        GlobalSingleton<AudioManager>.Instance.isMusicOn = !GlobalSingleton<AudioManager>.Instance.isMusicOn;
        UpdateMusic();
    }

    /// <summary>
    /// Flips the AudioManager flag and redraws the sound icons; no sound is played here.
    /// </summary>
    public void OnBtnSoundClick() {
        GlobalSingleton<AudioManager>.Instance.isSoundOn = !GlobalSingleton<AudioManager>.Instance.isSoundOn;
        UpdateSound();
    }

    /// <summary>
    /// Whenever music is on, PlayMusic is called again, both on a toggle to on and on each Init.
    /// </summary>
    private void UpdateMusic() {
        musicOn.Active(GlobalSingleton<AudioManager>.Instance.isMusicOn);
        musicOff.Active(!GlobalSingleton<AudioManager>.Instance.isMusicOn);
        if (GlobalSingleton<AudioManager>.Instance.isMusicOn) {
            GlobalSingleton<AudioManager>.Instance.PlayMusic(0.65f);
        }
    }

    private void UpdateSound() {
        soundOn.Active(GlobalSingleton<AudioManager>.Instance.isSoundOn);
        soundOff.Active(!GlobalSingleton<AudioManager>.Instance.isSoundOn);
    }

    public void ShowCredits() {
        credits.Active(true);
    }

    public void HideCredits() {
        credits.Active(false);
    }
}
