using UnityEngine;

/// <summary>
/// The one instance of T, created on first use and kept across scenes
/// </summary>
public class GlobalSingleton<T> : BaseMonoBehaviour where T : GlobalSingleton<T>
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            // A destroyed instance tests as null, so the next call finds or makes another one.
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<T>();
                if (mInstance == null)
                    mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }
}
