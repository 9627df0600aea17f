/*
 * Cannon between steps. When a moving player enters, it marks itself active and sends ChangeStep
 * with the next step number, ignoring re-entries within 0.6 s. A later PlayInterval message plays
 * the animation only on an active cannon; 0.45 s later its particles and launch sound start.
 * RestartLevel cancels any pending launch, hides the particles and returns the animator to Idle.
 */
using UnityEngine;

public class Interver : MonoBehaviour {
	public GameObject particle;
	public Transform animObj;

	private Animator mAnim;

	private bool mActive;

	private float mLastTriggerTime;

	void Start () {
		mAnim = transform.parent.GetComponent<Animator> ();
		MsgCenter.AddListener ("PlayInterval", Play);
		MsgCenter.AddListener ("RestartLevel", Revert);
	}

	void OnDestroy(){
		MsgCenter.RemoveListener ("PlayInterval", Play);
		MsgCenter.RemoveListener ("RestartLevel", Revert);
	}

	void OnTriggerEnter (Collider other) {
		if (SceneSingleton<GameManager>.Instance.player.state != PlayerState.Move)
			return;
		if (other.IsTagOf("Player")) {
			// The cooldown blocks repeat entries from sending ChangeStep more than once.
			if (Time.time - mLastTriggerTime < 0.6f){
				return;
			}
			mLastTriggerTime = Time.time;
			mActive = true;
			GlobalSingleton<AudioManager>.Instance.PlaySound ("cannon_suck",0.8f);
			MsgCenter.SendMsg("ChangeStep",SceneSingleton<GameManager>.Instance.curStep + 1);
		}
	}

	public void Play(object obj){
		if (mActive) {
			mAnim.Play ("Play");
			Invoke("PlayParticle",0.45f);
		}
	}

	void PlayParticle(){
		particle.Active (true);
		particle.particleSystem.Play (true);
		GlobalSingleton<AudioManager>.Instance.PlaySound ("cannon_launch",0.8f);
	}

	void Revert(object obj = null){
		CancelInvoke("PlayParticle");
		mActive = false;
		particle.Active (false);
		mAnim.Play ("Idle");
	}
}
