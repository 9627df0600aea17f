using UnityEngine;

public class EnemyShadowSet : MonoBehaviour {
	void Start () {
		var temp = GetComponent<CharacterShadowTest_ObviRia> ();
		if (temp != null) {
			temp.SetLightTrans (SceneSingleton<GameManager>.Instance.GetBallLightTrans());
		}
	}
}
