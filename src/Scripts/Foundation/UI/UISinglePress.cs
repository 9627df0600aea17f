/*
 * Event listener that forwards only the first press and the release from that same touch, and
 * ignores other touches while held. Drags are forwarded only from the touch that pressed.
 */
using UnityEngine;

public class UISinglePress : UIEventListener
{
    bool mIsPressed;
    int mTouchID = 4444;

    private void OnPress(bool isPressed)
    {
        if (isPressed && !mIsPressed)
        {
            mIsPressed = true;
            mTouchID = UICamera.currentTouchID;
            if (onPress != null)
                onPress(gameObject, isPressed);
        }
        else if (!isPressed && mIsPressed && UICamera.currentTouchID == mTouchID)
        {
            mIsPressed = false;
            mTouchID = 4444;
            if (onPress != null)
                onPress(gameObject, isPressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (UICamera.currentTouchID == mTouchID && onDrag != null)
            onDrag(gameObject, delta);
    }
}
