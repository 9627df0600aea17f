using UnityEngine;

/// <summary>
/// The camera follows the fruit from where it was placed for the level,
/// once the fruit rolls on the stage rather than drops onto it
/// </summary>
public class CameraFollow : MonoBehaviour {
    public float smooth = 5f;

    Transform mTarget;
    Vector3 mOrigin;
    Vector3 mOffset;
    bool mIsFollowing;

    public bool Move() {
        PlayerCtrl player = SceneSingleton<GameManager>.Instance.player;
        Vector3 v = player.speed;
        if (mIsFollowing || v.y * v.y > v.x * v.x + v.z * v.z) {
            return false;
        }
        mTarget = player.transform;
        mOffset = transform.position - mTarget.position;
        mIsFollowing = true;
        return true;
    }

    public void Stop() {
        mIsFollowing = false;
        mOrigin = transform.position;
    }

    public void ResetPos() {
        mIsFollowing = false;
        transform.position = mOrigin;
    }

    public void Flip(bool flag) {
        GetComponent<FlipCamera>().Enable(flag);
    }

    void LateUpdate() {
        if (mIsFollowing) {
            transform.position = Vector3.Lerp(transform.position, mTarget.position + mOffset, smooth * Time.deltaTime);
        }
    }
}
