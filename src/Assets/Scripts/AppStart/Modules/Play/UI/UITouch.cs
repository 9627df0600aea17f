/*
 * Turns drags on this object's UISinglePress into stage rotation. Each delta is scaled by screen
 * DPI, then capped on each axis.
 */
using UnityEngine;

public class UITouch : MonoBehaviour
{
    GameManager mGame;

    void Start()
    {
        mGame = SceneSingleton<GameManager>.Instance;
        GetComponent<UISinglePress>().onDrag += RotateStage;
    }

    void RotateStage(GameObject go, Vector2 delta)
    {
        // 0.1 × 1.5 makes one factor of 0.15 on top of the DPI scaling.
        delta = Phone.ScaleVector2ByDpi(delta) * 0.1f * 1.5f;
        // Caps each axis at ±4, so a scaled x of 10 rotates by only 4.
        delta.x = delta.x.Clamp(-4f, 4f);
        delta.y = delta.y.Clamp(-4f, 4f);
        mGame.RotateStage(delta);
    }
}
