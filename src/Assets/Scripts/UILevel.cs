/*
 * Drives the level badge. steps holds one group of markers per level-set size, and mStep picks the
 * group for a set with mStep+1 levels. Init, InitWin and InitLose each show only that group.
 * SetStep then reveals its markers one at a time, so one of the Init methods must run before
 * SetStep.
 */
using DG.Tweening;
using UnityEngine;

public class UILevel : MonoBehaviour {
    public GameObject[] steps;
    public UILabel level;

    private int mStep;

    public void Init(int levelNum, int totalStep) {
        level.SetText("Lv." + levelNum);
        // totalStep counts from 1, so a set of 3 levels uses steps[2].
        mStep = totalStep - 1;
        for (int i = 0; i < steps.Length; i++) {
            steps[i].Active(i == mStep);
            if (i == mStep) {
                for (int j = 0; j < steps[i].transform.childCount; j++) {
                    steps[i].transform.GetChild(j).gameObject.Active(false);
                }
            }
        }
    }

    /// <summary>
    /// i counts from 1, so stage 1 reveals child 0. The fill tweens from f to t in 0.4 seconds:
    /// group 0 goes from 0 to 1, group 1 from 0.5 to 1, group 2 from 0.33 to 0.67, and any other
    /// group from 0.75 to 1.
    /// </summary>
    public void SetStep(int i) {
        Transform step = steps[mStep].transform.GetChild(i - 1);
        step.gameObject.Active(true);
        UISprite sprite = step.GetComponent<UISprite>();
        sprite.color = SceneSingleton<PrefsManager>.Instance.curFruit.uiColor;
        float f = 0.75f;
        float t = 1;
        if (mStep == 0) {
            f = 0;
        }
        else if (mStep == 1) {
            f = 0.5f;
        }
        else if (mStep == 2) {
            f = 0.33f;
            t = 0.67f;
        }
        sprite.fillAmount = f;
        DOTween.To(() => sprite.fillAmount, x => sprite.fillAmount = x, t, 0.4f).SetEase(Ease.Linear);
    }

    public void InitWin() {
        // Reads the set at index currentLevel minus one and shows every one of its markers in the
        // fruit colour.
        LevelSet l = Data.LevelSetList[SceneSingleton<PrefsManager>.Instance.currentLevel - 1];
        level.SetText("Lv." + l.id);
        mStep = l.levelCount - 1;
        Color c = SceneSingleton<PrefsManager>.Instance.curFruit.uiColor;
        for (int i = 0; i < steps.Length; i++) {
            steps[i].Active(i == mStep);
            if (i == mStep) {
                for (int j = 0; j < steps[i].transform.childCount; j++) {
                    Transform t = steps[i].transform.GetChild(j);
                    t.gameObject.Active(true);
                    t.GetComponent<UISprite>().color = c;
                }
            }
        }
    }

    /// <summary>
    /// Hides the markers of the first active group only, then stops; the group itself stays
    /// visible.
    /// </summary>
    public void Clear() {
        for (int i = 0; i < steps.Length; i++) {
            if (steps[i].activeInHierarchy) {
                for (int j = 0; j < steps[i].transform.childCount; j++) {
                    steps[i].transform.GetChild(j).gameObject.Active(false);
                }
                break;
            }
        }
    }

    public void InitLose() {
        LevelSet l = SceneSingleton<PrefsManager>.Instance.curLevelSet;
        level.SetText("Lv." + l.id);
        mStep = l.levelCount - 1;
        Color c = SceneSingleton<PrefsManager>.Instance.curFruit.uiColor;
        for (int i = 0; i < steps.Length; i++) {
            steps[i].Active(i == mStep);
            if (i == mStep) {
                for (int j = 0; j < steps[i].transform.childCount; j++) {
                    // Markers below the GameManager's curStep stay lit; curStep 2 keeps children 0
                    // and 1 and hides the rest.
                    if (j < SceneSingleton<GameManager>.Instance.curStep) {
                        Transform t = steps[i].transform.GetChild(j);
                        t.gameObject.Active(true);
                        t.GetComponent<UISprite>().color = c;
                    }
                    else {
                        steps[i].transform.GetChild(j).gameObject.Active(false);
                    }
                }
            }
        }
    }
}
