// Plain stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor) and EventDelegate.
// The tweens really advance each frame and set their widget's values; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    public void Execute()
    {
        if (callback != null) callback();
    }

    /// <summary>
    /// Adding the same callback twice keeps it twice here, so it runs twice; NGUI's Add skips a
    /// callback already in the list.
    /// </summary>
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (list != null && callback != null) list.Add(new EventDelegate(callback));
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay = 0f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mWait;
    private bool mStarted;

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = 0f;
        OnUpdate(0f, false);
    }

    public void PlayForward()
    {
        if (!enabled)
        {
            mStarted = false;
            enabled = true;
        }
    }

    // An enabled tween plays forward on its own, as in NGUI; at the end it disables itself,
    // then runs its onFinished callbacks.
    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
        }
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f) return;
            dt = -mWait;
        }
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + dt / duration) : 1f;
        bool finished = mFactor >= 1f - 1e-5f;
        if (finished) mFactor = 1f;
        OnUpdate(mFactor, finished);
        if (!finished) return;
        enabled = false;
        foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIRect mRect;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (mRect == null) mRect = GetComponent<UIRect>();
        if (mRect != null) mRect.alpha = from + (to - from) * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private UIWidget mWidget;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (mWidget == null) mWidget = GetComponent<UIWidget>();
        if (mWidget == null) return;
        mWidget.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}
