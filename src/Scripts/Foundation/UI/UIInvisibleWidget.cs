/*
 * Widget that shows nothing visible. It reports a zero-size texture and no material and ignores
 * assignments to both. It sets up its geometry once in Awake, with fillGeometry turned off.
 */
using UnityEngine;

public class UIInvisibleWidget : UIWidget
{
	private Texture2D mTexture;

    protected override void Awake()
    {
        base.Awake();
        mTexture = new Texture2D(0, 0);

        mChanged = false;
        fillGeometry = false;

        // All four vertices lie on the x axis at y = 0, so the quad covers no area. The uvs and
        // white colours give each vertex a full set of attributes.
        geometry.verts.Add(new Vector3(1f, 0f, 0f));
        geometry.verts.Add(new Vector3(2f, 0f, 0f));
        geometry.verts.Add(new Vector3(3f, 0f, 0f));
        geometry.verts.Add(new Vector3(4f, 0f, 0f));
        geometry.ApplyTransform(Matrix4x4.identity, false);

        geometry.uvs.Add(Vector2.zero);
        geometry.uvs.Add(Vector2.up);
        geometry.uvs.Add(Vector2.one);
        geometry.uvs.Add(Vector2.right);

        geometry.cols.Add(Color.white);
        geometry.cols.Add(Color.white);
        geometry.cols.Add(Color.white);
        geometry.cols.Add(Color.white);
    }

    public override Texture mainTexture
    {
        get
        {
            return mTexture;
        }
        set
        {

        }
    }

    public override Material material
    {
        get
        {
            return null;
        }
        set
        {}
    }
}
