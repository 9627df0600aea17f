/*
 * Shows the player's juice totals: the total amount, progress toward the next milestone, and a
 * scrollable three-column grid of UIJuice cells built from PrefsManager's sorted juices. Init
 * fills in the header and then calls InitList. InitList reuses, creates or destroys cells and
 * records how many rows lie beyond the first. The drag handlers use that row count to limit
 * scrolling.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class UIFootMark : BaseMonoBehaviour {
    public GameObject roller;
    public UILabel total;
    public UILabel nextMile;
    public UIEventListener dragger;
    public UIProgressBar progress;
    public UISprite totalFill;
    public GameObject next;
    public UISprite nextFruit;
    public UISprite up;
    public Transform down;
    List<UIJuice> mJuices = new List<UIJuice>();

    bool mHasInit;
    int mLine;

    public void Init() {
        mHasInit = false;
        dragger.onDrag = DragRoller;
        dragger.onDragEnd = DragRollerEnd;
        roller.transform.SetLocalPosY(0);
        total.SetText(SceneSingleton<PrefsManager>.Instance.totalJuice + " ml");
        totalFill.SetColor(SceneSingleton<PrefsManager>.Instance.GetCurMixedColor());
        if (SceneSingleton<PrefsManager>.Instance.currentJuice < Data.JuiceList.Count) {
            int nextAmount = Data.JuiceList[SceneSingleton<PrefsManager>.Instance.currentJuice].amount;
            nextMile.SetText("Next milestone:  " + nextAmount + "ml");
            // For example, 150 ml toward a 300 ml milestone shows 0.5.
            progress.value = SceneSingleton<PrefsManager>.Instance.totalJuice / (float)nextAmount;
            int fruitIdx = SceneSingleton<PrefsManager>.Instance.currentJuice;
            // Maps the milestone index to a FruitList index: 0 stays 0, 1 to 4 shift by one, and 5
            // and above shift by four, so 5 gives 9.
            if (fruitIdx > 4) {
                fruitIdx += 4;
            } else if (fruitIdx > 0) {
                fruitIdx += 1;
            }
            nextFruit.ChangeSprite(Data.FruitList[fruitIdx].uiName);
        } else {
            nextMile.SetText("Complete!");
            progress.value = 1;
            next.Active(false);
            // Once every milestone is reached, the next-fruit area is hidden and the layout is
            // resized.
            up.transform.SetLocalPosY(-194);
            up.SetDimensions(400, 218);
            down.SetLocalPosY(90);
        }
        InitList();
        mHasInit = true;
    }

    public void Back() {
        if (mHasInit) {
            mHasInit = false;
            mGO.Active(false);
            SceneSingleton<UIManager>.Instance.ShowUIMain();
        }
    }

    void InitList() {
        PrefsManager.SortJuice[] sortJuices = SceneSingleton<PrefsManager>.Instance.GetSortJuices();
        int count = 0;
        for (int i = 0, j = sortJuices.Length; i < j; i++) {
            // Juices at zero are skipped, unless the list holds only one entry.
            if (sortJuices.Length == 1 || sortJuices[i].juice > 0) {
                if (count < mJuices.Count) {
                    mJuices[count].Init(sortJuices[i]);
                } else {
                    GameObject go = NGUITools.AddChild(roller, Tools.LoadPrefab("UI/Juice"));
                    // Cells fill three columns at x = -144, 0 and 144, in rows 165 apart starting
                    // from y = 160. For example, cell 4 sits at (0, -5).
                    go.transform.SetLocalPos(new Vector2(count%3 * 144 - 144, 160 - count/3 * 165));
                    UIJuice juice = go.GetComponent<UIJuice>();
                    mJuices.Add(juice);
                    juice.Init(sortJuices[i]);
                }
                count++;
            }
        }
        // While not every fruit has a juice entry, one more cell is added and set up with the
        // no-argument Init.
        if (sortJuices.Length < Data.FruitList.Count) {
            if (count < mJuices.Count) {
                mJuices[count].Init();
            } else {
                GameObject go = NGUITools.AddChild(roller, Tools.LoadPrefab("UI/Juice"));
                go.transform.SetLocalPos(new Vector2(count%3 * 144 - 144, 160 - count/3 * 165));
                UIJuice juice = go.GetComponent<UIJuice>();
                mJuices.Add(juice);
                juice.Init();
            }
            count++;
        }
        // This counts rows beyond the first and bounds scrolling; for example, 7 cells give 2.
        mLine = (count - 1)/3;
        // Cells left over from an earlier, longer list are destroyed, starting from the end.
        for (int i = mJuices.Count - 1; i >= count; i--) {
            UIJuice juice = mJuices[i];
            mJuices.RemoveAt(i);
            Tools.DestroyGO(juice.gameObject);
        }
    }

    void DragRoller(GameObject go, Vector2 delta) {
        // A single row does not scroll.
        if (mLine <= 0) return;
        roller.transform.SetLocalPosY(roller.transform.localPosition.y +
            Phone.ScaleVector2(delta).y);
    }

    void DragRollerEnd(GameObject go) {
        if (mLine <= 0) return;
        // On release, the roller springs back within 0 to 165 times the extra row count, over 0.2
        // seconds.
        if (roller.transform.localPosition.y < 0) {
            roller.transform.DOLocalMoveY(0, 0.2f);
        } else if (roller.transform.localPosition.y > 165 * mLine) {
            roller.transform.DOLocalMoveY(165 * mLine, 0.2f);
        }
    }
}
