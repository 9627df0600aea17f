/*
 * Shows frames per second on this object's UILabel, refreshed about every 0.3 s of unscaled time.
 * The value is the number of frames counted divided by the seconds since the last refresh.
 */
using UnityEngine;

public class RealTimeFPS : MonoBehaviour
{
    UILabel mLabel;
    float mLastTime;
    float mTime;
    int mCount;

    void Start()
    {
        mLabel = GetComponent<UILabel>();
        mTime = Time.unscaledTime;
    }

    void Update()
    {
        mCount++;

        if (Time.unscaledTime > mTime)
        {
            mLabel.SetText("FPS: " + (mCount / (Time.unscaledTime - mLastTime)).RoundToInt());
            mCount = 0;
            mTime += 0.3f;
            mLastTime = Time.unscaledTime;
        }
    }
}
