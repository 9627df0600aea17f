// Plain stand-in for CharacterShadowTest_ObviRia, a projector shadow: it keeps the settings
// that the game makes and renders nothing.
using UnityEngine;

public class CharacterShadowTest_ObviRia : MonoBehaviour
{
    public Transform lightTrans { get; private set; }
    public bool projectorEnabled { get; private set; } = true;
    public bool shortDistance { get; private set; }

    public void SetLightTrans(Transform lightTrans)
    {
        this.lightTrans = lightTrans;
    }

    public void EnableProjector(bool flag)
    {
        projectorEnabled = flag;
    }

    public void ShortCastingDistance()
    {
        shortDistance = true;
    }

    public void RevertCastingDistance()
    {
        shortDistance = false;
    }
}
