/*
 * Chainable NGUI setters that return the object they changed, plus DOTween helpers. The helpers
 * tween widget colour, or move a transform locally after first jumping to a start value.
 */
using UnityEngine;
using DG.Tweening;

public static class NGUIExtension
{
    public static UILabel SetText(this UILabel label, object text)
    {
        label.text = text.ToString();
        return label;
    }

    public static UIWidget SetColor(this UIWidget widget, Color color)
    {
        widget.color = color;
        return widget;
    }

    public static UISprite SetSprite(this UISprite sprite, string spriteName)
    {
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// Sets the sprite only when it is another one
    /// </summary>
    public static UISprite ChangeSprite(this UISprite sprite, string spriteName)
    {
        if (sprite.spriteName != spriteName)
            sprite.SetSprite(spriteName);
        return sprite;
    }

    public static Tweener DOColor(this UIWidget widget, Color endValue, float duration)
    {
        // A generic DOTween.To tween that reads and writes widget.color through closures on each
        // update.
        return DOTween.To(() => widget.color, c => widget.color = c, endValue, duration);
    }

    public static Tweener DOColor(this UIWidget widget, Color from, Color to, float duration)
    {
        // The start colour is applied at once, before the tween's first update.
        widget.color = from;
        return widget.DOColor(to, duration);
    }
}

/// <summary>
/// Moves that jump to from, then tween to to
/// </summary>
public static class TweenExtension
{
    /// <summary>
    /// Only x jumps; y and z keep their current values. This one's duration defaults to 0.25 s,
    /// while the other two need one.
    /// </summary>
    public static Tweener DOLocalMoveXNew(this Transform t, float from, float to, float duration = 0.25f)
    {
        Vector3 pos = t.localPosition;
        pos.x = from;
        t.localPosition = pos;
        return t.DOLocalMoveX(to, duration);
    }

    public static Tweener DOLocalMoveYNew(this Transform t, float from, float to, float duration)
    {
        t.SetLocalPosY(from);
        return t.DOLocalMoveY(to, duration);
    }

    public static Tweener DOLocalMoveNew(this Transform t, Vector3 from, Vector3 to, float duration)
    {
        t.localPosition = from;
        return t.DOLocalMove(to, duration);
    }
}
