/*
 * Builds single level pieces by hand on the running first level and checks each one through the
 * game's own frame loop: how the fruit moves, what is shown, when the lose screen appears and what
 * a restart puts back. Piece makes a blank child of the current level placed in world space and
 * turned with the stage, with an optional box collider, and each test adds the component under
 * test plus the parts it needs. Die and Restart lose the level by tilting sideways, and RollToGoal
 * finishes it. These helpers read the player, stage and UI, so every test calls Start before using
 * them.
 */
using Es.InkPainter;
using UnityEngine;
using Xunit;

/// <summary>
/// The level pieces, each added to the first level as the placeholders are: blank objects with the
/// components and colliders the code looks up, where the fruit rests or on its way
/// </summary>
public class PieceTests : GameTest
{
    /// <summary>
    /// World position of the player, read fresh on each use, so a value stored in a local is a
    /// snapshot for later comparison.
    /// </summary>
    static Vector3 Fruit { get { return Game.player.transform.position; } }

    /// <summary>
    /// Parenting comes before setting position and rotation, so at is a world point and the piece
    /// takes the stage's tilt. Without box no collider is added, and the collider is a trigger
    /// unless trigger is false, as for lifts and enemies.
    /// </summary>
    static GameObject Piece(string name, Vector3 at, Vector3? box = null, bool trigger = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(Game.curLevel);
        go.transform.position = at;
        go.transform.rotation = Game.stage.rotation;
        if (box != null)
        {
            BoxCollider collider = go.AddComponent<BoxCollider>();
            collider.size = box.Value;
            collider.isTrigger = trigger;
        }
        return go;
    }

    /// <summary>
    /// Tilts the stage sideways so the fruit rolls off and falls; the lose screen is up after
    /// </summary>
    static void Die()
    {
        GameScene.Drag(300, 0);
        // The loop caps at 200 frames, so a fruit that never falls ends at the assert below
        // instead of hanging.
        for (int i = 0; i < 200 && !UI.lose.activeSelf; i++)
            PlayerLoop.Step();
        GameScene.Wait(0.5f);
        Assert.True(UI.lose.activeSelf);
    }

    static void Restart()
    {
        // Tapping the lose screen's button is what resets the level, and tests check piece state
        // right after this returns.
        Die();
        Assert.True(GameScene.Tap("UILose/Tap"));
    }

    /// <summary>
    /// Tilts the stage toward the end and waits for the fruit to reach the goal
    /// </summary>
    static void RollToGoal()
    {
        GameScene.Drag(0, 100);
        // Stops as soon as the player leaves Move, at most 300 frames. Reaching the goal must
        // leave it in Sleep, so ending in Fall or still in Move fails here.
        for (int i = 0; i < 300 && Game.player.state == PlayerState.Move; i++)
            PlayerLoop.Step();
        Assert.Equal(PlayerState.Sleep, Game.player.state);
    }

    static float Angle(Quaternion a, Quaternion b)
    {
        // Compares only where each rotation points the forward axis. For a turn about up this is
        // the turn angle, so a quarter turn gives 90.
        return Vector3.Angle(a * Vector3.forward, b * Vector3.forward);
    }

    [Fact]
    public void MoveStageSwingsStopsWhenTheFruitDiesAndIsBackOnRestart()
    {
        Start();
        GameObject lift = Piece("Lift", new Vector3(2, 0, -3), Vector3.one, false);
        lift.AddComponent<Rigidbody>();
        lift.AddComponent<MoveStage>(); // up 0.7 and back in 1.6 s
        Vector3 p0 = lift.transform.localPosition;
        // Half the 1.6 s cycle puts the lift at its top, a full cycle brings it back, and 2.4 s
        // reaches the top again, each compared to two decimal places.
        GameScene.Wait(0.8f);
        Assert.Equal(p0.y + 0.7f, lift.transform.localPosition.y, 2);
        GameScene.Wait(0.8f);
        Assert.Equal(p0.y, lift.transform.localPosition.y, 2);
        GameScene.Wait(0.8f);
        Assert.Equal(p0.y + 0.7f, lift.transform.localPosition.y, 2);
        // Dying at about 2.4 s leaves the lift high, more than 0.1 above its start, so the return
        // on restart can be seen.
        Die();
        Vector3 stopped = lift.transform.localPosition;
        GameScene.Wait(0.3f);
        Assert.Equal(stopped, lift.transform.localPosition);
        Assert.True(stopped.y - p0.y > 0.1f);
        Assert.True(GameScene.Tap("UILose/Tap"));
        Assert.True((lift.transform.localPosition - p0).magnitude < 0.01f);
    }

