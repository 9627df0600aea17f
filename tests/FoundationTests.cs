using System.Reflection;
using Examples;
using UnityEngine;
using Xunit;
using Example = Examples.Program;

/// <summary>
/// The Foundation UI (manager, panels, dialogs, joystick, FPS label) as the example's classes join it
/// </summary>
public class FoundationTests : GameTest
{
    readonly ExampleUI ui;

    public FoundationTests()
    {
        ui = ExampleUI.Build();
        PlayerLoop.Step();
    }

    ExamplePanel OpenPauseWithOptions()
    {
        ui.PauseGame();
        PlayerLoop.Step();
        ExamplePanel pause = ui.Find("Pause");
        Example.Tap(pause, "BtnOptions");
        return pause;
    }

    [Fact]
    public void PauseOpensThePausePanelAndStopsTime()
    {
        float time = Time.time;
        ui.PauseGame();
        PlayerLoop.Run(1);
        Assert.Equal("Pause", ui.Panels);
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void ADialogOpensInThePanel()
    {
        ExamplePanel pause = OpenPauseWithOptions();
        Assert.Equal("Options", pause.Dialogs);
        Assert.NotNull(pause.transform.FindChild("Options"));
    }

    [Fact]
    public void BackClosesTheTopDialogThenThePanel()
    {
        ExamplePanel pause = OpenPauseWithOptions();
        Example.Back();
        Assert.Equal("", pause.Dialogs);
        Assert.Equal("Pause", ui.Panels);
        Example.Back();
        Assert.Equal("", ui.Panels);
        Assert.True(pause == null);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HideKeepsThePanelForTheNextOpen()
    {
        ui.OpenUISetting();
        PlayerLoop.Step();
        ExamplePanel setting = ui.Find("Setting");
        Example.Back();
        Assert.Equal("", ui.Panels);
        Assert.False(setting.gameObject.activeSelf);
        ui.OpenUISetting();
        PlayerLoop.Step();
        Assert.Same(setting, ui.Find("Setting"));
        Assert.True(setting.gameObject.activeSelf);
        Example.Back();
        Assert.Equal("", ui.Panels);
        Assert.False(setting.gameObject.activeSelf);
    }

    [Fact]
    public void TwoPanelsOrDialogsOfOneNameCanBothHide()
    {
        ui.OpenUISetting();
        ui.OpenUISetting();
        PlayerLoop.Step();
        Example.Back();
        Example.Back();
        Assert.Empty(PlayerLoop.exceptions);
        Assert.Equal("", ui.Panels);
        ui.OpenUISetting();
        Assert.Equal("Setting", ui.Panels);
        ExamplePanel pause = OpenPauseWithOptions();
        MethodInfo open = typeof(BaseUIPanel).GetMethod("OpenDialog", BindingFlags.NonPublic | BindingFlags.Instance, new[] { typeof(string), typeof(bool) });
        BaseUIDialog second = (BaseUIDialog)open.Invoke(pause, new object[] { "Options", false });
        PlayerLoop.Step();
        pause.transform.FindChild("Options").GetComponent<BaseUIDialog>().Hide();
        second.Hide();
        Assert.Equal("", pause.Dialogs);
    }

    [Fact]
    public void TheJoystickFollowsAPressAndDrag()
    {
        UICamera.Drag(ui.joystick.gameObject, new Vector2(30, 40));
        Assert.Equal(new Vector2(30, 40) / 64, ui.pull);
        UICamera.Drag(ui.joystick.gameObject, new Vector2(300, 400));
        Assert.Equal(new Vector2(0.6f, 0.8f), ui.pull);
        Assert.Equal(Vector3.zero, ui.joystick.thumb.localPosition);
    }

    [Fact]
    public void TheFpsLabelCounts()
    {
        PlayerLoop.Run(1);
        Assert.Equal("FPS: 50", ui.fps.text);
    }
}
