/*
 * Drives an Animator through a fixed sequence. It plays Up_Open at start, sets closeUp once more
 * than 0.05 s of fixed time has passed, and after 0.1 s replays Up_Open and clears closeUp.
 */
using UnityEngine;

public class TestAnim : MonoBehaviour {

	Animator anim;
	float mTime;
	bool mA, mB;

	void Start()
	{
		anim = GetComponent<Animator>();
		TriggerA();
	}

	void FixedUpdate()
	{
		if (mB == false && mTime > 0.05f)
		{
			TriggerB();
			mB = true;
		}
		
		if (mA == false && mTime > 0.1f)
		{
			TriggerA();
			mA = true;
		}

		mTime += Time.fixedDeltaTime;
	}

	public void TriggerA()
	{
		anim.Play("Up_Open");
		anim.SetBool("closeUp", false);
	}
	
	public void TriggerB()
	{
		anim.SetBool("closeUp", true);
	}
}
