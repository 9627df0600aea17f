/*
 * Points this object's shadow component at the stage's Ball transform when the object starts.
 */
using UnityEngine;

public class EnemyShadowSet : MonoBehaviour {
	void Start () {
		var shadow = GetComponent<CharacterShadowTest_ObviRia> ();
		if (shadow != null) {
			shadow.SetLightTrans (SceneSingleton<GameManager>.Instance.GetBallLightTrans());
		}
	}
}
