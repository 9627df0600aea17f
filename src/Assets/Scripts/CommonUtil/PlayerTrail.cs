using DG.Tweening;
using UnityEngine;

public class PlayerTrail : BaseMonoBehaviour
{
    /// <summary>
    /// Cached target
    /// </summary>
    private Transform mTarget;
    /// <summary>
    /// Is active
    /// </summary>
    private bool mIsActive;
    /// <summary>
    /// Cached trail renderer
    /// </summary>
    private TrailRenderer mTrailRenderer;

    protected override void Awake()
    {
        base.Awake();
        mTrailRenderer = GetComponent<TrailRenderer>();
    }

    void Start()
    {
        mTarget = SceneSingleton<GameManager>.Instance.player.transform;
    }

    void LateUpdate()
    {
        if (mIsActive)
        {
            // LateUpdate follows the player after it has moved this frame.
            mTrans.position = mTarget.position;
        }
    }

    /// <summary>
    /// Move
    /// </summary>
    public void Move()
    {
        // Snapping before enabling keeps the trail from drawing a streak from its old position.
        mTrans.position = mTarget.position;
        mIsActive = true;
        mTrailRenderer.enabled = true;
    }

    /// <summary>
    /// Stop
    /// </summary>
    public void Stop()
    {
        mIsActive = false;
        mTrailRenderer.enabled = false;
    }

    /// <summary>
    /// Change color
    /// </summary>
    /// <param name="color"></param>
    public void ChangeColor(Color color)
    {
        // Reading .material gives this renderer its own material instance, so the colour change
        // stays local to it.
        mTrailRenderer.material.color = color;
    }
}
