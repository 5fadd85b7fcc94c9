/*
 * A top-panel currency display. Each time it is enabled, it sets its Image sprite from
 * MoneyShopManager.CurrencyIcon, indexed by the type's integer value, and writes that currency's
 * saved amount into the first child Text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 面板上方四项统一使用
/// </summary>
public class Money : MonoBehaviour
{
    public ConstPara.currencyType type;

    private void OnEnable()
    {
        // Refreshing in OnEnable rereads the amount every time the panel is shown, not only on the
        // first show.
        Inite();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Inite()
    {
        // The enum's numeric value indexes CurrencyIcon directly, so the array order must match
        // the enum order.
        transform.GetComponent<Image>().sprite = MoneyShopManager.instance().CurrencyIcon[(int)type];

        // A type not handled here keeps its old text, although the sprite above is still set.
        switch (type)
        {
            case ConstPara.currencyType.dao:
                transform.GetComponentInChildren<Text>().text = Game.Util.Singleton<DataManager>.Instance.save.daoCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.tong:
                transform.GetComponentInChildren<Text>().text = Game.Util.Singleton<DataManager>.Instance.save.tongCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.oldDian:
                transform.GetComponentInChildren<Text>().text = Game.Util.Singleton<DataManager>.Instance.save.oldDianCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.newDian:
                transform.GetComponentInChildren<Text>().text = Game.Util.Singleton<DataManager>.Instance.save.newDianCurrency.getValue().ToString();
                break;
            default:
                break;
        }
    }
}
