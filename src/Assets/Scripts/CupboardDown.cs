/*
 * Sets the lower-door animator flags when the player enters or leaves this trigger. On leaving,
 * the closing sound plays only if Down_Open is the current state on layer 0.
 */
using UnityEngine;

public class CupboardDown : MonoBehaviour {
	public Animator anim;
	void OnTriggerEnter(Collider other){
		if (other.tag.Equals ("Player")) {
			anim.SetBool("openDown",true);
		}
	}
	void OnTriggerExit(Collider other){
		if (other.tag.Equals ("Player")) {
			anim.SetBool("closeDown",true);
			if(anim.GetCurrentAnimatorStateInfo(0).IsName("Down_Open"))
				GlobalSingleton<AudioManager>.Instance.PlaySound("cupboard_door_off",false,1);
		}
	}
}
