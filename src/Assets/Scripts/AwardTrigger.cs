/*
 * When a "Player" collider enters, grants the reward at this spot, logs it and deactivates itself.
 */
using UnityEngine;

public class AwardTrigger : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if (other.IsTagOf("Player")) {
			SceneSingleton<GameManager>.Instance.GetReward(transform.position);
			//记载收集品
			Flurry.LogEvent(FlurryKey.OTHERS, FlurryKey.COLLECTABLES, FlurryKey.GET);
			gameObject.Active(false);
		}
	}
}
