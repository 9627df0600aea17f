/*
 * Caches transform and gameObject in Awake and serves them through mTrans and mGO. The getters
 * fill the cache themselves when read before Awake, or when the cached reference compares equal to
 * null.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour with its transform and game object cached
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
    private Transform mCachedTrans;
    private GameObject mCachedGO;

    protected Transform mTrans
    {
        get
        {
            if (mCachedTrans == null)
                mCachedTrans = transform;
            return mCachedTrans;
        }
    }

    protected GameObject mGO
    {
        get
        {
            if (mCachedGO == null)
                mCachedGO = gameObject;
            return mCachedGO;
        }
    }

    protected virtual void Awake()
    {
        mCachedTrans = transform;
        mCachedGO = gameObject;
    }
}
