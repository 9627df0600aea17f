/*
 * Decides which level objects sit under this stage transform and in what order. Flags choose one
 * of three modes. Special and demo modes walk the levels array already in the scene. The normal
 * mode instantiates the level set chosen in PrefsManager, one prefab per step, and parks the steps
 * not in play far away. Moving on takes two calls in order: LoadNextStep attaches and initialises
 * the next step, then StartNextStep hides or parks the previous one. Step changes also update the
 * player's cast setting and may show level-specific hints.
 */
using UnityEngine;

public class Stage : BaseMonoBehaviour {
    public GameObject[] levels;
    public bool isSpecial;
    public bool isDemo = true;
    int mCurLevel;
    int mMax;

    LevelCtrl mCurLevelCtrl;
    GameObject[] mLevels;
    LevelSet mCurLevelSet;
    int mCurStep;

    public int curLevel {
        get { return mCurLevel; }
    }
    public int curStep {
        get { return mCurStep; }
    }
    public GameObject currentLevel {
        get { return mLevels[mCurStep]; }
    }

    /// <summary>
    /// Every level attached with the default angle gets a yaw of -45 degrees, since this is (0,
    /// -45, 0).
    /// </summary>
    Vector3 mDefaultAngle = 45 * Vector3.down;
    /// <summary>
    /// Steps not in play are parked at their index times this offset, far from the stage. For
    /// example, step 2 sits at (2048, 2048, 2048).
    /// </summary>
    Vector3 mTempPos = 1024 * Vector3.one;

    public void InitLevels() {
        if (isSpecial) {
            // mMax is the last index; LoadNextStep uses it to work out the flag it passes to Init.
            mMax = levels.Length - 1;
            levels[mCurLevel].SetActive(true);
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
            mCurLevelCtrl = levels[mCurLevel].GetComponent<LevelCtrl>();
            mCurLevelCtrl.Init(false);
            mCurLevelCtrl.InitAward();
        } else if (isDemo) {
            levels[mCurLevel].SetActive(true);
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
            mCurLevelCtrl = levels[mCurLevel].GetComponent<LevelCtrl>();
            mCurLevelCtrl.Init(true);
        } else {
            NextLevels();
        }
    }

    public Vector3 GetStartPos() {
        return mCurLevelCtrl.start.position;
    }

    public void NextLevel() {
        if (isSpecial) {
            // In special mode, finishing reloads scene index 0 instead of advancing.
            Application.LoadLevel(0);
        } else if (isDemo) {
            levels[mCurLevel].transform.SetParent(null);
            levels[mCurLevel].SetActive(false);
            // After the last demo level, setting timeScale to 0 freezes the game, and the finished
            // level stays detached and inactive.
            if (mCurLevel >= levels.Length - 1) {
                Time.timeScale = 0;
                return;
            }
            mCurLevel++;
            levels[mCurLevel].SetActive(true);
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
            mCurLevelCtrl = levels[mCurLevel].GetComponent<LevelCtrl>();
            mCurLevelCtrl.Init(true);
        } else {
            NextLevels();
        }
    }

    public Vector3 GetCamPos() {
        int id;
        if (isSpecial) {
            // The id is the number after the first underscore in the object's name; for example, a
            // name like Level_12 gives 12.
            id = levels[mCurLevel].name.Split('_')[1].ParseInt();
        } else if (isDemo) {
            id = levels[mCurLevel].name.Split('_')[1].ParseInt();
        } else {
            // Normal mode always uses the set's first level id, whatever the current step.
            id = mCurLevelSet.level_01;
        }
        return FindCamPos(id);
    }

    Vector3 FindCamPos(int id) {
        Vector3 camPos = Vector3.zero;
        for (int i = 0, j = Data.LevelList.Count; i < j; i++) {
            if (Data.LevelList[i].id == id) {
                camPos = Data.LevelList[i].cameraPos;
                break;
            }
        }
        // An id not found in the list leaves camPos at zero. Any position within 1 unit of the
        // origin falls back to the default camera position.
        if (camPos.sqrMagnitude < 1) {
            return new Vector3(0f, 24f, -20f);    
        }
        return camPos;
    }

