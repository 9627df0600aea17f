// Plain stand-in for NGUI's widgets (UIRect, UIWidget, sprites, labels, progress bar, draw call,
// geometry). It holds the state that the game sets and reads; it renders nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    protected bool mChanged;

    public abstract float alpha { get; set; }

    protected virtual void Awake()
    {
    }
}

public class UIWidget : UIRect
{
    public UIDrawCall drawCall;
    public UIGeometry geometry = new UIGeometry();
    public bool fillGeometry = true;

    private Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; mChanged = true; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; color = c; }
    }

    public void SetDimensions(int w, int h)
    {
        mChanged = true;
    }

    public virtual Texture mainTexture { get; set; }

    public virtual Material material { get; set; }
}

public class UIBasicSprite : UIWidget
{
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); mChanged = true; }
    }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue { get; set; } = 3000;
}

public class UIGeometry
{
    public List<Vector3> verts = new List<Vector3>();
    public List<Vector2> uvs = new List<Vector2>();
    public List<Color> cols = new List<Color>();

    // Nothing is drawn, so there is no panel space to move the vertices into.
    public void ApplyTransform(Matrix4x4 widgetToPanel, bool generateNormals = true)
    {
    }
}

public class UIProgressBar : MonoBehaviour
{
    private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