    [Fact]
    public void MoveStageTriggerMovesItsStagesOnceTheFruitComes()
    {
        Start();
        GameObject gate = Piece("Gate", new Vector3(2, 0, -3), Vector3.one, false);
        gate.AddComponent<Rigidbody>();
        MoveStage stage = gate.AddComponent<MoveStage>();
        // A one-shot move of 2 units over 1 s, and the gate must stay put for the whole first
        // second until a trigger starts it.
        stage.isLoop = false;
        stage.period = 1;
        stage.dst = 2;
        Vector3 p0 = gate.transform.localPosition;
        GameScene.Wait(1);
        Assert.Equal(p0, gate.transform.localPosition);
        // The trigger box sits on the fruit, so the fruit is inside it at once. Halfway through
        // the period the gate should be 1 up, and after the full period it rests at dst.
        Piece("Trigger", Fruit, Vector3.one).AddComponent<MoveStageTrigger>().stages = new[] { stage };
        GameScene.Wait(0.5f);
        Assert.Equal(p0.y + 1, gate.transform.localPosition.y, 1);
        GameScene.Wait(1);
        Assert.Equal(p0.y + 2, gate.transform.localPosition.y, 2);
        Restart();
        Assert.Equal(p0, gate.transform.localPosition);
    }

    [Fact]
    public void RotateStageTurnsAndIsBackOnRestart()
    {
        Start();
        GameObject table = Piece("Turntable", new Vector3(2, 0, -3), Vector3.one, false);
        Quaternion q0 = table.transform.localRotation;
        table.AddComponent<RotateStage>(); // 180 degrees a second
        GameScene.Wait(0.5f);
        // 180 degrees a second for 0.5 s gives 90, to whole degrees. The next check confirms the
        // turn is about the local up axis only.
        Assert.Equal(90, Angle(q0, table.transform.localRotation), 0);
        Assert.True(table.transform.localRotation * Vector3.up == Vector3.up);
        Die();
        Assert.True(Angle(q0, table.transform.localRotation) > 10);
        Assert.True(GameScene.Tap("UILose/Tap"));
        Assert.True(Angle(q0, table.transform.localRotation) < 4); // a frame's turn since
    }

    [Fact]
    public void ConveyorCarriesTheFruitAlongItsForward()
    {
        Start();
        Vector3 p0 = Fruit;
        GameObject belt = Piece("Conveyor", p0, new Vector3(1, 1, 4));
        // The box is 4 long on its local z, and a quarter turn about up lays that length and its
        // forward along x, so the fruit should move in x and keep its z.
        belt.transform.Rotate(Vector3.up, 90, Space.Self); // toward +x
        belt.AddComponent<Conveyor>();
        GameScene.Wait(1);
        Assert.InRange(Fruit.x - p0.x, 0.8f, 1.2f); // 2 N on the fruit for a second
        Assert.Equal(p0.z, Fruit.z, 2);
    }

    [Fact]
    public void FanBlowsTheFruitAndHumsWhileItIsInside()
    {
        Start();
        Vector3 p0 = Fruit;
        GameObject fan = Piece("Fan", p0, Vector3.one);
        fan.transform.Rotate(Vector3.up, 90, Space.Self);
        fan.AddComponent<Fan>();
        GameScene.Wait(0.2f);
        // The loop sound is found by its text in Shown. It must be there while the fruit is in the
        // box and gone once the fruit is blown past the box's 1-unit size.
        Assert.Contains("fan (loop)", Shown);
        GameScene.Wait(1);
        Assert.True(Fruit.x - p0.x > 1); // blown out of the fan's box
        Assert.DoesNotContain("fan (loop)", Shown);
    }

