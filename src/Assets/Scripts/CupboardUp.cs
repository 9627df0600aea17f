/*
 * Runs the upper cupboard trap. When the player enters, Up_Open restarts from time zero on every
 * layer, closeUp is cleared and a sound plays. Leaving sets closeUp. A RestartLevel message sends
 * the animator back to Default and clears all three door flags.
 */
using UnityEngine;
using System;

public class CupboardUp : MonoBehaviour {
	public Animator anim;
	void Start(){
		MsgCenter.AddListener("RestartLevel", Revert);
	}
	void OnDestroy(){
		MsgCenter.RemoveListener("RestartLevel", Revert);
	}
	void OnTriggerEnter(Collider other){
		if (other.tag.Equals ("Player")) {
			anim.Play("Up_Open",-1,0);
			anim.SetBool("closeUp",false);
			GlobalSingleton<AudioManager>.Instance.PlaySound("cupboard_trap_on",false,1);
		}
	}
	void OnTriggerExit(Collider other){
		if (other.tag.Equals ("Player")) {
			anim.SetBool("closeUp",true);
		}
	}
	void Revert(object obj = null){
		anim.Play("Default");
		anim.SetBool("closeUp",false);
		anim.SetBool("openDown",false);
		anim.SetBool("closeDown",false);
	}
}
