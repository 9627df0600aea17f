using DG.Tweening;
using UnityEngine;

public class RotateStage : BaseMonoBehaviour
{
    /// <summary>
    /// Rotate speed, clockwise direction.
    /// </summary>
    public float speed = 180;

    /// <summary>
    /// Start angles.
    /// </summary>
    private Vector3 mStartAngles;

    void Start()
    {
        // The start angles are stored so RestartLevel can restore them. Rotation carries on after
        // the restore.
        mStartAngles = mTrans.localEulerAngles;
        MsgCenter.AddListener("RestartLevel", Revert);
    }

    void OnDestroy()
    {
        MsgCenter.RemoveListener("RestartLevel", Revert);
    }

    void FixedUpdate()
    {
        // Turns about local up every physics step at speed degrees per second; 180 gives half a
        // turn per second.
        mTrans.Rotate(Vector3.up, speed * Time.fixedDeltaTime, Space.Self);
    }

    /// <summary>
    /// Revert the stage
    /// </summary>
    private void Revert(object obj = null)
    {
        mTrans.SetLocalEulerAngles(mStartAngles);
    }
}
