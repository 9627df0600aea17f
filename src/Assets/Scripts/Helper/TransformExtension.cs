/*
 * Chainable Transform helpers: each one writes a single property and returns the same transform,
 * which lets calls be strung together as SetParentAndReset does. FindInChildren searches the
 * hierarchy below a transform by name.
 */
using UnityEngine;

public static class TransformExtension
{
    public static Transform SetPos(this Transform t, Vector3 pos)
    {
        t.position = pos;
        return t;
    }

    public static Transform SetLocalPos(this Transform t, Vector3 pos)
    {
        t.localPosition = pos;
        return t;
    }

    public static Transform SetLocalPosY(this Transform t, float y)
    {
        // localPosition returns a copy of the struct, so the edited copy has to be written back;
        // setting pos.y alone would not move anything.
        Vector3 pos = t.localPosition;
        pos.y = y;
        return t.SetLocalPos(pos);
    }

    public static Transform MoveY(this Transform t, float dy)
    {
        // The move is along the world up axis, whatever the transform's rotation.
        return t.SetPos(t.position + dy * Vector3.up);
    }

    public static Transform SetEulerAngles(this Transform t, Vector3 angles)
    {
        t.eulerAngles = angles;
        return t;
    }

    public static Transform SetLocalEulerAngles(this Transform t, Vector3 angles)
    {
        t.localEulerAngles = angles;
        return t;
    }

    public static Transform SetScale(this Transform t, float scale)
    {
        // The same factor goes on every axis: 2 gives (2, 2, 2).
        return t.SetScale(scale * Vector3.one);
    }

    public static Transform SetScale(this Transform t, Vector3 scale)
    {
        t.localScale = scale;
        return t;
    }

    /// <summary>
    /// These resets work on local values, relative to the parent and not in world space.
    /// </summary>
    public static Transform ResetPos(this Transform t)
    {
        return t.SetLocalPos(Vector3.zero);
    }

    public static Transform ResetEulerAngles(this Transform t)
    {
        return t.SetLocalEulerAngles(Vector3.zero);
    }

    public static Transform ResetScale(this Transform t)
    {
        return t.SetScale(Vector3.one);
    }

    public static Transform SetParentAndReset(this Transform t, Transform parent)
    {
        // SetParent keeps the world position by default, so the local values are reset afterwards
        // to put the child at the parent's origin with no rotation and unit scale.
        t.SetParent(parent);
        t.ResetPos().ResetEulerAngles().ResetScale();
        return t;
    }

    /// <summary>
    /// The first descendant with the name, searched depth first
    /// </summary>
    public static Transform FindInChildren(this Transform t, string name)
    {
        // Each child is checked and then its whole subtree, before the next sibling. If A has
        // child B, which holds an X, and a later child also named X, the X under B is found. The
        // transform t itself is never compared, and null comes back when nothing matches.
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.name == name)
                return child;
            child = child.FindInChildren(name);
            if (child != null)
                return child;
        }
        return null;
    }
}