    [Fact]
    public void CupboardOpensAndHidesTheShadowWhileTheFruitIsInsideAndClosesOnRestart()
    {
        Start();
        GameObject cupboard = Piece("Cupboard", Fruit, Vector3.one);
        Animator anim = cupboard.AddComponent<Animator>();
        // Both cupboard halves share one Animator, and the shadow part works on the player's
        // shadow component fetched below.
        cupboard.AddComponent<CupboardUp>().anim = anim;
        cupboard.AddComponent<CupboardDown>().anim = anim;
        cupboard.AddComponent<CupboardShadow>();
        CharacterShadowTest_ObviRia shadow = Game.player.GetComponent<CharacterShadowTest_ObviRia>();
        GameScene.Wait(0.1f);
        // A tenth of a second in, the fruit, inside the box from the start, should have opened the
        // upper half, flagged the lower to open, shown the trap sound and turned the shadow
        // projector off.
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Up_Open"));
        Assert.True(anim.GetBool("openDown"));
        Assert.Contains("cupboard_trap_on", Shown);
        Assert.False(shadow.projectorEnabled);
        // Losing sets both close flags and turns the projector back on. The restart then returns
        // the Animator to Default with all three flags cleared.
        Die();
        Assert.True(anim.GetBool("closeUp"));
        Assert.True(anim.GetBool("closeDown"));
        Assert.True(shadow.projectorEnabled);
        Assert.True(GameScene.Tap("UILose/Tap"));
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Default"));
        Assert.False(anim.GetBool("openDown") || anim.GetBool("closeDown") || anim.GetBool("closeUp"));
    }

    [Fact]
    public void EnemyPushedByItsTriggerKnocksTheFruitOffIsPaintedAndIsBackOnRestart()
    {
        Start();
        Vector3 p0 = Fruit;
        // The enemy starts 2 ahead of the fruit in z and slightly raised, solid, with a body the
        // trigger can push.
        GameObject enemy = Piece("Enemy", p0 + new Vector3(0, 0.1f, 2), new Vector3(0.6f, 0.6f, 0.6f), false);
        enemy.AddComponent<SphereCollider>().radius = 0.3f;
        Rigidbody body = enemy.AddComponent<Rigidbody>();
        InkCanvas canvas = enemy.AddComponent<InkCanvas>();
        enemy.AddComponent<Enemy>();
        GameObject trigger = Piece("Trigger", p0, Vector3.one);
        trigger.transform.Rotate(Vector3.up, 180, Space.Self); // pushes the enemy toward the fruit
        trigger.AddComponent<EnemyAddForce>().enemy = body;
        Vector3 e0 = enemy.transform.localPosition;
        // Three seconds covers the push, the hit and the fall to the lose screen, and the hit must
        // leave at least one mark in the current fruit's paint colour on the enemy's canvas.
        GameScene.Wait(3);
        Assert.True(UI.lose.activeSelf);
        Assert.NotEmpty(canvas.marks);
        Assert.Equal(Prefs.curFruit.paintColor, canvas.marks[0].color);
        Assert.True(GameScene.Tap("UILose/Tap"));
        // Restart must put the enemy back within 0.01 of its start and near rest, below 0.3 of
        // speed.
        Assert.True((enemy.transform.localPosition - e0).magnitude < 0.01f);
        Assert.True(body.velocity.magnitude < 0.3f);
    }

    [Fact]
    public void SpecialTrackIsPaintedAlongTheFruitsWay()
    {
        Start();
        // A solid slab 6 long under and ahead of the fruit, so the forward tilt rolls the fruit
        // along it.
        GameObject track = Piece("Track", Fruit + new Vector3(0, -0.45f, 2), new Vector3(1, 0.5f, 6), false);
        InkCanvas canvas = track.AddComponent<InkCanvas>();
        track.AddComponent<SpecialTrack>();
        Vector3 p0 = Fruit;
        GameScene.Drag(0, 100);
        GameScene.Wait(1.5f);
        // Straight-line distance from start to end. For example, a 3-unit roll allows between 15
        // and 31 marks.
        float way = (Fruit - p0).magnitude;
        Assert.InRange(canvas.marks.Count, way / 0.2f, way / 0.1f + 1); // a mark every 0.1 of the way at most
        foreach (PaintMark mark in canvas.marks)
            Assert.Equal(Prefs.curFruit.paintColor, mark.color);
    }

    [Fact]
    public void TrapHintShowsOnceTheFruitHasFailedAndHidesPastTheTrap()
    {
        Start();
        // On a first try the start trigger shows no hint.
        Piece("TrapStart", Fruit, Vector3.one).AddComponent<TrapTrigger>();
        GameScene.Wait(0.1f);
        Assert.DoesNotContain("High speed", Shown);
        // After one failure the hint is expected within two seconds of the retry, and the end
        // trigger, with isStart false, hides it again.
        Restart();
        GameScene.Wait(2);
        Assert.Contains("Hint: \"High speed makes fruit cross over the trap!\"", Shown);
        Piece("TrapEnd", Fruit, Vector3.one).AddComponent<TrapTrigger>().isStart = false;
        GameScene.Wait(0.1f);
        Assert.DoesNotContain("High speed", Shown);
    }

