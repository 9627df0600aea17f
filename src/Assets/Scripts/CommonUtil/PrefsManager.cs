/*
 * Keeps the player's saved progress in PlayerPrefs: the selected fruit, juice banked per fruit,
 * current level, fruit unlock flags, daily login streak, rating flags and the juice left in the
 * running level. InitOnAwake loads every value with its default. Start advances the login streak
 * and grants streak fruits. AddJuice is the level-completion path: it logs analytics, snapshots
 * the mixed color, banks the juice, checks unlock milestones and advances the level. Each setter
 * writes its value to PlayerPrefs at once, and the mixed UI color blends fruit colors weighted by
 * banked juice.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Player preferences manager
/// </summary>
public class PrefsManager : SceneSingleton<PrefsManager>
{
    /// <summary>
    /// Max juice
    /// </summary>
    public const float MAX_JUICE = 7000;
    /// <summary>
    /// Second per day
    /// </summary>
    private const long SECONDS_PER_DAY = 24 * 3600;

    /// <summary>
    /// Selected fruit's id
    /// </summary>
    public int fruit { get; private set; }
    /// <summary>
    /// Every fruit's juice points
    /// </summary>
    public int[] juices { get; private set; }
    /// <summary>
    /// Remain juice
    /// </summary>
    public int remainJuice { get; private set; }
    /// <summary>
    /// Is rated
    /// </summary>
    public bool hasRated { get; private set; }
    /// <summary>
    /// Is rate showed
    /// </summary>
    public bool rateShowed { get; private set; }
    /// <summary>
    /// Current level
    /// </summary>
    public int currentLevel { get; private set; }
    /// <summary>
    /// Every fruit's unlock states
    /// </summary>
    public bool[] fruitUnlock { get; private set; }
    /// <summary>
    /// Last login day id
    /// </summary>
    public int lastLogin { get; private set; }
    /// <summary>
    /// Current sign in day
    /// </summary>
    public int day { get; private set; }
    /// <summary>
    /// Current juice
    /// </summary>
    public int currentJuice { get; private set; }
    /// <summary>
    /// Sence 7 day unlock
    /// </summary>
    public int sevenDayUnlock { get; private set; }
    /// <summary>
    /// Current milestone
    /// </summary>
    public int curUnlock { get; private set; }
    /// <summary>
    /// Is opened ever
    /// </summary>
    public bool firstOpen { get; private set; }
    /// <summary>
    /// Is fruit unlocked
    /// </summary>
    [HideInInspector]
    public bool isFruitUnlock = false;

    /// <summary>
    /// Pre mixed color
    /// </summary>
    private Color mPreMixedColor;

    /// <summary>
    /// Total juice
    /// </summary>
    public int totalJuice
    {
        get
        {
            // Sums every fruit's banked juice; a missing or empty array counts as 0.
            if (juices == null || juices.Length == 0)
                return 0;

            return juices.Sum();
        }
    }

    /// <summary>
    /// Current juice
    /// </summary>
    public int curJuice
    {
        get
        {
            // The selected fruit's banked juice, or 0 when the array does not yet reach that id.
            // The array grows only as juice is added.
            if (juices == null || juices.Length <= fruit)
                return 0;

            return juices[fruit];
        }
    }

    /// <summary>
    /// Has award
    /// </summary>
    public bool hasAward
    {
        get
        {
            // True only when the saved in-level juice is at most 100 and the current level set
            // defines a positive award.
            return remainJuice <= 100 && curLevelSet.award > 0;
        }
    }

    /// <summary>
    /// Cur fruit
    /// </summary>
    public Fruit curFruit
    {
        get
        {
            return Data.FruitList[fruit];
        }
    }

    /// <summary>
    /// Cur level set
    /// </summary>
    public LevelSet curLevelSet
    {
        get
        {
            // Past the last level set, play wraps over the sets from index 110 onward. Example
            // with 150 sets: level 150 maps to (0 % 40) + 110 = 110, level 189 maps to 149, and
            // level 190 maps back to 110. This branch needs more than 110 sets.
            if (currentLevel >= Data.LevelSetList.Count)
                return Data.LevelSetList[(currentLevel - Data.LevelSetList.Count) % (Data.LevelSetList.Count - 110) + 110];

            return Data.LevelSetList[currentLevel];
        }
    }

    protected override void InitOnAwake()
    {
        // Defaults for a fresh save: fruit 1, level 0, day 1, remain juice 100, no pending unlock
        // (-1) and firstOpen true.
        fruit = PlayerPrefs.GetInt("Fruit", 1);
        juices = Tools.GetIntArr("Juice");
        hasRated = Tools.GetBool("HasRated");
        rateShowed = Tools.GetBool("RateShowed");
        currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        fruitUnlock = Tools.GetBoolArr("FruitUnlock");

        // With no saved flags, 15 slots are created with only fruit 1 unlocked, matching the
        // default fruit, and saved at once.
        if (fruitUnlock == null)
        {
            fruitUnlock = new bool[15];
            fruitUnlock[1] = true;
            Tools.SetBoolArr("FruitUnlock", fruitUnlock);
        }

        lastLogin = PlayerPrefs.GetInt("LastLogin");
        day = PlayerPrefs.GetInt("Day", 1);
        currentJuice = PlayerPrefs.GetInt("CurrentJuice");
        remainJuice = PlayerPrefs.GetInt("RemainJuice", 100);
        curUnlock = PlayerPrefs.GetInt("CurUnlock", -1);
        firstOpen = Tools.GetBool("FirstOpen", true);
    }

    void Start()
    {
        // s is a whole-day counter: the seconds from GetNowSecond divided by 86400.
        var s = Tools.GetNowSecond() / SECONDS_PER_DAY;
        sevenDayUnlock = -1;

        // The streak grows only when today is exactly the day after the stored last login; a first
        // launch, with lastLogin 0, does not count.
        if (lastLogin != 0 && (int)s == lastLogin + 1)
        {
            day++;
            PlayerPrefs.SetInt("Day", day);

            var index = -1;

            // Streak rewards are fruit 6 at day 2, fruit 7 at day 4 and fruit 8 at day 7. Each is
            // granted once, and if several unlock in one launch, index keeps the last.
            if (day >= 2 && !fruitUnlock[6])
            {
                fruitUnlock[6] = true;
                index = 6;
            }

            if (day >= 4 && !fruitUnlock[7])
            {
                fruitUnlock[7] = true;
                index = 7;
            }

            if (day >= 7 && !fruitUnlock[8])
            {
                fruitUnlock[8] = true;
                index = 8;
            }

            // A new streak unlock is saved, recorded as the pending unlock, and exposed through
            // sevenDayUnlock for this session.
            if (index >= 0)
            {
                Tools.SetBoolArr("FruitUnlock", fruitUnlock);
                curUnlock = index;
                sevenDayUnlock = index;
                PlayerPrefs.SetInt("CurUnlock", curUnlock);
                Flurry.LogEvent("Progress", "progress_fruit", index + 1);
            }
        }

        // lastLogin only moves forward, so later launches on the same day neither repeat the
        // streak step nor move the stored day.
        if ((int)s > lastLogin)
        {
            lastLogin = (int)s;
            PlayerPrefs.SetInt("LastLogin", lastLogin);
        }
    }

    /// <summary>
    /// Set the fruit
    /// </summary>
    /// <param name="id"></param>
    public void SetFruit(int id)
    {
        // Saves the choice and broadcasts ChangeFruit with the new id.
        fruit = id;
        PlayerPrefs.SetInt("Fruit", fruit);
        MsgCenter.SendMsg("ChangeFruit", id);
    }

    /// <summary>
    /// Add juice
    /// </summary>
    /// <param name="juice"></param>
    public void AddJuice(int juice)
    {
        // These calls only log analytics: level wins split by level band, low-juice results for
        // selected levels, and a progress event on every level ending in 8.
        if (currentLevel < 50)
            Flurry.LogEvent("Level", "level_win_1", currentLevel + 1);
        else if (currentLevel < 101)
            Flurry.LogEvent("Level", "level_win_2", currentLevel + 1);

        if (juice < 100)
            if (currentLevel < 20 || currentLevel.IsBetween(45, 49) || currentLevel.IsBetween(85, 89) || currentLevel.IsBetween(100, 104))
                Flurry.LogEvent("Single", "Single_" + (currentLevel + 1), juice);

        if (currentLevel % 10 == 8)
        {
            if (currentLevel < 500)
                Flurry.LogEvent("Progress", "progress_level_1", currentLevel + 2);
            else if (currentLevel < 1000)
                Flurry.LogEvent("Progress", "progress_level_2", currentLevel + 2);
        }

        // The mixed color is computed before this juice is added, so GetPreMixedColor afterwards
        // returns the color from before the level.
        CalculateMixedColor();

        // The array grows to fit the selected fruit id and keeps the old totals, so juices can be
        // shorter than the fruit list.
        if (juices == null)
            juices = new int[fruit + 1];
        else if (juices.Length <= fruit)
        {
            var newJuices = new int[fruit + 1];
            System.Array.Copy(juices, newJuices, juices.Length);
            juices = newJuices;
        }

        juices[fruit] += juice;

        // Reaching MAX_JUICE on one fruit is logged once; the same threshold unlocks fruit 14 in
        // TryUnlockFruit.
        if (juices[fruit] >= MAX_JUICE)
            Flurry.LogOnceEvent("Progress", "progress_juice", fruit + 1);

        Tools.SetArr("Juice", juices);
        // Unlocks are checked against the updated totals before the level advances.
        TryUnlockFruit();
        NextLevel();
    }

    /// <summary>
    /// Try unlock next fruit
    /// </summary>
    private void TryUnlockFruit()
    {
        // currentJuice is the index of the next juice milestone not yet reached, and it only
        // advances from its stored value. Example: at 2, with a total that covers milestones 2 and
        // 3 but not 4, it becomes 4.
        var juice = totalJuice;
        var i = currentJuice;

        for (; i < Data.JuiceList.Count; i++)
        {
            if (Data.JuiceList[i].amount > totalJuice)
                break;
        }

        if (currentJuice != i)
        {
            currentJuice = i;
            PlayerPrefs.SetInt("CurrentJuice", currentJuice);
        }

        // Milestones 0 to 9 of JuiceList unlock fruits 0, 2, 3, 4, 5, 9, 10, 11, 12 and 13 in that
        // order, so JuiceList needs at least ten entries. When several unlock at once, unlock and
        // progress keep the last one.
        int unlock = -1, progress = -1;

        if (!fruitUnlock[0] && juice >= Data.JuiceList[0].amount)
        {
            fruitUnlock[0] = true;
            unlock = 0;
            progress = 0;
        }

        if (!fruitUnlock[2] && juice >= Data.JuiceList[1].amount)
        {
            fruitUnlock[2] = true;
            unlock = 1;
            progress = 2;
        }

        if (!fruitUnlock[3] && juice >= Data.JuiceList[2].amount)
        {
            fruitUnlock[3] = true;
            unlock = 2;
            progress = 3;
        }

        if (!fruitUnlock[4] && juice >= Data.JuiceList[3].amount)
        {
            fruitUnlock[4] = true;
            unlock = 3;
            progress = 4;
        }

        if (!fruitUnlock[5] && juice >= Data.JuiceList[4].amount)
        {
            fruitUnlock[5] = true;
            unlock = 4;
            progress = 5;
        }

        if (!fruitUnlock[9] && juice >= Data.JuiceList[5].amount)
        {
            fruitUnlock[9] = true;
            unlock = 5;
            progress = 9;
        }

        if (!fruitUnlock[10] && juice >= Data.JuiceList[6].amount)
        {
            fruitUnlock[10] = true;
            unlock = 6;
            progress = 10;
        }

        if (!fruitUnlock[11] && juice >= Data.JuiceList[7].amount)
        {
            fruitUnlock[11] = true;
            unlock = 7;
            progress = 11;
        }

        if (!fruitUnlock[12] && juice >= Data.JuiceList[8].amount)
        {
            fruitUnlock[12] = true;
            unlock = 8;
            progress = 12;
        }

        if (!fruitUnlock[13] && juice >= Data.JuiceList[9].amount)
        {
            fruitUnlock[13] = true;
            unlock = 9;
            progress = 13;
        }

        // Fruit 14 unlocks when a single fruit's banked juice reaches MAX_JUICE, not from the
        // total, and it has no milestone number.
        if (!fruitUnlock[14] && Mathf.Max(juices) >= MAX_JUICE)
        {
            fruitUnlock[14] = true;
            progress = 14;
        }

        // Any new unlock sets isFruitUnlock, saves the flags and stores the fruit as the pending
        // unlock in curUnlock.
        if (progress >= 0)
        {
            isFruitUnlock = true;
            Tools.SetBoolArr("FruitUnlock", fruitUnlock);
            curUnlock = progress;
            PlayerPrefs.SetInt("CurUnlock", curUnlock);
            Flurry.LogEvent("Progress", "progress_fruit", progress + 1);

            if (unlock >= 0)
                Flurry.LogEvent("Progress", "progress_milestone", unlock + 1);
        }
    }

    /// <summary>
    /// This is the structure for sort.
    /// </summary>
    public struct SortJuice
    {
        public int id;
        public int juice;
    }

    /// <summary>
    /// This is the comparer for sort.
    /// </summary>
    private class SortJuiceComparer : IComparer
    {
        /// <summary>
        /// Orders by juice descending, because the comparison is negated, and breaks ties by
        /// ascending id.
        /// </summary>
        public int Compare(object x, object y)
        {
            int a;

            a = ((SortJuice)x).juice.CompareTo(((SortJuice)y).juice);

            if (a == 0)
            {
                a = ((SortJuice)x).id.CompareTo(((SortJuice)y).id);
            }
            else
                a = -a;

            return a;
        }
    }

    /// <summary>
    /// Get sorted juices as array.
    /// </summary>
    /// <returns></returns>
    public SortJuice[] GetSortJuices()
    {
        // With no saved juice the result is a single entry for fruit 1, the default fruit, with 0
        // juice.
        if (juices == null || juices.Length == 0)
        {
            SortJuice[] sj = { new SortJuice() };
            sj[0].id = 1;
            sj[0].juice = 0;
            return sj;
        }

        var size = juices.Length;
        var sortJuice = new SortJuice[size];

        for (int i = 0; i < size; i++)
        {
            sortJuice[i] = new SortJuice();
            sortJuice[i].id = i;
            sortJuice[i].juice = juices[i];
        }

        System.Array.Sort(sortJuice, new SortJuiceComparer());
        return sortJuice;
    }

    public int[] GetJuiceWeights()
    {
        // Sums banked juice into seven fixed groups of fruit ids; ids beyond the array count as 0
        // through GetJuice.
        var weights = new int[7];
        weights[0] = GetJuice(3) + GetJuice(4) + GetJuice(5) + GetJuice(11) + GetJuice(13);
        weights[1] = GetJuice(1) + GetJuice(10);
        weights[2] = GetJuice(12);
        weights[3] = GetJuice(0) + GetJuice(6);
        weights[4] = GetJuice(8);
        weights[5] = GetJuice(2) + GetJuice(9) + GetJuice(14);
        weights[6] = GetJuice(7);
        return weights;
    }

    private int GetJuice(int index)
    {
        if (juices == null || index >= juices.Length)
            return 0;

        return juices[index];
    }

    /// <summary>
    /// Get pre mixed color
    /// </summary>
    /// <returns></returns>
    public Color GetPreMixedColor()
    {
        return mPreMixedColor;
    }

    /// <summary>
    /// Get current mixed color
    /// </summary>
    /// <returns></returns>
    public Color GetCurMixedColor()
    {
        CalculateMixedColor();

        return mPreMixedColor;
    }

    /// <summary>
    /// Caculate mixed color
    /// </summary>
    /// <returns></returns>
    private Color CalculateMixedColor()
    {
        // With no juices, or less than 50 in total, the color falls back to fruit 1's UI color.
        if (juices == null)
        {
            mPreMixedColor = Data.FruitList[1].uiColor;
            return mPreMixedColor;
        }

        var total = juices.Sum();

        if (total < 50)
        {
            mPreMixedColor = Data.FruitList[1].uiColor;
            return mPreMixedColor;
        }

        mPreMixedColor = new Color(0, 0, 0);
        float prop = 1f / total;
        var weights = new float[juices.Length];

        for (int i = 0; i < juices.Length; i++)
        {
            // Each fruit's share is its juice divided by the grayscale of its color, so a darker
            // color pulls harder for the same juice; the shares are then renormalised to sum to 1.
            // Example: equal juice on colors with grayscale 0.5 and 0.25 gives shares of 1/3 and
            // 2/3.
            weights[i] = juices[i] / Data.FruitList[i].uiColor.grayscale * prop;
        }

        prop = 1f / weights.Sum();

        for (int i = 0; i < juices.Length; i++)
        {
            mPreMixedColor += weights[i] * Data.FruitList[i].uiColor * prop;
        }

        // Dividing by the strongest channel scales the blend so that its brightest channel is 1;
        // alpha is then forced to 1.
        mPreMixedColor /= Mathf.Max(mPreMixedColor.r, mPreMixedColor.g, mPreMixedColor.b);
        mPreMixedColor.a = 1;
        return mPreMixedColor;
    }

    /// <summary>
    /// Rate show
    /// </summary>
    public void RateShow()
    {
        // Persists the flag and lets GameManager refresh its ad state.
        rateShowed = true;
        Tools.SetBool("RateShowed", rateShowed);
        SceneSingleton<GameManager>.Instance.UpdateADState();
    }

    /// <summary>
    /// Complete the current level
    /// </summary>
    public void NextLevel()
    {
        // Advancing the level also clears firstOpen the first time it happens.
        currentLevel++;
        PlayerPrefs.SetInt("CurrentLevel", currentLevel);

        if (firstOpen)
        {
            firstOpen = false;
            Tools.SetBool("FirstOpen", false);
        }
    }

    /// <summary>
    /// Rate
    /// </summary>
    public void Rate()
    {
        hasRated = true;
        Tools.SetBool("HasRated", hasRated);
    }

    /// <summary>
    /// Set remain juice
    /// </summary>
    /// <param name="juice"></param>
    public void SetRemainJuice(float juice)
    {
        // Stored rounded to the nearest int; PlayerCtrl.Start reads this back as its starting
        // juice.
        remainJuice = juice.RoundToInt();
        PlayerPrefs.SetInt("RemainJuice", remainJuice);
    }

    /// <summary>
    /// Unlock all fruit
    /// </summary>
    public void UnlockAll()
    {
        // Replaces the flags with 15 unlocked slots; curUnlock is left unchanged.
        fruitUnlock = new bool[15];
        for (int i = 0; i < fruitUnlock.Length; i++)
            fruitUnlock[i] = true;
        Tools.SetBoolArr("FruitUnlock", fruitUnlock);
    }

    /// <summary>
    /// Set unlock
    /// </summary>
    public void SetUnlock()
    {
        // Clears the pending unlock to -1, the same value a fresh save uses.
        curUnlock = -1;
        PlayerPrefs.SetInt("CurUnlock", curUnlock);
    }
}
