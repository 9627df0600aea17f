using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh game, built by the start's own scene code, from fresh prefs
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        string path = Path.Combine(Path.GetTempPath(), "program-tests-prefs-" + Environment.ProcessId + ".txt");
        File.Delete(path);
        PlayerPrefs.path = path;
    }

    protected void Start(float seconds = 2)
    {
        GameScene.Build();
        GameScene.Wait(seconds);
    }

    /// <summary>
    /// What the play printed, such as the stand-in Android activity's lines
    /// </summary>
    protected static string Printed(Action play)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public void Dispose()
    {
        Assert.Empty(PlayerLoop.exceptions);
        PlayerLoop.Reset();
    }

    protected static GameManager Game { get { return SceneSingleton<GameManager>.Instance; } }
    protected static PrefsManager Prefs { get { return SceneSingleton<PrefsManager>.Instance; } }
    protected static UIManager UI { get { return SceneSingleton<UIManager>.Instance; } }
    protected static string Shown { get { return GameScene.Show(); } }
}
