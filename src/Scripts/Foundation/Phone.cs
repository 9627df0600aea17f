/*
 * Init stores the ratios between the 720 x 1280 UI size and the screen, plus a 320-dpi ratio, so
 * that pixel vectors can be turned into UI units. Init must run before any scaling.
 */
using UnityEngine;

/// <summary>
/// Screen pixels into UI units of the 720 x 1280 UI root
/// </summary>
public static class Phone
{
    private const float UI_WIDTH = 720f;
    private const float UI_HEIGHT = 1280f;
    private const float DPI = 320f;

    public static float XScale { get; private set; }
    public static float YScale { get; private set; }
    public static bool IsLittlePhone { get; private set; }

    private static float mDpiScale;

    public static void Init()
    {
        XScale = UI_WIDTH / Screen.width;
        YScale = UI_HEIGHT / Screen.height;
        // A 480-dpi screen gives about 0.67; an unknown dpi of 0 gives 1.
        mDpiScale = Screen.dpi > 0 ? DPI / Screen.dpi : 1;
        IsLittlePhone = Mathf.Max(Screen.width, Screen.height) < 960;
    }

    public static Vector2 ScaleVector2(Vector2 v)
    {
        return new Vector2(v.x * XScale, v.y * YScale);
    }

    public static Vector2 ScaleVector2ByDpi(Vector2 v)
    {
        return v * mDpiScale;
    }
}
