/*
 * Paints ink onto this object's InkCanvas where the player touches it, using the player's brush.
 * It paints at most once per frame, and only after the player has moved a little since the last
 * paint.
 */
using UnityEngine;
using Es.InkPainter;

public class SpecialTrack : MonoBehaviour {
    PlayerCtrl mPlayer;
    InkCanvas mCanvas;
    Transform mColTrans;
    ContactPoint[] mContacts;
    Brush mBrush;

    Vector3 mLastPaintPos = Vector3.zero;

    int mI, mL;
    bool mFlag = true;

    void Start () {
        mPlayer = SceneSingleton<GameManager>.Instance.player;
        mCanvas = GetComponent<InkCanvas>();
        mBrush = mPlayer.brush;
    }

    /// <summary>
    /// Re-arms painting each frame. Physics callbacks can run several times between frames, so this
    /// caps painting at one burst per frame.
    /// </summary>
    void Update () {
        mFlag = true;
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.transform.IsTagOf("Player")) {
            mColTrans = collision.transform;
        }
    }

    void OnCollisionStay(Collision collision) {
        if (mFlag && mPlayer.canPaint && collision.transform == mColTrans) {
            // A threshold of 0.01 on the squared distance means the player must have moved more
            // than 0.1 units.
            if ((mColTrans.position - mLastPaintPos).sqrMagnitude > 0.01f) {
                mLastPaintPos = mColTrans.position;
                mFlag = false;
                mContacts = collision.contacts;
                // A random rotation keeps repeated stamps from looking identical.
                mBrush.RotateAngle = Random.Range(0,360);
                mCanvas.Paint(mBrush, mContacts[0].point);
                mI = 1;
                mL = mContacts.Length;
                while (mI < mL) {
                    // Other contacts are stamped only if they lie more than 0.3 units (0.09
                    // squared) from the first contact, so close contacts do not stamp on top of
                    // each other.
                    if ((mContacts[mI].point - mContacts[0].point).sqrMagnitude > 0.09f) {
                        mCanvas.Paint(mBrush, mContacts[mI].point);
                    }
                    mI++;
                }
            }
        }
    }
}
