/*
 * Awake stores the instance and then runs the InitOnAwake hook. Before any Awake, Instance falls
 * back to FindObjectOfType, and a later instance's Awake replaces the stored one.
 */
using UnityEngine;

/// <summary>
/// The one instance of T in the scene
/// </summary>
public class SceneSingleton<T> : BaseMonoBehaviour where T : SceneSingleton<T>
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = FindObjectOfType<T>();
            return mInstance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = (T)this;
        InitOnAwake();
    }

    protected virtual void InitOnAwake()
    {
    }
}
