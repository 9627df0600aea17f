/*
 * Finishing juicer. When a moving player enters, it hides effectA and spawns a splash effect under
 * this object, picked by the saved fruit index. It then plays the parent's Down animation and the
 * squash sound, and sends ChangeStep with the level set's step count.
 */
using UnityEngine;

public class Juicer : BaseMonoBehaviour {
	public GameObject effectA;
	private Animator mAnim;
	void Start () {
		mAnim = mTrans.parent.GetComponent<Animator>();
	}

	void OnTriggerEnter(Collider other){
		if (SceneSingleton<GameManager>.Instance.player.state != PlayerState.Move)
			return;
		if (other.IsTagOf("Player")) {
			effectA.Active(false);
			string effect = "effect_baoZha_bai";
			// Fruit indices not listed keep the default effect name.
			switch(SceneSingleton<PrefsManager>.Instance.fruit){
			case 3:
			case 4:
			case 5:
			case 11:
			case 13:
				effect = "effect_baoZha_hong";
				break;
			case 1:
			case 10:
			case 12:
				effect = "effect_baoZha_huang";
				break;
			case 0:
			case 6:
				effect = "effect_baoZha_lv";
				break;
			case 7:
				effect = "effect_baoZha_zi";
				break;
			case 8:
				effect = "effect_baoZha_lan";
				break;
			}
			// A new effect instance is created on every qualifying entry, rotated -90 degrees on
			// x.
			NGUITools.AddChild(mGO,Tools.LoadPrefab("Game/Effect/" + effect)).transform.SetLocalEulerAngles(new Vector3(-90,0,0));
			mAnim.Play("Down");
			GlobalSingleton<AudioManager>.Instance.PlaySound("squash");
			MsgCenter.SendMsg("ChangeStep",SceneSingleton<PrefsManager>.Instance.curLevelSet.levelCount);
		}
	}
}
