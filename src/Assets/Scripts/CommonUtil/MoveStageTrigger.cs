/*
 * When a collider tagged Player enters this trigger, calls Trigger on each assigned MoveStage; a
 * null array is skipped.
 */
using UnityEngine;

public class MoveStageTrigger : MonoBehaviour
{
    public MoveStage[] stages;

    void OnTriggerEnter(Collider other)
    {
        if (other.IsTagOf("Player"))
        {
            if (stages != null)
            {
                for (int i = 0; i < stages.Length; i++)
                {
                    stages[i].Trigger();
                }
            }
        }
    }
}
