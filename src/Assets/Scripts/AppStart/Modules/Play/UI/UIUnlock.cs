/*
 * Popup for the fruit stored in sevenDayUnlock, shown for playing several days in a row. Init
 * shows that fruit's icon and the current day count. OK just closes the popup; Use also switches
 * the character to that fruit and then closes it.
 */
using UnityEngine;

public class UIUnlock : MonoBehaviour
{
    public UISprite icon;
    public UILabel hint;
    
    public void Init()
    {
        icon.SetSprite(Data.FruitList[SceneSingleton<PrefsManager>.Instance.sevenDayUnlock].uiName);
        hint.SetText("Play " + SceneSingleton<PrefsManager>.Instance.day + " days in a row");
    }
    
    public void OnBtnOKClick()
    {
        Back();
    }
    
    public void OnBtnUseClick()
    {
        SceneSingleton<GameManager>.Instance.ChangeCharacter(SceneSingleton<PrefsManager>.Instance.sevenDayUnlock);
        Back();
    }
    
    public void Back()
    {
        gameObject.Active(false);
    }
}
