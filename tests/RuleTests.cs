/*
 * Checks the game's core rules through its public state and prefs: juice milestones and unlocks,
 * mixed and sorted juice, level set wrapping, login days and awards, how the tank drains and
 * refills, tilt limits and falling, the Tools prefs helpers and level start reporting. Most tests
 * write PlayerPrefs keys, then call Start and check what the game made of them. A few loop and
 * start the game again for each case.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: prefs, juice, tilting and falling, what is kept and what is reported
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// The player's position in the stage's own frame, so movement is measured on the tilted board
    /// rather than along world axes, with x across it.
    /// </summary>
    static Vector3 OnStage { get { return Game.stage.InverseTransformPoint(Game.player.transform.position); } }

    /// <summary>
    /// Splitting on part gives one more piece than there are matches, so "a,b,a" split on "a" gives
    /// 3 pieces for 2 matches.
    /// </summary>
    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    #region PrefsManager

    [Fact]
    public void JuiceMilestonesUnlockFruitsAndSevenLitresOfOneFruitTheLast()
    {
        Start(0);
        // The first unlock needs 200 ml: 199 is not enough, and one more crosses it.
        Prefs.AddJuice(199);
        Assert.False(Prefs.fruitUnlock[0]);
        Prefs.AddJuice(1);
        Assert.True(Prefs.fruitUnlock[0]);
        Assert.Equal(0, Prefs.curUnlock);
        Prefs.SetFruit(0);
        Prefs.AddJuice(6800); // 7000 ml in all
        // With 7000 ml in all, ten fruits are open and the last one opened is 12. Another 200 ml,
        // making 7000 of kiwi, opens 14 but not 13.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12 }, Enumerable.Range(0, 15).Where(i => Prefs.fruitUnlock[i]));
        Assert.Equal(12, Prefs.curUnlock);
        Prefs.AddJuice(200); // 7000 ml of kiwi
        Assert.True(Prefs.fruitUnlock[14] && !Prefs.fruitUnlock[13]);
        Assert.Equal(14, Prefs.curUnlock);
        // Unlocks are kept as one comma list of 15 flags, with 1 for open.
        Assert.Equal("1,1,1,1,1,1,0,0,0,1,1,1,1,0,1", PlayerPrefs.GetString("FruitUnlock"));
    }

    [Fact]
    public void TheMixedColourIsTheOrangeUntil50MlThenTheJuicesWeighedAndBrightened()
    {
        PlayerPrefs.SetString("Juice", "0,49");
        Start(0);
        // Below 50 ml in all, here 0 and 49, the mixed colour is fruit 1's.
        Assert.Equal(Data.FruitList[1].uiColor, Prefs.GetCurMixedColor());
        PlayerPrefs.SetString("Juice", "100,0,0,300"); // kiwi and apple
        Start(0);
        Color kiwi = Data.FruitList[0].uiColor, apple = Data.FruitList[3].uiColor;
        // Each colour is scaled by its millilitres over its greyscale. The sum is divided by its
        // largest channel so the brightest channel is 1, alpha is set to 1, and the result is
        // compared exactly.
        Color mix = kiwi * (100 / kiwi.grayscale) + apple * (300 / apple.grayscale);
        mix /= Math.Max(mix.r, Math.Max(mix.g, mix.b));
        mix.a = 1;
        Assert.True(mix == Prefs.GetCurMixedColor(), Prefs.GetCurMixedColor() + " is not " + mix);
    }

    [Fact]
    public void JuicesSortMostFirstThenByFruitAndNoneIsAnEmptyOrange()
    {
        Start(0);
        // With no juice kept the list holds only fruit 1 at 0 ml. Otherwise larger amounts come
        // first and equal amounts go by lower id, as with 0 and 2 at 100.
        Assert.Equal(new[] { (1, 0) }, Prefs.GetSortJuices().Select(j => (j.id, j.juice)));
        PlayerPrefs.SetString("Juice", "100,30,100,300");
        Start(0);
        Assert.Equal(new[] { (3, 300), (0, 100), (2, 100), (1, 30) }, Prefs.GetSortJuices().Select(j => (j.id, j.juice)));
    }

    [Fact]
    public void PastTheLastLevelSetTheLastTenComeAgain()
    {
        PlayerPrefs.SetInt("CurrentLevel", 119);
        Start();
        // Level index 119 is set 120 and loads level 157, and after it the sets cycle through 111
        // to 120.
        Assert.Equal(120, Prefs.curLevelSet.id);
        Assert.Equal(157, Game.curLevelID);
        Prefs.NextLevel();
        Assert.Equal(111, Prefs.curLevelSet.id);
        // Nine more steps reach 120 again and the next wraps to 111, so the wrap repeats.
        for (int i = 0; i < 9; i++)
            Prefs.NextLevel();
        Assert.Equal(120, Prefs.curLevelSet.id);
        Prefs.NextLevel();
        Assert.Equal(111, Prefs.curLevelSet.id);
    }

    [Fact]
    public void AGapOfMoreThanADayIsNoDayInARow()
    {
        // Whole days since the DateTime epoch: ticks are 100 ns, so dividing by 10^7 gives seconds
        // and dividing by 86400 gives days.
        int today = (int)(DateTime.Now.Ticks / 10000000 / 86400);
        // A last login two days back resets the count to day 1, leaves fruit 6 locked, shows no
        // unlock screen and stores today's day number.
        PlayerPrefs.SetInt("LastLogin", today - 2);
        Start(1);
        Assert.Equal(1, Prefs.day);
        Assert.False(Prefs.fruitUnlock[6]);
        Assert.False(UI.uiUnlock.gameObject.activeSelf);
        Assert.Equal(today, PlayerPrefs.GetInt("LastLogin"));
    }

    [Fact]
    public void NoAwardOnceTheJuiceIsDoubled()
    {
        PlayerPrefs.SetInt("CurrentLevel", 2); // the set with an award
        // More than 100 ml left in the tank is taken as doubled, so the award set gives nothing.
        PlayerPrefs.SetInt("RemainJuice", 101);
        Start();
        Assert.False(Prefs.hasAward);
        Assert.Null(GameScene.Find("TK_daoJu_jiangLi"));
    }

    #endregion

    #region PlayerCtrl

    [Fact]
    public void TheStepsOfASetShareTheJuice()
    {
        PlayerPrefs.SetInt("CurrentLevel", 1); // two steps
        Start();
        Vector3 p0 = OnStage;
        GameScene.Drag(0, 100);
        GameScene.Wait(2);
        // Only distance along the board counts, so the height change is dropped.
        Vector3 d = OnStage - p0;
        d.y = 0;
        Assert.InRange(d.magnitude, 3, 12);
        // The tank loses 1 per 1.26 of distance, halved over two steps, so 5.04 travelled gives
        // 100 - 2 = 98.
        Assert.Equal(Mathf.RoundToInt(100 - d.magnitude / 1.26f / 2), Game.player.remainJuice);
    }

    [Fact]
    public void BelowHalfATankTheFruitNoLongerPaintsAndTheJuiceTurnsRed()
    {
        PlayerPrefs.SetInt("RemainJuice", 75);
        Start();
        // The shown fill is 0.60 at 75 ml and 0.20 at 40. There is one paint mark at 75 and none
        // at 40, where the juice text turns red.
        Assert.Contains("Fill: sprite #FFB02E fill 0.60", Shown);
        Assert.Contains("paint marks: 1", Shown);
        PlayerPrefs.SetInt("RemainJuice", 40);
        Start();
        Assert.Contains("Fill: sprite #FFB02E fill 0.20", Shown);
        Assert.Contains("Juice: \"50ml\" #FF0000", Shown); // the half kept to bank
        Assert.Contains("paint marks: 0", Shown);
    }

    [Fact]
    public void DoubledJuiceDoublesTheTank()
    {
        Start();
        Game.player.DoubleJuice();
        Assert.Equal(200, Game.player.remainJuice);
        // Doubling the default 100 ml gives 200, and the fill reads full to three decimals.
        Assert.Equal(1, Game.player.fillJuice, 3);
    }

    [Fact]
    public void AfterAnAdTheStepRestartsWithTheJuiceAtTheIntervalOrMostOfTheTank()
    {
        foreach (int juice in new[] { 100, 80 })
        {
            PlayerPrefs.SetInt("CurrentLevel", 1);
            PlayerPrefs.SetInt("RemainJuice", juice);
            Start();
            GameScene.Drag(0, 100);
            GameScene.Wait(6); // through the interval to the second step
            Assert.Equal(1, Game.curStep);
            // Juice left when the second step began, the lower bound the ad restores to.
            int atInterval = Game.player.remainJuice;
            // Tilting sideways loses on the second step, and the ad callback then closes the lose
            // screen and keeps the step.
            GameScene.Drag(300, 0);
            GameScene.Wait(3);
            Assert.True(UI.lose.activeSelf);
            Platform.Instance.VideoAdsClosedCallBack("video");
            Assert.False(UI.lose.activeSelf);
            Assert.Equal(1, Game.curStep);
            Assert.Equal(Math.Max(atInterval, 90), Game.player.remainJuice); // 90: 100 less 10 a step past
        }
    }

    #endregion

    #region GameManager

    [Fact]
    public void TiltingStopsAt45Degrees()
    {
        foreach (Vector2 swipe in new[] { new Vector2(0, 1000), new Vector2(1000, 0) })
        {
            Start();
            // Three hard swipes on either axis must stop at 45 degrees between the stage's up and
            // world up, to two decimals.
            for (int i = 0; i < 3; i++)
                GameScene.Drag(swipe.x, swipe.y);
            Assert.Equal(45, Vector3.Angle(Game.stage.up, Vector3.up), 2);
        }
    }

    float SidewaysTilt(int level)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        Start();
        GameScene.Drag(100, 0);
        // The x part of the stage's up shows which way the sideways swipe leaned the board.
        return Game.stage.up.x;
    }

    [Fact]
    public void AMirroredSetTiltsTheOtherWaySideways()
    {
        float plain = SidewaysTilt(0), mirrored = SidewaysTilt(4); // set 5 is mirrored
        Assert.True(plain > 0.1f);
        // The mirrored set leans by the same amount the other way.
        Assert.Equal(-plain, mirrored, 3);
    }

    [Fact]
    public void AFifthOfASecondInTheAirFallsAndSixTenthsLoses()
    {
        Start();
        GameScene.Drag(300, 0);
        // Steps until the fruit is more than 3 across the board from its centre, at most 200
        // frames.
        for (int i = 0; i < 200 && Math.Abs(OnStage.x) < 3; i++)
            PlayerLoop.Step(); // off the edge
        // Timed from leaving the edge: still Move at 0.14 s and Fall by 0.4 s, with no lose screen
        // at 0.54 s and the lose screen up by 0.8 s.
        GameScene.Wait(0.14f);
        Assert.Equal(PlayerState.Move, Game.player.state);
        GameScene.Wait(0.26f);
        Assert.Equal(PlayerState.Fall, Game.player.state);
        GameScene.Wait(0.14f);
        Assert.False(UI.lose.activeSelf);
        GameScene.Wait(0.26f);
        Assert.True(UI.lose.activeSelf);
    }

    #endregion

    #region Tools and Flurry

    /// <summary>
    /// Plain fields of common kinds, used for the object round trip below.
    /// </summary>
    public class Record
    {
        public int id;
        public string name;
        public float rate;
        public bool done;
    }

    [Fact]
    public void ArraysAndObjectsKeptInPrefsComeBackAndNothingKeptIsNothing()
    {
        Tools.SetArr("Ints", new[] { 3, -1, 0 });
        Assert.Equal(new[] { 3, -1, 0 }, Tools.GetIntArr("Ints"));
        Tools.SetBoolArr("Bools", new[] { true, false, true });
        Assert.Equal(new[] { true, false, true }, Tools.GetBoolArr("Bools"));
        Tools.SetObject("Record", new Record { id = 7, name = "kiwi", rate = 0.5f, done = true });
        Record record = Tools.GetObject<Record>("Record");
        Assert.Equal((7, "kiwi", 0.5f, true), (record.id, record.name, record.rate, record.done));
        // An empty array reads back as null, like a key never written. A missing object comes back
        // with default fields, so its id is 0.
        Tools.SetArr("Empty", new int[0]);
        Assert.Null(Tools.GetIntArr("Empty"));
        Assert.Null(Tools.GetIntArr("None"));
        Assert.Null(Tools.GetBoolArr("None"));
        Assert.Equal(0, Tools.GetObject<Record>("None").id);
    }

    [Fact]
    public void ALevelsFirstPlayIsReportedOnce()
    {
        // Starting twice logs level_start each time but level_firstPlay only on the first.
        string output = Printed(() => { Start(); Start(); });
        Assert.Equal(2, Count(output, "[android] flurryLogEventMap(Level, level_start_1, 1)"));
        Assert.Equal(1, Count(output, "[android] flurryLogEventMap(Level, level_firstPlay_1, 1)"));
    }

    #endregion
}