    [Fact]
    public void JuicerSquashesTheFruitInItsColour()
    {
        Start();
        RollToGoal();
        // The level's first end holds the juicer. After the goal its Animator is in Down, a clone
        // of the splash effect sits under End, the Effect child is off and the squash sound is
        // shown.
        Transform end = Game.curLevel.GetComponent<LevelCtrl>().ends[0].transform;
        Assert.True(end.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Down"));
        Assert.NotNull(end.FindChild("End").FindChild("effect_baoZha_huang(Clone)")); // the orange's
        Assert.False(end.FindChild("End").FindChild("Effect").gameObject.activeSelf);
        Assert.Contains("squash", Shown);
    }

    [Fact]
    public void IntervalLaunchesTheFruitToTheNextStepAndIsIdleAgainOnRestart()
    {
        PlayerPrefs.SetInt("CurrentLevel", 1); // two steps
        Start();
        RollToGoal();
        Assert.Contains("cannon_suck", Shown);
        Transform interval = Game.curLevel.GetComponent<LevelCtrl>().intervals[0].transform;
        Animator anim = interval.GetComponent<Animator>();
        GameObject particle = interval.FindChild("Interval").FindChild("Particle").gameObject;
        // After the suck sound, within a second the cannon plays and its particle runs with the
        // launch sound, and two more seconds bring the fruit to the second step. Restart returns
        // the Animator to Idle and turns the particle off.
        GameScene.Wait(1);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Play"));
        Assert.True(particle.activeSelf && particle.GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains("cannon_launch", Shown);
        GameScene.Wait(2);
        Assert.Contains("step 2/2", Shown);
        Restart();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.False(particle.activeSelf);
    }

    [Fact]
    public void LoopEffectReplaysItsParticlesEachPeriod()
    {
        Start();
        ParticleSystem ps = Piece("Steam", new Vector3(2, 0, -3)).AddComponent<ParticleSystem>();
        // A 1 s lifetime makes each replay visible for about a second: nothing before 6 s, playing
        // at 6.1 s, stopped by 7.1 s and playing again by 12.1 s.
        ps.startLifetime = 1;
        ps.gameObject.AddComponent<LoopEffect>(); // every 6 s
        GameScene.Wait(5.9f);
        Assert.False(ps.isPlaying);
        GameScene.Wait(0.2f);
        Assert.True(ps.isPlaying);
        GameScene.Wait(1);
        Assert.False(ps.isPlaying);
        GameScene.Wait(5);
        Assert.True(ps.isPlaying);
    }

    [Fact]
    public void StarsFlyToTheirTargetEachTimeTheyPlay()
    {
        Start();
        GameObject go = Piece("Stars", new Vector3(2, 0, -3));
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        EffectStars stars = go.AddComponent<EffectStars>(); // 2 s
        // The buffer is sized to the system's maximum so GetParticles can copy them all, but only
        // the first is checked.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.maxParticles];
        for (int play = 0; play < 2; play++)
        {
            // The target is 4 above the piece, so halfway through the 2 s flight particles should
            // be 2 up, to one decimal. Playing twice, 2.5 s apart, checks that a second play
            // starts afresh.
            stars.Play(go.transform.position + new Vector3(0, 4, 0));
            GameScene.Wait(1);
            Assert.True(ps.GetParticles(particles) > 0);
            Assert.Equal(go.transform.position.y + 2, particles[0].position.y, 1); // half the way
            GameScene.Wait(1.5f);
        }
    }

    [Fact]
    public void EffectsHideThemselvesOnALittlePhone()
    {
        // Screen size is changed for the test and restored in finally, so later tests see 720 x
        // 1280 again even if an assert fails.
        try
        {
            foreach (int width in new[] { 720, 480 })
            {
                Screen.width = width;
                // A 16:9 portrait height: 720 gives 1280, and 480 gives 853 by integer division.
                Screen.height = width * 16 / 9;
                Start();
                GameObject effect = Piece("Effect", new Vector3(2, 0, -3));
                effect.AddComponent<EffectCtrl>();
                // One frame lets the effect read the screen and hide itself.
                PlayerLoop.Step();
                Assert.Equal(width == 720, effect.activeSelf); // 480 x 853 is a little phone
            }
        }
        finally
        {
            Screen.width = 720;
            Screen.height = 1280;
        }
    }
}
