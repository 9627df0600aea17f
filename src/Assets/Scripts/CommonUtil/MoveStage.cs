using UnityEngine;

public class MoveStage : BaseMonoBehaviour
{
    /// <summary>
    /// Move period
    /// </summary>
    public float period = 1.6f;
    /// <summary>
    /// Move distance
    /// </summary>
    public float dst = 0.7f;
    /// <summary>
    /// Move delay time
    /// </summary>
    public float delay = 0;
    /// <summary>
    /// Stay time
    /// </summary>
    public float stay = 0;
    /// <summary>
    /// Whether is to be a loop
    /// </summary>
    public bool isLoop = true;
    /// <summary>
    /// Whether to stay at both ends of the loop
    /// </summary>
    public bool useStay = false;
    /// <summary>
    /// Whether is to move the stairs with the stage
    /// </summary>
    public bool useStairs = false;
    /// <summary>
    /// Stairs bounded
    /// </summary>
    public Transform stairs;
    public Vector3 dir = Vector3.up;

    /// <summary>
    /// Start position
    /// </summary>
    private Vector3 mStartPos;
    /// <summary>
    /// Destination position
    /// </summary>
    private Vector3 mDesPos;
    /// <summary>
    /// Is moving
    /// </summary>
    private bool mIsMoving;
    /// <summary>
    /// Is triggered
    /// </summary>
    private bool mTrigger;
    /// <summary>
    /// Is triggered
    /// </summary>
    private bool mHasTrigger;
    /// <summary>
    /// Temporary variables
    /// </summary>
    private float mTemp;
    /// <summary>
    /// Time factor
    /// </summary>
    private float mFactor;
    /// <summary>
    /// Timer
    /// </summary>
    private float mTime;
    /// <summary>
    /// Parent transform
    /// </summary>
    private Transform mParent;
    /// <summary>
    /// Cached rigidbody
    /// </summary>
    private Rigidbody mBody;
    /// <summary>
    /// Is to stop
    /// </summary>
    private bool mStop;
    /// <summary>
    /// Stairs scale
    /// </summary>
    private float mStartScale;

    void Start()
    {
        // The stage is moved through its rigidbody with MovePosition. Start therefore needs a
        // Rigidbody on this object and a parent transform.
        mBody = mTrans.rigidbody;
        mParent = mTrans.parent;
        mStartPos = mTrans.localPosition;
        mTime = 0;

        // In loop mode mFactor is an angular rate, so the cosine runs one full cycle per period;
        // with period 1.6 it is about 3.93 rad/s. In one-shot mode it is 1/period, so mTime *
        // mFactor runs from 0 to 1.
        if (isLoop)
            mFactor = 2 * Mathf.PI / period;
        else
            mFactor = 1f / period;

        // The stairs' y scale grows by the stage's local y offset divided by 2.52. A full 0.7 rise
        // adds about 0.28.
        if (useStairs)
            mStartScale = stairs.localScale.y;

        // Both listeners are removed in OnDestroy, so the handlers do not outlive the stage.
        MsgCenter.AddListener("RestartLevel", Revert);
        MsgCenter.AddListener("PlayerDead", Stop);
    }

    void OnDestroy()
    {
        MsgCenter.RemoveListener("RestartLevel", Revert);
        MsgCenter.RemoveListener("PlayerDead", Stop);
    }

    void FixedUpdate()
    {
        if (mStop)
            return;

        if (isLoop)
        {
            mTime += Time.fixedDeltaTime;

            // Until the delay has passed, the stage holds its start position.
            if (!mIsMoving)
            {
                if (mTime < delay)
                    return;
                else
                {
                    // Only the delay is subtracted, so any time beyond it carries into the first
                    // cycle instead of being lost.
                    mTime -= delay;
                    mIsMoving = true;
                }
            }

            if (useStay)
            {
                // With stays, one cycle lasts period + 2 * stay. Half a stay is held at the bottom
                // on each side and a full stay at the top.
                if (mTime > period + stay * 2)
                    mTime -= period + stay * 2;

                // mTemp freezes at 0 or period / 2 while staying. Example: period 1.6 and stay 0.4
                // give a 2.4 cycle: hold at the bottom for 0-0.2, rise for 0.2-1.0, hold at the
                // top for 1.0-1.4, fall for 1.4-2.2, hold at the bottom for 2.2-2.4.
                if (mTime < stay * 0.5f)
                    mTemp = 0;
                else if (mTime < period * 0.5f + stay * 0.5f)
                    mTemp = mTime - stay * 0.5f;
                else if (mTime < period * 0.5f + stay * 1.5f)
                    mTemp = period * 0.5f;
                else if (mTime < period + stay * 1.5f)
                    mTemp = mTime - stay * 1.5f;
                else
                    mTemp = 0;
            }
            else
            {
                if (mTime > period)
                    mTime -= period;

                // mTemp is the phase fed to 0.5 * (1 - cos). That value goes 0 → 1 → 0, so the
                // stage travels out by dst along dir and back. The full dst is reached at mTemp =
                // period / 2, where cos(pi) = -1.
                mTemp = mTime;
            }

            // keep move info
            mDesPos = mStartPos + 0.5f * (1 - Mathf.Cos(mFactor * mTemp)) * dst * dir;

            // move stairs
            if (useStairs)
                stairs.SetScale(new Vector3(1, (mDesPos - mStartPos).y / 2.52f + mStartScale, 1));

            // turn to global position
            mBody.MovePosition(mParent.TransformPoint(mDesPos));
        }
        else
        {
            if (mTrigger)
            {
                mTime += Time.fixedDeltaTime;

                // Clamping to period makes the last step land exactly on start + dst * dir,
                // because mTime * mFactor is then 1. Clearing mTrigger stops any further movement.
                if (mTime > period)
                {
                    mTime = period;
                    mTrigger = false;
                }

                // keep move info
                mDesPos = mStartPos + mTime * mFactor * dst * dir;

                // turn to global position
                mBody.MovePosition(mParent.TransformPoint(mDesPos));
            }
        }
    }

    /// <summary>
    /// Revert the stage
    /// </summary>
    private void Revert(object obj = null)
    {
        // Revert clears every flag, so a looping stage waits out its delay again and a one-shot
        // stage can be triggered once more.
        mTime = 0;
        mIsMoving = false;
        mTrigger = false;
        mHasTrigger = false;
        mStop = false;

        mTrans.SetLocalPos(mStartPos);
        if (useStairs)
            stairs.SetScale(new Vector3(1, mStartScale, 1));
    }

    /// <summary>
    /// Stop the stage
    /// </summary>
    private void Stop(object obj = null)
    {
        // The stage stays frozen until the next RestartLevel clears mStop.
        mStop = true;
    }

    /// <summary>
    /// Move the stage
    /// </summary>
    public void Trigger()
    {
        // mHasTrigger makes Trigger fire only once per level. Later calls are ignored until Revert
        // clears the flag.
        if (!mHasTrigger)
        {
            mTime = 0;
            mTrigger = true;
            mHasTrigger = true;
        }
    }
}