    public void LoadNextStep() {
        if (isSpecial) {
            // The post-increment detaches the current level and then moves the index on. The old
            // level stays active until StartNextStep deactivates it at mCurLevel - 1.
            levels[mCurLevel++].transform.SetParent(null);
            levels[mCurLevel].SetActive(true);
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
            mCurLevelCtrl = levels[mCurLevel].GetComponent<LevelCtrl>();
            // The flag becomes true once the index reaches the last entry.
            mCurLevelCtrl.Init(mCurLevel >= mMax);
            mCurLevelCtrl.InitAward();
        } else if (isDemo) {
            levels[mCurLevel++].transform.SetParent(null);
            levels[mCurLevel].SetActive(true);
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
            mCurLevelCtrl = levels[mCurLevel].GetComponent<LevelCtrl>();
            mCurLevelCtrl.Init(true);
        } else {
            mLevels[mCurStep].transform.SetParent(null);
            mCurStep++;
            UpdateShadow();
            mCurLevelCtrl = mLevels[mCurStep].GetComponent<LevelCtrl>();
            // True only on the set's last step, for example step 2 of a three-level set.
            mCurLevelCtrl.Init(mCurStep >= mCurLevelSet.levelCount - 1);
            // Each step takes its own yaw from the set's rotates table instead of the default
            // angle.
            Vector3 euler = new Vector3(0, mCurLevelSet.rotates[mCurStep], 0);
            mCurLevelCtrl.InitInterver(euler);
            mLevels[mCurStep].transform.SetParent(mTrans);
            mLevels[mCurStep].transform.SetLocalPos(Vector3.zero).SetLocalEulerAngles(euler);
        }
    }

    public void StartNextStep() {
        if (isSpecial) {
            levels[mCurLevel - 1].SetActive(false);
        } else if (isDemo) {
            levels[mCurLevel - 1].SetActive(false);
        } else {
            // The previous step is moved to the parking spot at the current step's offset. Step 0
            // has no previous step, so nothing moves.
            if (mCurStep > 0) {
                mLevels[mCurStep - 1].transform.SetPos(mTempPos * mCurStep);
            }
            ShowThirdStepHint();
        }
    }

    void ShowFirstStepHint() {
        if (mCurLevelSet.id == 35 || mCurLevelSet.id == 41) {
            SceneSingleton<UIManager>.Instance.uiMain.ShowCartHint();
        } else if (mCurLevelSet.id == 15 || mCurLevelSet.id == 20) {
            SceneSingleton<UIManager>.Instance.uiMain.ShowGlassHint();
        }
    }

    void ShowThirdStepHint() {
        if (mCurStep == 2) {
            if (mCurLevelSet.id == 17) {
                SceneSingleton<UIManager>.Instance.uiMain.ShowGlassHintForce();
            } else if (mCurLevelSet.id == 48) {
                SceneSingleton<UIManager>.Instance.uiMain.ShowCartHintForce();
            }
        }
    }

    public void RestartLevel() {
        if (isSpecial) {
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
        } else if (isDemo) {
            levels[mCurLevel].transform.SetParentAndReset(mTrans).SetLocalEulerAngles(mDefaultAngle);
        } else {
            // The current step is parked and detached, then step 0 is reattached at the stage
            // origin with the default angle.
            mLevels[mCurStep].transform.SetPos(mCurStep * mTempPos).SetParent(null);
            mCurStep = 0;
            UpdateShadow();
            mLevels[0].transform.SetParent(mTrans);
            mLevels[0].transform.SetLocalPos(Vector3.zero).SetLocalEulerAngles(mDefaultAngle);
            mCurLevelCtrl = mLevels[0].GetComponent<LevelCtrl>();
            mCurLevelCtrl.Init(mCurLevelSet.levelCount == 1);
            ShowFirstStepHint();
        }
    }

