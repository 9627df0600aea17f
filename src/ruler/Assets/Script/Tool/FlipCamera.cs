/*
 * Mirrors the camera image left to right while enabled, by scaling the projection's x axis by -1
 * and reversing back-face culling during rendering.
 */
using UnityEngine;

public class FlipCamera : MonoBehaviour {

    Camera mCam;
    Matrix4x4 mMat;
	bool mIsEnabled;

	void Awake () {
		mCam = GetComponent<Camera>();
        mMat = Matrix4x4.Scale(new Vector3(-1, 1, 1));
	}
	
	/// <summary>
	/// The matrices are reset before multiplying so the flip does not build up frame after frame.
	/// </summary>
	void OnPreCull () {
		if (mIsEnabled) {
			mCam.ResetWorldToCameraMatrix();
            mCam.ResetProjectionMatrix();
            mCam.projectionMatrix *= mMat;
		}
	}

	void OnPreRender() {
		if (mIsEnabled) {
			GL.SetRevertBackfacing(true);
		}
	}

	void OnPostRender () {
		if (mIsEnabled) {
            GL.SetRevertBackfacing(false);
        }
	}

	public void Enable(bool flag) {
		if (!flag) {
			mCam.ResetWorldToCameraMatrix();
            mCam.ResetProjectionMatrix();
		}
		mIsEnabled = flag;
	}
}
