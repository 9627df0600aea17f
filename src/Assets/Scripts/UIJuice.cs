/*
 * Fills one juice row with a fruit icon, a tinted bar and a millilitre label, taken from the saved
 * total for a fruit id, from a sorted record, or shown as an unknown placeholder. DONumber
 * animates the label and the bar for 0.4 seconds to add the player's remaining juice to the
 * current total.
 */
using UnityEngine;
using DG.Tweening;

public class UIJuice : MonoBehaviour {
    public UISprite icon;
    public UISprite fill;
    public UILabel juice;

    public void Init(int id)
    {
        icon.SetSprite(Data.FruitList[id].uiName);
        fill.SetColor(Data.FruitList[id].uiColor);
        int j = SceneSingleton<PrefsManager>.Instance.juices[id];
        juice.SetText(j + " ml");
        fill.fillAmount = j / PrefsManager.MAX_JUICE;
    }

    public void Init(PrefsManager.SortJuice sj) {
        icon.SetSprite(Data.FruitList[sj.id].uiName);
        fill.SetColor(Data.FruitList[sj.id].uiColor);
        juice.SetText(sj.juice + " ml");
        fill.fillAmount = sj.juice / PrefsManager.MAX_JUICE;
    }

    public void Init() {
        icon.SetSprite("ui_unknow");
        juice.SetText("0 ml");
        fill.fillAmount = 0;
    }

    /// <summary>
    /// The label counts from curJuice minus remainJuice up to curJuice; with 300 and 50 it starts
    /// at 250 and ends at 300. The bar target is read once, at call time.
    /// </summary>
    public void DONumber(float delay = 0) {
        int n = SceneSingleton<PrefsManager>.Instance.curJuice;
        int t = n - SceneSingleton<GameManager>.Instance.player.remainJuice;
        juice.SetText(t + " ml");
        DOTween.To(() => t, x => t = x, n, 0.4f).SetEase(Ease.Linear).SetDelay(delay).OnUpdate(() => juice.SetText(t+" ml"));
        DOTween.To(() => fill.fillAmount, x => fill.fillAmount = x, fill.fillAmount + SceneSingleton<GameManager>.Instance.player.remainJuice / PrefsManager.MAX_JUICE, 0.4f).SetEase(Ease.Linear).SetDelay(delay);
    }
}
