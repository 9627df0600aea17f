/*
 * Null-tolerant activation helpers and a prefab-child helper. Active skips null objects and calls
 * SetActive only when the state changes. The list forms apply it item by item, so null items are
 * skipped too.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectExtension
{
    public static void Active(this GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
            go.SetActive(active);
    }

    public static void Active(this Component com, bool active)
    {
        if (com != null)
            com.gameObject.Active(active);
    }

    public static void ActiveAll(this IList<GameObject> gos, bool active)
    {
        for (int i = 0; i < gos.Count; i++)
            gos[i].Active(active);
    }

    public static void ActiveAll<T>(this IList<T> coms, bool active) where T : Component
    {
        for (int i = 0; i < coms.Count; i++)
            coms[i].Active(active);
    }

    /// <summary>
    /// A child made from the resource, named as the resource so that it is found by that name
    /// </summary>
    public static GameObject AddChild(this GameObject parent, string resPath)
    {
        GameObject prefab = Tools.LoadPrefab(resPath);
        // The copy's name is overwritten with the prefab's, whatever name NGUITools.AddChild gave
        // it.
        GameObject go = NGUITools.AddChild(parent, prefab);
        go.name = prefab.name;
        return go;
    }
}
