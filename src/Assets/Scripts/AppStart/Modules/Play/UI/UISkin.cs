/*
 * Runs a skin-choice screen: a roller of fruit entries that can be dragged up and down, a marker
 * on the chosen fruit, and a banner that explains how a locked fruit is unlocked. Init puts the
 * roller back at the top and wires every entry's click and drag events, plus the background's
 * drags, to the same handlers. It then marks the saved fruit as chosen. Back closes an open banner
 * first; only a later call deactivates mGO and returns to the main UI. mCurDrag lets only the
 * object that began a drag move the roller, and ending the drag pulls the roller back into the
 * 0–140 range.
 */
using UnityEngine;
using DG.Tweening;

public class UISkin : BaseMonoBehaviour
{
    public UIFruit[] fruits;
    public Transform roller;
    public GameObject banner;
    public UIEventListener bg;
    
    public void Init()
    {
        // Stays false until the wiring is done, so Back does nothing while Init is still running.
        mHasInit = false;
        mCurDrag = null;
        roller.SetLocalPosY(0f);
        InitFruits();
        InitBanner();
        bg.onDrag = DragRoller;
        bg.onDragEnd = DragRollerEnd;
        mHasInit = true;
    }

    public void Back()
    {
        if (mIsBannerShowed) HideBanner();
        else if (mHasInit)
        {
            mHasInit = false;
            mGO.Active(false);
            SceneSingleton<UIManager>.Instance.ShowUIMain();
        }
    }

    #region Events

    GameObject mCurDrag;
    void DragRoller(GameObject go, Vector2 delta)
    {
        // The first object that sends a drag takes over the roller; drags from other objects are
        // ignored until DragRollerEnd clears this.
        if (mCurDrag == null) mCurDrag = go;
        if (mCurDrag == go) roller.SetLocalPosY(roller.localPosition.y + Phone.ScaleVector2(delta).y);
    }

    void DragRollerEnd(GameObject go)
    {
        if (mCurDrag != go) return;
        // If the roller was dragged past a limit, it slides back to that limit over 0.2 s: at y =
        // -30 it goes to 0, and at y = 180 it goes to 140.
        if (roller.localPosition.y < 0f) roller.DOLocalMoveY(0f, 0.2f);
        else if (roller.localPosition.y > 140f) roller.DOLocalMoveY(140f, 0.2f);
        mCurDrag = null;
    }

    #endregion

    #region Fruits

    bool mHasInit;
    int mCurrent;
    void InitFruits()
    {
        mCurrent = SceneSingleton<PrefsManager>.Instance.fruit;
        for (int i = 0; i < fruits.Length; i++)
        {
            fruits[i].uiEvent.onClick = OnFruitClick;
            fruits[i].uiEvent.onDrag = DragRoller;
            fruits[i].uiEvent.onDragEnd = DragRollerEnd;
            fruits[i].Init(i);
        }
        // mCurrent comes from saved prefs and is used as an index into fruits, so it must be below
        // fruits.Length.
        fruits[mCurrent].Choose(true);
    }

    void OnFruitClick(GameObject go)
    {
        // Takes the number after the first underscore in the object name and makes it zero-based,
        // so "x_3" gives index 2.
        int num = go.name.Split('_')[1].ParseInt() - 1;
        bool unlocked = SceneSingleton<PrefsManager>.Instance.fruitUnlock[num];
        // A fruit is selected only when it is in range, unlocked and not already chosen; clicking
        // the current fruit does nothing.
        if (num < Data.FruitList.Count && num != mCurrent && unlocked)
        {
            SceneSingleton<GameManager>.Instance.ChangeCharacter(num);
            fruits[mCurrent].Choose(false);
            fruits[num].Choose(true);
            mCurrent = num;
        }
        else if (!unlocked)
        {
            if (num >= 6 && num <= 8)
            {
                // Maps the fruit to the streak it needs: 6 needs 2 days, 7 needs 4 and 8 needs 7.
                int day = num == 6 ? 2 : (num == 7 ? 4 : 7);
                // mPosX is the x position ShowBanner gives the lock icon, so it must be set before
                // each ShowBanner call.
                mPosX = -40;
                ShowBanner(string.Format("Play {0} days in a row to\nunlock this material.", day), SceneSingleton<PrefsManager>.Instance.day + " / " + day);
            }
            else if (num == 14)
            {
                mPosX = 0;
                ShowBanner("Fill up any juice container\nto unlock this material.");
            }
            else
            {
                string mile;
                int index;
                if (num == 0)
                {
                    mile = "1st";
                    index = 1;
                }
                else if (num == 2)
                {
                    mile = "2nd";
                    index = 2;
                }
                else if (num == 3)
                {
                    mile = "3rd";
                    index = 3;
                }
                else if (num >= 9 && num <= 13)
                {
                    // Indices 9–13 map to milestones 6–13 lower: 9 gives "6th" and milestone 6.
                    mile = (num - 3) + "th";
                    index = num - 3;
                }
                else
                {
                    // Any other index (1, 4 or 5) uses the index itself as the milestone number.
                    mile = num + "th";
                    index = num;
                }
                mPosX = -112;
                // index is one-based, so fruit 2 shows the total juice against
                // JuiceList[1].amount.
                ShowBanner(string.Format("Reach the {0} milestone\nto unlock this material.", mile), string.Format("{0}ml / {1} ml", SceneSingleton<PrefsManager>.Instance.totalJuice, Data.JuiceList[index - 1].amount));
            }
        }
    }

    #endregion

    #region Banner

    bool mIsBannerShowed;
    int mPosX;
    public UILabel bannerMsg, bannerNum;
    public Transform bannerLock;
    void InitBanner()
    {
        banner.Active(false);
        mIsBannerShowed = false;
    }

    /// <summary>
    /// With no num given, the count label is set to the empty default, which clears any count left
    /// by an earlier banner.
    /// </summary>
    void ShowBanner(string msg, string num = "")
    {
        banner.Active(true);
        bannerMsg.SetText(msg);
        bannerNum.SetText(num);
        bannerLock.SetLocalPos(new Vector3(mPosX, bannerLock.localPosition.y, 0));
        mIsBannerShowed = true;
    }

    public void HideBanner()
    {
        // Returns at once when no banner is open, so callers can call this at any time.
        if (!mIsBannerShowed) return;
        mIsBannerShowed = false;
        banner.Active(false);
    }

    #endregion
}
