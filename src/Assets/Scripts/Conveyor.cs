/*
 * Pushes rigidbodies inside the trigger along local forward until their local forward speed
 * reaches 8.
 */
using UnityEngine;

public class Conveyor : BaseMonoBehaviour {
	public float force = 2f;
	private float mMaxSpeed = 8f;
	void OnTriggerStay(Collider other){
		if (mTrans.InverseTransformDirection(other.rigidbody.velocity).z < mMaxSpeed) {
			other.rigidbody.AddForce (mTrans.forward * force);
		}
	}
}
