/*
 * Turns the player's shadow off while the player is inside this trigger, and back on when the
 * player leaves.
 */
using UnityEngine;

public class CupboardShadow : MonoBehaviour {
	void OnTriggerEnter(Collider other){
		if (other.tag.Equals ("Player")) {
			SceneSingleton<GameManager>.Instance.player.EnableShadow(false);
		}
	}
	void OnTriggerExit(Collider other){
		if (other.tag.Equals ("Player")) {
			SceneSingleton<GameManager>.Instance.player.EnableShadow(true);
		}
	}
}
