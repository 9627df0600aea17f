/*
 * Stamps ink onto this object's InkCanvas where the player keeps touching it, using the player's
 * brush with a random rotation. Painting needs the player's canPaint, and the contact must be with
 * the transform recorded on entry. It happens at most once per frame, because Update re-arms
 * mFlag. RestartLevel and ResetEnemy both put the object back at its start position with its
 * motion zeroed.
 */
using UnityEngine;
using Es.InkPainter;

public class Enemy : BaseMonoBehaviour {
	private PlayerCtrl mPlayer;

	private InkCanvas mCanvas;
	private Vector3 mLastPaintPos = Vector3.zero;
	private Vector3 mContactPos = Vector3.zero;
	private Vector3 mStartPos;
	private Transform mCol;

	private bool mFlag = true;

	/// <summary>
	/// Fetches the player and canvas here, so painting depends on Start having run first.
	/// </summary>
	void Start () {
		mPlayer = SceneSingleton<GameManager>.Instance.player;

		mCanvas = GetComponent<InkCanvas> ();
		mStartPos = mTrans.localPosition;

		var shadow = GetComponent<CharacterShadowTest_ObviRia> ();
		if (shadow != null) {
			shadow.SetLightTrans (SceneSingleton<GameManager>.Instance.GetBallLightTrans());
		}

		MsgCenter.AddListener ("RestartLevel", Revert);
		MsgCenter.AddListener ("ResetEnemy", Revert);
	}

	void OnDestroy(){
		MsgCenter.RemoveListener ("RestartLevel", Revert);
		MsgCenter.RemoveListener ("ResetEnemy", Revert);
	}

	void Update(){
		mFlag = true;
	}

	void Revert(object obj = null){
		mTrans.rigidbody.velocity = Vector3.zero;
		mTrans.rigidbody.angularVelocity = Vector3.zero;
		mTrans.SetLocalPos (mStartPos);
	}

	void OnCollisionEnter(Collision collision){
		if (collision.transform.IsTagOf("Player")) {
			mCol = collision.transform;
		}
	}

	void OnCollisionStay(Collision collision){
		if (mFlag && mPlayer.canPaint && collision.transform == mCol) {
			mContactPos = mTrans.InverseTransformPoint (collision.contacts [0].point);
			// The threshold is a squared distance, so contacts within 0.1 local units of the last
			// stamp are skipped.
			if ((mContactPos - mLastPaintPos).sqrMagnitude>0.01f) {
				mFlag = false;
				mLastPaintPos = mContactPos;
				mPlayer.brush.RotateAngle = Random.Range (0, 360);
				mCanvas.Paint (mPlayer.brush, collision.contacts [0].point);
			}
		}
	}
}
