/*
 * Animates the win screen each time it is enabled. The player's leftover juice drains from the cup
 * and counts into the running total, the bar fills toward the next juice milestone, and the next
 * fruit to unlock is shown. Invoke sets the timing: the stars play after mDelay, the unlock popup
 * appears after mDelay + mLevelTime when a milestone was just passed, and End follows 0.1 s later
 * to allow a tap. NextLevel goes ahead only after End has set mCanClose, and it clears the flag so
 * that repeat taps do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class UIWin : MonoBehaviour
{
    public UILevel uiLevel;
    public UISprite fill;
    public UILabel juice;
    public EffectJuice effect;
    public GameObject tap;

    public UILabel totalNum;
    public UIProgressBar progress;
    public UISprite totalFill;
    public UILabel nextNum;
    public UISprite nextFruit;
    public GameObject next, nextMile;

    /// <summary>
    /// All in seconds: the wait before the total and bar tweens start, the length of each count-up
    /// tween, and the extra wait before the unlock popup and End.
    /// </summary>
    float mDelay = 1f, mJuiceTime = 0.4f, mLevelTime = 1f;

    PlayerCtrl mPlayer;
    PrefsManager mPrefs;

    void OnEnable()
    {
        // Both references are looked up once, on the first enable, and reused after that.
        if (mPlayer == null) mPlayer = SceneSingleton<GameManager>.Instance.player;
        if (mPrefs == null) mPrefs = SceneSingleton<PrefsManager>.Instance;
        mCanClose = false;
        uiLevel.InitWin();
        tap.Active(false);
        // Hides any unlock popup left open from an earlier win.
        UnlockBack();
        fill.SetColor(mPrefs.curFruit.uiColor);
        fill.fillAmount = mPlayer.fillJuice;
        juice.SetColor(mPlayer.canPaint ? Color.white : Color.red);
        DOTween.To(() => fill.fillAmount, x => fill.fillAmount = x, 0f, mJuiceTime).SetEase(Ease.Linear);
        int remain = mPlayer.remainJuice;
        DOTween.To(() => remain, x => remain = x, 0, mJuiceTime).SetEase(Ease.Linear).OnUpdate(() => juice.SetText(remain + "ml"));
        PlayEffectJuice();
        // The total starts at its value before this level and counts up after mDelay: with a total
        // of 500 and 120 left over, it runs from 380 to 500.
        int temp = mPrefs.totalJuice - mPlayer.remainJuice;
        totalNum.SetText(temp + " ml");
        DOTween.To(() => temp, x => temp = x, mPrefs.totalJuice, mJuiceTime).SetEase(Ease.Linear).SetDelay(mDelay).OnUpdate(()=> totalNum.SetText(temp + " ml"));
        // currentJuice is the index of the next milestone in JuiceList; once every milestone is
        // reached, the else branch shows a full bar.
        if (mPrefs.currentJuice < Data.JuiceList.Count)
        {
            int pre = mPrefs.currentJuice == 0 ? 0 : Data.JuiceList[mPrefs.currentJuice - 1].amount;
            int cur = mPrefs.totalJuice - mPlayer.remainJuice;
            int total = Data.JuiceList[mPrefs.currentJuice].amount;
            int unlock = mPrefs.currentJuice;
            // If the total before this level was at or below the previous milestone, this level
            // passed it. The bar then measures against that milestone and fills to 1, and the
            // unlock popup is scheduled: with pre 100 and cur 80 it runs from 0.8 to 1.
            if (mPrefs.currentJuice > 0 && cur <= pre)
            {
                total = pre;
                DOTween.To(() => progress.value, x => progress.value = x, 1f, mJuiceTime).SetEase(Ease.Linear).SetDelay(mDelay);
                unlock--;
                Invoke("ShowUnlock", mDelay + mLevelTime);
            }
            else DOTween.To(() => progress.value, x => progress.value = x, (float)mPrefs.totalJuice / total, mJuiceTime).SetEase(Ease.Linear).SetDelay(mDelay);
            nextNum.SetText(total + " ml");
            // Sets the start value at once; the tweens above wait mDelay, so this value shows
            // during the delay.
            progress.value = (float)cur / total;
            totalFill.DOColor(mPrefs.GetPreMixedColor(), mPrefs.GetCurMixedColor(), mJuiceTime).SetEase(Ease.Linear).SetDelay(mDelay);
            // Turns a milestone index into a FruitList index: 0 stays 0, 1–4 add 1 (2 becomes 3),
            // and higher values add 4 (6 becomes 10).
            if (unlock > 4) unlock += 4;
            else if (unlock > 0) unlock += 1;
            // mUnlockFruit is what ShowUnlock displays and what OnBtnUseClick switches to.
            mUnlockFruit = unlock;
            nextFruit.ChangeSprite(Data.FruitList[unlock].uiName);
        }
        else
        {
            progress.value = 1f;
            totalFill.SetColor(mPrefs.GetCurMixedColor());
            next.Active(false);
            nextMile.Active(false);
        }
        GlobalSingleton<AudioManager>.Instance.PlaySound("win", false, 1f);
        // These stay hidden until PlayStarsEffect and PlayLevelEffect turn them on.
        effectArrow.Active(false);
        effectStars.gameObject.Active(false);
        effectCircle.Active(false);
        Invoke("PlayStarsEffect", mDelay);
        Invoke("End", mDelay + mLevelTime + 0.1f);
    }

    void End()
    {
        tap.Active(true);
        mCanClose = true;
        if (mPrefs.isFruitUnlock) mPrefs.isFruitUnlock = false;
    }
    
    bool mCanClose = false;
    public void NextLevel()
    {
        if (mCanClose)
        {
            mCanClose = false;
            SceneSingleton<UIManager>.Instance.NextLevel();
        }
    }
    
    void PlayEffectJuice()
    {
        // The juice effect starts at the cup's position, converted into UI local space, and after
        // 0.5 s moves over 0.5 s to the progress bar.
        effect.transform.SetLocalPos(SceneSingleton<UIManager>.Instance.GetUILocalPos(fill.transform.position)).DOLocalMove(progress.transform.localPosition, 0.5f).SetDelay(0.5f);
        effect.Play();
    }

    #region Unlock

    public GameObject unlock, bg;
    public UISprite unlockFruit;
    /// <summary>
    /// Holds -1 until OnEnable reaches the milestone branch.
    /// </summary>
    int mUnlockFruit = -1;

    public void ShowUnlock()
    {
        unlock.Active(true);
        bg.Active(false);
        unlockFruit.ChangeSprite(Data.FruitList[mUnlockFruit].uiName);
    }

    public void UnlockBack()
    {
        unlock.Active(false);
        bg.Active(true);
    }

    public void OnBtnOKClick()
    {
        UnlockBack();
        // If End has not run yet, NextLevel does nothing and the screen stays open.
        NextLevel();
    }

    public void OnBtnUseClick()
    {
        SceneSingleton<GameManager>.Instance.ChangeCharacter(mUnlockFruit);
        UnlockBack();
        NextLevel();
    }

    #endregion

    #region Effects

    public ParticleSystem effectStars;
    public GameObject effectCircle;
    public UILabel level;
    public GameObject effectArrow;

    void PlayStarsEffect()
    {
        effectStars.gameObject.Active(true);
        effectCircle.Active(true);
        uiLevel.Clear();
        effectStars.Play();
        // Every UITweener on the circle is enabled and restarted from its beginning, so the effect
        // replays on each win.
        UITweener[] uiTween = effectCircle.GetComponents<UITweener>();
        for (int i = 0; i < uiTween.Length; i++)
        {
            uiTween[i].enabled = true;
            uiTween[i].ResetToBeginning();
            uiTween[i].PlayForward();
        }
    }
    
    public void PlayLevelEffect()
    {
        UITweener uitween = level.GetComponent<UITweener>();
        uitween.enabled = true;
        uitween.ResetToBeginning();
        uitween.PlayForward();

        effectArrow.Active(true);
        UITweener[] uiTween = effectArrow.GetComponents<UITweener>();
        for (int i = 0; i < uiTween.Length; i++)
        {
            uiTween[i].enabled = true;
            uiTween[i].ResetToBeginning();
            uiTween[i].PlayForward();
        }
    }

    public void EffectFinished()
    {
        // Sets the level label to the id of the current level set.
        level.SetText("Lv." + mPrefs.curLevelSet.id);
    }

    #endregion
}
