/*
 * Drives an on-screen thumbstick. The touch that presses is tracked by its ID, and the thumb
 * follows that touch within radius of the joystick's screen centre. onDrag receives the offset
 * divided by radius, and isDrag reports both press and release.
 */
using System;
using UnityEngine;
public class UIJoystick : MonoBehaviour
{
    public Transform thumb;
    public float radius = 64;
    public Action<bool> isDrag;
    public Action<Vector2> onDrag;
    Vector2 mCenterPos = Vector2.zero;
    Vector2 mTouchPos = Vector2.zero;
    int mTouchID = 4444;

    void Awake()
    {
        mCenterPos = FindObjectOfType<UICamera>().camera.WorldToScreenPoint(transform.position);
    }

    

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            mTouchID = UICamera.currentTouchID;
            MoveThumb();
        }
        else
        {

            mTouchID = 4444;
            thumb.localPosition = Vector2.zero;
        }
        if(isDrag != null)
        {
            isDrag(isPressed);
        }

    }
        
    void OnDrag(Vector2 delta)
    {
        if (UICamera.currentTouchID == mTouchID)
        {
            MoveThumb();
        }
    }

    void MoveThumb()
    {
        // With radius 64, a scaled offset of (80, 60) has length 100 and is clamped to (51.2,
        // 38.4), so onDrag gets (0.8, 0.6).
        mTouchPos = (UICamera.currentTouch.pos - mCenterPos) * Phone.XScale;
        if (mTouchPos.sqrMagnitude > radius * radius)
            mTouchPos = mTouchPos.normalized * radius;
        thumb.localPosition = mTouchPos;

        if (onDrag != null)
        {
            onDrag(mTouchPos / radius);
        }
    }

}
