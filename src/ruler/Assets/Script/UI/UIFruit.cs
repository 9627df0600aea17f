/*
 * Sets up one fruit cell with its icon. Unlocked fruits are shown in white; locked ones are tinted
 * dark grey with the loc object shown.
 */
using UnityEngine;

public class UIFruit : MonoBehaviour {
    public UIEventListener uiEvent;
    public UISprite icon;
    public UISprite bg;
    public GameObject loc;
    public GameObject choose;

    public void Init(int i) {
        bool flag = SceneSingleton<PrefsManager>.Instance.fruitUnlock[i];
        icon.ChangeSprite(Data.FruitList[i].uiName);
        loc.Active(!flag);
        bg.SetColor(flag ? Color.white : new Color(0.3f, 0.3f ,0.3f));
        icon.SetColor(flag ? Color.white : new Color(0.3f,0.3f,0.3f));
        choose.Active(false);
    }

    /// <summary>
    /// Shows or hides the selection marker.
    /// </summary>
    public void Choose(bool flag = true) {
        choose.Active(flag);
    }
}
