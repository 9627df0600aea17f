/*
 * Deactivates this object at start when Phone.IsLittlePhone is true.
 */
using UnityEngine;

public class EffectCtrl : MonoBehaviour
{
    void Start()
    {
        if (Phone.IsLittlePhone)
        {
            gameObject.Active(false);
        }
    }
}
