// The scene that the Unity player would load: the game's real classes, placed and wired as the
// scene file and the inspector would hold them, with blank placeholders for the art.
using System;
using System.Collections.Generic;
using System.Text;
using Es.InkPainter;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Every root made by Root, in creation order. Build clears the list first and activates the
    /// roots in this order at the end.
    /// </summary>
    static readonly List<GameObject> mRoots = new List<GameObject>();

    /// <summary>
    /// Builds the scene with every root inactive, then activates the roots in the scene's order
    /// </summary>
    public static void Build()
    {
        // Build starts over on each call: PlayerLoop is reset and the previous roots are
        // forgotten.
        PlayerLoop.Reset();
        mRoots.Clear();
        // Registering first also loads the Data tables, which LevelIds and Show read later.
        RegisterPrefabs();
        // the project's script execution order: the managers start after the parts they drive
        PlayerLoop.SetExecutionOrder(typeof(GameManager), 100);

        // Roots are made inactive, so the components added now do not Awake until the final loop.
        // GameManager's fields set below are therefore in place before it wakes.
        GameObject platform = Root("Platform");
        platform.AddComponent<Platform>();
        Root("PrefsManager").AddComponent<PrefsManager>();
        GameManager game = Root("GameManager").AddComponent<GameManager>();

        GameObject stage = Root("Stage");
        Stage st = stage.AddComponent<Stage>();
        // Not the demo stage; its levels array is empty rather than null.
        st.isDemo = false;
        st.levels = new GameObject[0];
        // The Ball child sits 20 units above the stage origin.
        Child(stage, "Ball").transform.localPosition = new Vector3(0, 20, 0);

        GameObject player = Root("Player");
        // AwardTrigger checks for this "Player" tag before granting a reward.
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>().radius = 0.2f;
        PlayerCtrl ctrl = player.AddComponent<PlayerCtrl>();
        // The paint brush is a fresh InkPainter Brush with its default settings.
        ctrl.brush = new Brush();
        player.AddComponent<CharacterShadowTest_ObviRia>();

        GameObject trail = Root("Trail");
        trail.AddComponent<TrailRenderer>();
        PlayerTrail playerTrail = trail.AddComponent<PlayerTrail>();

        GameObject cam = Root("Camera");
        cam.AddComponent<Camera>();
        CameraFollow follow = cam.AddComponent<CameraFollow>();
        cam.AddComponent<FlipCamera>();
        // The blur starts off; Show mentions it only when something enables it.
        cam.AddComponent<MyBlur>().enabled = false;

        // GameManager gets direct references to the player, trail, camera follower and stage, all
        // still inactive.
        game.player = ctrl;
        game.trail = playerTrail;
        game.cam = follow;
        game.stage = stage.transform;

        // The UI root is made last, so it is also the last root activated.
        BuildUI();

        // Activating in list order wakes the roots in that order, Platform first and UI Root last.
        foreach (GameObject root in mRoots)
            root.SetActive(true);
    }

    #region UI

    static void BuildUI()
    {
        // UIManager's screen fields point at the screens built below; of these, only UIMain starts
        // active.
        GameObject root = Root("UI Root");
        UIManager ui = root.AddComponent<UIManager>();
        GameObject uiCam = Child(root, "UICamera");
        uiCam.AddComponent<Camera>();
        uiCam.AddComponent<UICamera>();

        // Touch carries an invisible widget and the press and touch handlers; Drag falls back to
        // it when no list is open.
        GameObject touch = Child(root, "Touch");
        touch.AddComponent<UIInvisibleWidget>();
        touch.AddComponent<UISinglePress>();
        touch.AddComponent<UITouch>();

        ui.uiMain = BuildMain(root);
        ui.win = BuildWin(root);
        ui.lose = BuildLose(root);
        ui.uiSkin = BuildSkin(root);
        ui.uiFootMark = BuildFootMark(root);
        ui.uiSettings = BuildSettings(root);
        ui.uiRate = BuildRate(root);
        ui.uiUnlock = BuildUnlock(root);
    }

    static UIMain BuildMain(GameObject root)
    {
        GameObject go = Child(root, "UIMain");
        UIMain main = go.AddComponent<UIMain>();
        // btns holds the three buttons' sprites in this order, and each button still calls its own
        // handler.
        main.btns = new UISprite[] {
            Button(go, "BtnSettings", main.OnBtnSettingsClick).GetComponent<UISprite>(),
            Button(go, "BtnMaterials", main.OnBtnMaterialsClick).GetComponent<UISprite>(),
            Button(go, "BtnJuices", main.OnBtnJuicesClick).GetComponent<UISprite>()
        };
        // The revert button starts hidden.
        main.btnRevert = Button(go, "BtnRevert", main.RevertStage, false);
        main.fill = Widget<UISprite>(go, "Fill");
        main.uiLevel = Level(go);
        main.juice = Widget<UILabel>(go, "Juice");
        main.hint = Widget<UILabel>(go, "Hint", false);
        // The hint starts hidden, with a colour tween waiting to be played.
        Tween<TweenColor>(main.hint.gameObject);
        // A ParticleSystem child that also carries EffectJuice.
        main.effect = Effect(go, "EffectJuice").gameObject.AddComponent<EffectJuice>();
        main.redPoint = Widget<UISprite>(go, "RedPoint", false).gameObject;
        // The guide starts hidden. Its bar, hand and point each get an alpha tween, and handSp
        // keeps the hand's sprite beside its tween.
        GameObject guide = Child(go, "Guide", false);
        UIGuide uiGuide = guide.AddComponent<UIGuide>();
        uiGuide.bar = Tween<TweenAlpha>(Widget<UISprite>(guide, "Bar").gameObject);
        uiGuide.handSp = Widget<UISprite>(guide, "Hand");
        uiGuide.hand = Tween<TweenAlpha>(uiGuide.handSp.gameObject);
        uiGuide.point = Tween<TweenAlpha>(Widget<UISprite>(guide, "Point").gameObject);
        main.guide = guide;
        return main;
    }

    static GameObject BuildWin(GameObject root)
    {
        // The win screen starts hidden; UIManager.win holds this returned object, not the UIWin
        // component.
        GameObject go = Child(root, "UIWin", false);
        UIWin win = go.AddComponent<UIWin>();
        win.uiLevel = Level(go);
        win.fill = Widget<UISprite>(go, "Fill");
        win.juice = Widget<UILabel>(go, "Juice");
        win.effect = Effect(go, "EffectJuice").gameObject.AddComponent<EffectJuice>();
        // Tap starts hidden and calls NextLevel when clicked.
        win.tap = Button(go, "Tap", win.NextLevel, false);
        win.totalNum = Widget<UILabel>(go, "Total");
        win.progress = Child(go, "Progress").AddComponent<UIProgressBar>();
        win.totalFill = Widget<UISprite>(go, "TotalFill");
        win.next = Child(go, "Next");
        win.nextNum = Widget<UILabel>(win.next, "NextNum");
        win.nextFruit = Widget<UISprite>(win.next, "NextFruit");
        win.nextMile = Widget<UISprite>(go, "NextMile").gameObject;
        // The unlock box starts hidden, with its OK and Use buttons inside.
        win.unlock = Child(go, "Unlock", false);
        win.unlockFruit = Widget<UISprite>(win.unlock, "UnlockFruit");
        Button(win.unlock, "BtnOK", win.OnBtnOKClick);
        Button(win.unlock, "BtnUse", win.OnBtnUseClick);
        win.bg = Widget<UISprite>(go, "Bg").gameObject;
        win.effectStars = Effect(go, "EffectStars");
        win.effectCircle = Widget<UISprite>(go, "EffectCircle", false).gameObject;
        // When the circle's alpha tween finishes it calls PlayLevelEffect; when the level label's
        // tween finishes it calls EffectFinished.
        EventDelegate.Add(Tween<TweenAlpha>(win.effectCircle).onFinished, win.PlayLevelEffect);
        win.level = Widget<UILabel>(go, "LevelUp");
        EventDelegate.Add(Tween<TweenAlpha>(win.level.gameObject).onFinished, win.EffectFinished);
        win.effectArrow = Widget<UISprite>(go, "EffectArrow", false).gameObject;
        Tween<TweenAlpha>(win.effectArrow);
        return go;
    }

    static GameObject BuildLose(GameObject root)
    {
        // The lose screen starts hidden, and so do its ad button, its tap button and the Count
        // label.
        GameObject go = Child(root, "UILose", false);
        UILose lose = go.AddComponent<UILose>();
        lose.uiLevel = Level(go);
        lose.btnAD = Button(go, "BtnAD", lose.OnBtnADClick, false);
        lose.tap = Button(go, "Tap", lose.Continue, false);
        lose.fill = Widget<UISprite>(go, "Fill");
        lose.juice = Widget<UILabel>(go, "Juice");
        lose.count = Widget<UILabel>(go, "Count", false);
        lose.adFill = Widget<UITexture>(go, "AdFill");
        return go;
    }

    static UISkin BuildSkin(GameObject root)
    {
        GameObject go = Child(root, "UISkin", false);
        UISkin skin = go.AddComponent<UISkin>();
        skin.bg = Child(go, "DragArea").AddComponent<UIEventListener>();
        GameObject roller = Child(go, "Roller");
        skin.roller = roller.transform;
        // Fifteen cells named Fruit_1 to Fruit_15 under Roller. Each has its own listener,
        // background, icon, lock mark, choose mark and button component.
        skin.fruits = new UIFruit[15];
        for (int i = 0; i < skin.fruits.Length; i++)
        {
            GameObject f = Child(roller, "Fruit_" + (i + 1));
            UIFruit fruit = f.AddComponent<UIFruit>();
            fruit.uiEvent = f.AddComponent<UIEventListener>();
            fruit.bg = Widget<UISprite>(f, "Bg");
            fruit.icon = Widget<UISprite>(f, "Icon");
            fruit.loc = Widget<UISprite>(f, "Lock").gameObject;
            fruit.choose = Widget<UISprite>(f, "Choose").gameObject;
            f.AddComponent<MyUIButton>();
            skin.fruits[i] = fruit;
        }
        // The banner starts hidden.
        skin.banner = Child(go, "Banner", false);
        skin.bannerMsg = Widget<UILabel>(skin.banner, "BannerMsg");
        skin.bannerNum = Widget<UILabel>(skin.banner, "BannerNum");
        skin.bannerLock = Widget<UISprite>(skin.banner, "BannerLock").transform;
        Button(go, "BtnBack", skin.Back);
        return skin;
    }

    static UIFootMark BuildFootMark(GameObject root)
    {
        GameObject go = Child(root, "UIFootMark", false);
        UIFootMark foot = go.AddComponent<UIFootMark>();
        // Drag looks for this DragArea when the materials list's own DragArea is not found.
        foot.dragger = Child(go, "DragArea").AddComponent<UIEventListener>();
        foot.roller = Child(go, "Roller");
        foot.total = Widget<UILabel>(go, "Total");
        foot.nextMile = Widget<UILabel>(go, "NextMile");
        foot.progress = Child(go, "Progress").AddComponent<UIProgressBar>();
        foot.totalFill = Widget<UISprite>(go, "TotalFill");
        foot.next = Child(go, "Next");
        foot.nextFruit = Widget<UISprite>(foot.next, "NextFruit");
        foot.up = Widget<UISprite>(go, "Up");
        foot.down = Child(go, "Down").transform;
        Button(go, "BtnBack", foot.Back);
        return foot;
    }

    static UISettings BuildSettings(GameObject root)
    {
        GameObject go = Child(root, "UISettings", false);
        UISettings settings = go.AddComponent<UISettings>();
        settings.panel = Child(go, "Panel").transform;
        GameObject panel = settings.panel.gameObject;
        // Both music buttons call the same handler, and so do both sound buttons.
        settings.musicOn = Button(panel, "MusicOn", settings.OnBtnMusicClick);
        settings.musicOff = Button(panel, "MusicOff", settings.OnBtnMusicClick);
        settings.soundOn = Button(panel, "SoundOn", settings.OnBtnSoundClick);
        settings.soundOff = Button(panel, "SoundOff", settings.OnBtnSoundClick);
        Button(panel, "BtnCredits", settings.ShowCredits);
        // Credits starts hidden and sits under the settings screen rather than its panel; its back
        // button calls HideCredits.
        settings.credits = Child(go, "Credits", false);
        UICredits credits = settings.credits.AddComponent<UICredits>();
        credits.left = Widget<UISprite>(settings.credits, "Left").transform;
        credits.right = Widget<UISprite>(settings.credits, "Right").transform;
        credits.btnBack = Button(settings.credits, "BtnCreditsBack", settings.HideCredits).transform;
        Button(go, "BtnBack", settings.Back);
        return settings;
    }

    static UIRate BuildRate(GameObject root)
    {
        GameObject go = Child(root, "UIRate", false);
        UIRate rate = go.AddComponent<UIRate>();
        rate.panel = Child(go, "Panel").transform;
        // BtnRate sits inside the panel, while BtnBack sits beside it.
        Button(rate.panel.gameObject, "BtnRate", rate.OnBtnRateClick);
        Button(go, "BtnBack", rate.Back);
        return rate;
    }

    static UIUnlock BuildUnlock(GameObject root)
    {
        GameObject go = Child(root, "UIUnlock", false);
        UIUnlock unlock = go.AddComponent<UIUnlock>();
        unlock.icon = Widget<UISprite>(go, "Icon");
        unlock.hint = Widget<UILabel>(go, "UnlockHint");
        Button(go, "BtnOK", unlock.OnBtnOKClick);
        Button(go, "BtnUse", unlock.OnBtnUseClick);
        return unlock;
    }

    /// <summary>
    /// The level steps: one group for each count of levels in a set, each with as many step sprites
    /// </summary>
    static UILevel Level(GameObject parent)
    {
        // steps[i] is named Steps(i+1) and holds Step1 to Step(i+1): steps[0] has one sprite and
        // steps[3] has four.
        GameObject go = Child(parent, "Level");
        UILevel level = go.AddComponent<UILevel>();
        level.level = Widget<UILabel>(go, "LevelLabel");
        level.steps = new GameObject[4];
        for (int i = 0; i < level.steps.Length; i++)
        {
            level.steps[i] = Child(go, "Steps" + (i + 1));
            for (int j = 0; j <= i; j++)
                Widget<UISprite>(level.steps[i], "Step" + (j + 1));
        }
        return level;
    }

    static GameObject Button(GameObject parent, string name, Action onClick, bool active = true)
    {
        // The button's object is a sprite widget plus MyUIButton; passing active as false makes it
        // start hidden.
        GameObject go = Widget<UISprite>(parent, name, active).gameObject;
        go.AddComponent<MyUIButton>();
        // UIEventListener.Get returns the object's listener, adding one if needed. The clicked
        // object passed in is dropped and onClick is called with no arguments.
        UIEventListener.Get(go).onClick += g => onClick();
        return go;
    }

    static T Widget<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static T Tween<T>(GameObject go) where T : UITweener
    {
        T tween = go.AddComponent<T>();
        // Tweens last half a second and are disabled, so they wait to be played instead of running
        // when their object activates.
        tween.duration = 0.5f;
        tween.enabled = false;
        return tween;
    }

    static ParticleSystem Effect(GameObject parent, string name)
    {
        // A child carrying only a ParticleSystem; callers add any other components to it.
        return Child(parent, name).AddComponent<ParticleSystem>();
    }

    #endregion

    #region Prefabs

    static void RegisterPrefabs()
    {
        // One character factory per fruit row, keyed by its name. The foreach variable is fresh on
        // each pass, so each closure builds its own fruit.
        foreach (Fruit fruit in LoadFruits())
            Resources.Register("Game/Character/" + fruit.name, () => Prefab(fruit.name));
        foreach (string name in new string[] {
            "TK_teXiao_diMianBao_01_bai", "TK_teXiao_diMianBao_01_hong", "TK_teXiao_diMianBao_01_huang",
            "TK_teXiao_diMianBao_01_lv", "TK_teXiao_diMianBao_01_zi", "effect_baoZha_bai", "effect_baoZha_hong",
            "effect_baoZha_huang", "effect_baoZha_lv", "effect_baoZha_zi", "effect_baoZha_lan",
            "effect_daoJu_jiangLiBao", "effect_daoJu_jiangLiBao_qiu" })
        {
            // A per-pass copy for the closure; each load builds a new inactive object with a
            // ParticleSystem.
            string effect = name;
            Resources.Register("Game/Effect/" + effect, () =>
            {
                GameObject go = Prefab(effect);
                go.AddComponent<ParticleSystem>();
                return go;
            });
        }
        // One factory for each distinct level id that any set uses. name is declared inside the
        // loop, so each closure keeps its own.
        foreach (int id in LevelIds())
        {
            string name = "Level_" + id.ToD2();
            Resources.Register("Game/Level/" + name, () => LevelPrefab(name));
        }
        // The juice widget prefab: a UIJuice with icon, fill and label children.
        Resources.Register("UI/Juice", () =>
        {
            GameObject go = Prefab("Juice");
            UIJuice juice = go.AddComponent<UIJuice>();
            juice.icon = Widget<UISprite>(go, "Icon");
            juice.fill = Widget<UISprite>(go, "Fill");
            juice.juice = Widget<UILabel>(go, "JuiceLabel");
            return go;
        });
    }

    static List<Fruit> LoadFruits()
    {
        // Data.Init loads all four tables here, before LevelIds reads LevelSetList; each Build
        // loads them again.
        Data.Init();
        return Data.FruitList;
    }

    static SortedSet<int> LevelIds()
    {
        // The SortedSet drops duplicates and sorts, so sets with levels {1,2,3} and {3,4} give
        // 1,2,3,4.
        SortedSet<int> ids = new SortedSet<int>();
        foreach (LevelSet set in Data.LevelSetList)
            ids.UnionWith(set.levels);
        return ids;
    }

    /// <summary>
    /// A flat floor along the world's z once the stage turns it by -45 degrees: the start at one end,
    /// the end building (or the interval to the next step) at the other, the award half way
    /// </summary>
    static GameObject LevelPrefab(string name)
    {
        GameObject go = Prefab(name);
        GameObject floor = Child(go, "TK_diMian");
        floor.tag = "Stage";
        floor.layer = 9;
        floor.transform.localEulerAngles = new Vector3(0, 45, 0);
        BoxCollider box = floor.AddComponent<BoxCollider>();
        // The box is 6 wide and 16 long. Its centre sits 0.25 down, so the top face of the
        // 0.5-thick box lies at the floor's y 0, just under the start point 0.2 above it.
        box.size = new Vector3(6, 0.5f, 16);
        box.center = new Vector3(0, -0.25f, 0);
        // InkCanvas takes the paint, and Show adds up the marks of every canvas.
        floor.AddComponent<InkCanvas>();
        // The start and end sit at z -6.5 and 6.5, inside the box's half-length of 8.
        Child(floor, "Start").transform.localPosition = new Vector3(0, 0.2f, -6.5f);

        GameObject end = Child(floor, "TK_jianZhu_zhongDian");
        end.transform.localPosition = new Vector3(0, 0, 6.5f);
        end.AddComponent<Animator>();
        // The End trigger is the building's first child, which ActiveGoal reads with GetChild(0).
        GameObject endTrigger = Trigger(end, "End", "End");
        // The Juicer's effect is a ParticleSystem child of the trigger itself.
        endTrigger.AddComponent<Juicer>().effectA = Effect(endTrigger, "Effect").gameObject;

        Child(floor, "TK_jianZhu_guoDu_zhu").transform.localPosition = new Vector3(0, 0, 6.5f);

        GameObject interval = Child(floor, "TK_jianZhu_guoDu");
        interval.AddComponent<Animator>();
        GameObject intervalTrigger = Trigger(interval, "Interval", "Interval");
        Interver interver = intervalTrigger.AddComponent<Interver>();
        interver.particle = Effect(intervalTrigger, "Particle").gameObject;
        // The interval particle starts hidden, and animObj is the Interval trigger's own
        // transform.
        interver.particle.SetActive(false);
        interver.animObj = intervalTrigger.transform;

        GameObject award = Child(floor, "TK_daoJu_jiangLi");
        // The award floats 0.5 above the floor's centre inside a 0.8 trigger sphere that
        // AwardTrigger handles.
        award.transform.localPosition = new Vector3(0, 0.5f, 0);
        SphereCollider sphere = award.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 0.8f;
        award.AddComponent<AwardTrigger>();

        // AutoSet runs on the root once every child exists.
        go.AddComponent<LevelCtrl>().AutoSet();
        return go;
    }

    static GameObject Trigger(GameObject parent, string name, string tag)
    {
        GameObject go = Child(parent, name);
        go.tag = tag;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // A trigger box 3 wide, 1.5 high and 2 deep, raised by half its height so its base lies on
        // the parent's y 0.
        box.size = new Vector3(3, 1.5f, 2);
        box.center = new Vector3(0, 0.75f, 0);
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        // Left inactive, so the object and whatever callers add to it stay asleep until activated.
        go.SetActive(false);
        return go;
    }

    #endregion

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        mRoots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays false keeps the child's local position at zero, so positions set
        // afterwards are local to the parent.
        go.transform.SetParent(parent.transform, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    #region Player's input

    /// <summary>
    /// The active object named NAME (or "PARENT/NAME"), the last made if several
    /// </summary>
    public static GameObject Find(string name)
    {
        // Only the last part (the name) and the first part (the parent's name) are compared, so
        // "UIRate/BtnBack" matches a BtnBack whose parent is UIRate.
        string[] parts = name.Split('/');
        GameObject found = null;
        // FindObjectsOfType lists active objects only. A later match replaces an earlier one, and
        // no match leaves null.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.name == parts[parts.Length - 1] && t.gameObject.activeInHierarchy
                && (parts.Length == 1 || (t.parent != null && t.parent.name == parts[0])))
                found = t.gameObject;
        }
        return found;
    }

    public static bool Tap(string name)
    {
        GameObject go = Find(name);
        // A missing or hidden object taps nothing and skips the step.
        if (go == null)
            return false;
        UICamera.Tap(go);
        PlayerLoop.Step();
        return true;
    }

    /// <summary>
    /// A swipe on the area on top: the materials' or the juices' list when open, else the play area
    /// </summary>
    public static void Drag(float dx, float dy)
    {
        // Find returns a live object or a plain null, so ?? falls through correctly. An open
        // list's DragArea wins over Touch.
        GameObject go = Find("UISkin/DragArea") ?? Find("UIFootMark/DragArea") ?? Find("Touch");
        UICamera.Drag(go, new Vector2(dx, dy), 5);
    }

    public static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
    }

    public static void Wait(float seconds)
    {
        PlayerLoop.Run(seconds);
    }

    #endregion

    #region Show

    /// <summary>
    /// What a player would see: the screens that are open, then the play
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Screens are checked in a fixed order. win and lose are GameObjects, so their transforms
        // stand in as components.
        UIManager ui = SceneSingleton<UIManager>.Instance;
        foreach (Component screen in new Component[] { ui.uiMain, ui.win.transform, ui.lose.transform, ui.uiSkin,
            ui.uiFootMark, ui.uiSettings, ui.uiRate, ui.uiUnlock })
        {
            // Only screens active in the hierarchy are listed, each followed by its active
            // widgets.
            if (screen.gameObject.activeInHierarchy)
            {
                sb.AppendLine("[" + screen.name + "]");
                ShowWidgets(sb, screen.transform, "  ");
            }
        }

        GameManager game = SceneSingleton<GameManager>.Instance;
        PrefsManager prefs = SceneSingleton<PrefsManager>.Instance;
        PlayerCtrl player = game.player;
        // Both counters are zero-based and shown from 1: a currentLevel of 0 and a curStep of 0
        // print Lv.1 and step 1.
        sb.AppendLine(string.Format("level: Lv.{0} (set {1}), step {2}/{3}", prefs.currentLevel + 1, prefs.curLevelSet.id,
            game.curStep + 1, prefs.curLevelSet.levelCount));
        // prefs.fruit indexes FruitList, which holds the fruit table's rows in file order.
        sb.AppendLine(string.Format("fruit: {0} ({1}), {2}; juice left {3} ml, banked {4} ml", Data.FruitList[prefs.fruit].name,
            prefs.fruit, player.state, player.remainJuice, prefs.totalJuice));
        Vector3 up = game.stage.up;
        // Tilt is the angle between the stage's up and world up; an up of (0.1, 0.995, 0) prints
        // about 5.7 deg.
        sb.AppendLine(string.Format("stage tilt: {0:0.0} deg (x {1:0.00}, z {2:0.00})", Vector3.Angle(up, Vector3.up), up.x, up.z));
        // The fruit's position is given in the stage's own space, so tilting the stage leaves it
        // unchanged.
        Vector3 pos = game.stage.InverseTransformPoint(player.transform.position);
        sb.Append(string.Format("fruit at ({0:0.00}, {1:0.00}, {2:0.00}) on the stage", pos.x, pos.y, pos.z));
        Transform end = ActiveGoal(game.curLevel);
        // The distance is in world units to the trigger ActiveGoal picked; when no goal is active,
        // only the position prints.
        if (end != null)
            sb.Append(string.Format(", {0:0.00} from the {1}", (player.transform.position - end.position).magnitude, end.name));
        sb.AppendLine();
        int marks = 0;
        // Adds up the marks on every active InkCanvas.
        foreach (InkCanvas canvas in UnityEngine.Object.FindObjectsOfType<InkCanvas>())
            marks += canvas.marks.Count;
        sb.AppendLine("paint marks: " + marks + (game.cam.GetComponent<MyBlur>().enabled ? "; the play behind is blurred" : ""));
        List<string> sounds = new List<string>();
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            // Only sources that are playing are listed, with looping ones marked.
            if (source.isPlaying)
                sounds.Add(source.clip.name + (source.loop ? " (loop)" : ""));
        }
        sb.AppendLine("playing: " + (sounds.Count == 0 ? "nothing" : string.Join(", ", sounds)));
        List<string> effects = new List<string>();
        foreach (ParticleSystem ps in UnityEngine.Object.FindObjectsOfType<ParticleSystem>())
        {
            if (ps.isPlaying)
                effects.Add(ps.name);
        }
        sb.AppendLine("effects: " + (effects.Count == 0 ? "none" : string.Join(", ", effects)));
        return sb.ToString();
    }

    static Transform ActiveGoal(Transform level)
    {
        LevelCtrl ctrl = level.GetComponent<LevelCtrl>();
        // The end buildings are used when the first one is active, otherwise the intervals; an
        // empty ends list also falls to the intervals.
        foreach (GameObject goal in ctrl.ends.Count > 0 && ctrl.ends[0].activeSelf ? ctrl.ends : ctrl.intervals)
        {
            if (goal.activeInHierarchy)
                return goal.transform.GetChild(0);
        }
        // Null when no goal in the chosen list is active in the hierarchy.
        return null;
    }

    static void ShowWidgets(StringBuilder sb, Transform t, string indent)
    {
        // Walks the children depth first, and an inactive child hides its whole subtree.
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
                continue;
            string line = Describe(child);
            if (line != null)
                sb.AppendLine(indent + child.name + ": " + line);
            else if (child.name == "Roller")
                sb.AppendLine(indent + string.Format("Roller: scrolled {0:0}", child.localPosition.y));
            // Only a described child indents its children; others pass the indent through, so
            // Level's LevelLabel lines up with Level's siblings.
            ShowWidgets(sb, child, line != null ? indent + "  " : indent);
        }
    }

    static string Describe(Transform t)
    {
        // Fruit and juice cells describe as empty text, which prints their name and indents their
        // parts beneath it.
        if (t.GetComponent<UIFruit>() != null || t.GetComponent<UIJuice>() != null)
            return "";
        UILabel label = t.GetComponent<UILabel>();
        if (label != null)
            return "\"" + label.text + "\"" + ColorOf(label.color);
        // Labels are checked before sprites, and a sprite without a name prints "sprite".
        UIBasicSprite sprite = t.GetComponent<UIBasicSprite>();
        if (sprite != null)
        {
            UISprite named = sprite as UISprite;
            return (named != null && !string.IsNullOrEmpty(named.spriteName) ? named.spriteName : "sprite") + ColorOf(sprite.color)
                + (sprite.fillAmount < 1 ? string.Format(" fill {0:0.00}", sprite.fillAmount) : "");
        }
        UIProgressBar bar = t.GetComponent<UIProgressBar>();
        if (bar != null)
            return string.Format("progress {0:0.00}", bar.value);
        // Null for anything that is not a label, sprite or progress bar.
        return null;
    }

    static string ColorOf(Color c)
    {
        // Opaque white prints nothing.
        if (c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1)
            return "";
        // Channels round to the nearest byte, since 0.5 × 255 + 0.5 = 128; (1, 0.5, 0, 0.8) gives
        // " #FF8000 alpha 0.80".
        return string.Format(" #{0:X2}{1:X2}{2:X2}{3}", (int)(c.r * 255 + 0.5f), (int)(c.g * 255 + 0.5f), (int)(c.b * 255 + 0.5f),
            c.a < 1 ? string.Format(" alpha {0:0.00}", c.a) : "");
    }

    #endregion
}
