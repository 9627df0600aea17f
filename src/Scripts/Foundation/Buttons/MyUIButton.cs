/*
 * Gives a button a pressed look. Pressing tweens the target down to scale and tints the background
 * toward color, and releasing tweens both back to 1 and white. Each kind of tween keeps one live
 * Tweener, which is killed before a new one starts and again on disable.
 */
using DG.Tweening;
using UnityEngine;

public class MyUIButton : MonoBehaviour
{
    public Color color = Color.gray; 
    public float scale = 0.9f;
    public float colorDuration = 0.2f;
    public float scaleDuration = 0.1f;
    public Transform widget;
    public bool useColor = true;
    public bool useScale = true;
    public bool useSound = true;
    public bool ignoreTimeScale;
    public UIBasicSprite bg;

    Tweener mTweenColor;
    Tweener mTweenScale;

    void Start()
    {
        // The background is searched for only when tinting is on. The order is this object's own
        // sprite, then a child named Bg, then any sprite among the children.
        if (useColor && bg == null)
        {
            bg = GetComponent<UIBasicSprite>();

            if (bg == null)
            {
                Transform t = transform.FindChild("Bg");
                if (t != null)
                {
                    bg = t.GetComponent<UIBasicSprite>();
                }
                if (bg == null)
                    bg = GetComponentInChildren<UIBasicSprite>();
            }
        }
    }

    /// <summary>
    /// Restores the released look, since OnDisable can kill a tween halfway and leave the sprite
    /// tinted or the widget shrunk.
    /// </summary>
    void OnEnable()
    {
        if (bg != null)
            bg.color = Color.white;

        if (widget != null)
            widget.SetScale(1);
    }

    void OnDisable()
    {
        if (mTweenColor != null)
            mTweenColor.Kill();

        if (mTweenScale != null)
            mTweenScale.Kill();
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            DOTweenScale(scale);
            DOTweenColor(color);
        }
        else
        {
            DOTweenScale(1);
            DOTweenColor(Color.white);
        }
    }

    void DOTweenColor(Color color)
    {
        if (useColor && bg != null)
        {
            if (mTweenColor != null)
                mTweenColor.Kill();

            mTweenColor = bg.DOColor(color, colorDuration);
            // SetUpdate(true) makes the tween run on unscaled time, so it still animates while
            // Time.timeScale is 0.
            if (ignoreTimeScale)
                mTweenColor.SetUpdate(true);
        }
    }

    void DOTweenScale(float scale)
    {
        if (useScale)
        {
            if (mTweenScale != null)
                mTweenScale.Kill();

            if (widget == null)
                mTweenScale = transform.DOScale(scale, scaleDuration);
            else
                mTweenScale = widget.DOScale(scale, scaleDuration);

            if (ignoreTimeScale)
                mTweenScale.SetUpdate(true);
        }
    }
}