    public void JudgeHint() {
        ShowThirdStepHint();
        if (mCurStep == 0) {
            if (mCurLevelSet.id == 35 || mCurLevelSet.id == 41) {
                SceneSingleton<UIManager>.Instance.uiMain.ShowCartHintForce();
            } else if (mCurLevelSet.id == 15 || mCurLevelSet.id == 20) {
                SceneSingleton<UIManager>.Instance.uiMain.ShowGlassHintForce();
            }
        }
    }

    GameObject LoadNextLevel() {
        mCurLevel++;
        // Numbers 62 to 99 jump to 101, and going past 161 wraps back to 1. For example, 61
        // becomes 62 and then 101.
        if (mCurLevel > 61 && mCurLevel < 100) {
            mCurLevel = 101;
        } else if (mCurLevel > 161) {
            mCurLevel = 1;
        }
        GameObject go = Resources.Load<GameObject>("Game/Level/Level_" + mCurLevel.ToD2());
        // If no prefab exists for this number, the next number is tried recursively.
        if (go == null) {
            return LoadNextLevel();
        }
        return go;
    }

    void NextLevels() {
        mCurLevelSet = SceneSingleton<PrefsManager>.Instance.curLevelSet;
        mCurStep = 0;
        UpdateShadow();
        // The previous set's instances are destroyed before the new set is built.
        Tools.DestroyGOs(mLevels);
        int max = mCurLevelSet.levelCount;
        mLevels = new GameObject[max];
        for (int i = 0; i < max; i++) {
            mLevels[i] = Tools.InstantiateRes("Game/Level/Level_" + mCurLevelSet.levels[i].ToD2());
            // Step i is parked at i times mTempPos; step 0 is attached to the stage just below.
            if (i > 0) {
                mLevels[i].transform.SetPos(mTempPos * i);
            }
        }
        mLevels[0].transform.SetParent(mTrans);
        mLevels[0].transform.SetLocalPos(Vector3.zero).SetLocalEulerAngles(mDefaultAngle);
        mCurLevelCtrl = mLevels[0].GetComponent<LevelCtrl>();
        mCurLevelCtrl.Init(max == 1);
        // award is a 1-based step number. If that step's InitAward returns false, the other steps
        // are tried in order, and the first one that succeeds ends the search.
        if (SceneSingleton<PrefsManager>.Instance.hasAward) {
            bool awarded = mLevels[mCurLevelSet.award - 1].GetComponent<LevelCtrl>().InitAward();
            if (!awarded) {
                for (int i = 0; i < max; i++) {
                    if (i != mCurLevelSet.award - 1 && mLevels[i].GetComponent<LevelCtrl>().InitAward()) {
                        break;
                    }
                }
            }
        }
        ShowFirstStepHint();
    }

    void UpdateShadow() {
        // Only the last two digits count, so 118 and 18 both enable the setting.
        int levelID = curLevelID % 100;
        SceneSingleton<GameManager>.Instance.player.SetCastDst(
            levelID == 2 || levelID == 18 || levelID == 27 || levelID == 46 ||
            levelID == 62 || levelID == 64 || levelID == 67);
    }

    /// <summary>
    /// Loads the level set on first use. Steps 3 and above all report level_04.
    /// </summary>
    public int curLevelID {
        get {
            if (mCurLevelSet == null) {
                mCurLevelSet = SceneSingleton<PrefsManager>.Instance.curLevelSet;
            }
            if (curStep == 0) {
                return mCurLevelSet.level_01;
            } else if (curStep == 1) {
                return mCurLevelSet.level_02;
            } else if (curStep == 2) {
                return mCurLevelSet.level_03;
            } else {
                return mCurLevelSet.level_04;
            }
        }
    }
}
