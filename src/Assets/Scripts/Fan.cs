/*
 * Each physics step, pushes every rigidbody inside the trigger along local up or local forward,
 * scaled by force. The looping fan sound plays only while the player is inside.
 */
using UnityEngine;

public class Fan : BaseMonoBehaviour {
	public bool isUp;
	public float force = 3f;
	
	void OnTriggerEnter(Collider other){
		if (other.IsTagOf ("Player")) {
			GlobalSingleton<AudioManager>.Instance.PlaySound("fan",true);
		}
	}

	void OnTriggerStay(Collider other){
		other.rigidbody.AddForce ((isUp ? mTrans.up : mTrans.forward) * force);
	}

	void OnTriggerExit(Collider other){
		if (other.IsTagOf ("Player")) {
			GlobalSingleton<AudioManager>.Instance.StopSound("fan");
		}
	}
}
