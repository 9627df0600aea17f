/*
 * Extension methods let any Component act on its GameObject; EnableCollider returns the same typed
 * component, so calls can chain.
 */
using System;
using UnityEngine;

public static class ComponentExtension
{
    public static T EnableCollider<T>(this T com, bool enabled) where T : Component
    {
        com.collider.enabled = enabled;
        return com;
    }

    public static GameObject AddChild(this Component com, GameObject prefab)
    {
        return NGUITools.AddChild(com.gameObject, prefab);
    }

    public static GameObject AddChild(this Component com, string resPath)
    {
        return com.gameObject.AddChild(resPath);
    }

    public static bool IsTagOf(this Component com, string tag)
    {
        // A null or empty tag returns false before comparing, so it never matches.
        return !string.IsNullOrEmpty(tag) && tag.Equals(com.tag);
    }
}
