/*
 * When the player enters this trigger, a start trigger asks the game manager to show the trap
 * hint, and any other trigger hides it.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour {
    public bool isStart = true;

    void OnTriggerEnter(Collider other) {
        if (other.IsTagOf("Player")) {
            if (isStart) {
                SceneSingleton<GameManager>.Instance.TryShowTrapHint();
            } else {
                SceneSingleton<UIManager>.Instance.uiMain.HideTrapHint();
            }
        }
    }
}
