/*
 * A UI cell for one currency type. It fills its name and amount text from the DataManager
 * singleton's localized strings and save data, and copies its selection into one of two
 * MoneyShopManager slots: the exchange slot or the money-bag slot. ExchangeDown and MoneyBagDown
 * are the click entry points, and both refuse to put a type into one slot while the other slot
 * already holds it, showing hint 1732 instead. Each successful selection ends by asking the
 * manager to recompute the rate and by playing a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 兑换商店和货币寄存处两边的物品格子
/// </summary>
public class Currency : MonoBehaviour
{
    /// <summary>
    /// Selects which save field and language entry Inite reads; a value outside the four handled
    /// cases leaves Name and Value untouched.
    /// </summary>
    public ConstPara.currencyType type;
    public Text Name;
    public Text Value;
    public Image icon;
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
        // Each case reads the label from languageModles for the current language and the amount
        // from the matching save currency through getValue, shown as its ToString form.
        switch (type)
        {
            case ConstPara.currencyType.dao:
                Name.text = Game.Util.Singleton<DataManager>.Instance.languageModles["1728"].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                Value.text = Game.Util.Singleton<DataManager>.Instance.save.daoCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.tong:
                Name.text = Game.Util.Singleton<DataManager>.Instance.languageModles["1729"].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                Value.text = Game.Util.Singleton<DataManager>.Instance.save.tongCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.oldDian:
                Name.text = Game.Util.Singleton<DataManager>.Instance.languageModles["1730"].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                Value.text = Game.Util.Singleton<DataManager>.Instance.save.oldDianCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.newDian:
                Name.text = Game.Util.Singleton<DataManager>.Instance.languageModles["1731"].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                Value.text = Game.Util.Singleton<DataManager>.Instance.save.newDianCurrency.getValue().ToString();
                break;
            default:
                break;
        }
    }

    public void ExchangeDown()
    {
        // While the money-bag label is visible, the bag slot holds a type, so the exchange slot
        // may only take a different one; if the label is hidden, any type is accepted. Example:
        // with tong in the bag, clicking the tong cell shows the hint and leaves the exchange slot
        // as it was.
        if (MoneyShopManager.instance().MoneyBagText.activeSelf)
        {
            if (MoneyShopManager.instance().MoneyBagType != type)
            {
                ExchangeChange();
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1732"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
            }
        }
        else
        {
            ExchangeChange();
        }
    }

    public void ExchangeChange()
    {
        // Refreshes first so that the name and value copied below are the current saved ones, not
        // whatever this cell last displayed.
        Inite();
        MoneyShopManager.instance().ExchangeType = type;
        MoneyShopManager.instance().ExchangeCurrencyName.text = Name.text;
        MoneyShopManager.instance().ExchangeCurrencyIndex.text = Value.text;
        MoneyShopManager.instance().ExchangeCurrencyIcon.sprite = icon.sprite;
        // Resets the tint to opaque white so the copied sprite shows in its own colours.
        MoneyShopManager.instance().ExchangeCurrencyIcon.color = new Color(1,1,1,1);

        // Called only after ExchangeType and the slot texts are set, so the recalculation sees the
        // new selection.
        MoneyShopManager.instance().CurrencyExchangeRate();

        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,transform,"click_addtive",false,1);
    }

    public void MoneyBagDown()
    {
        // Mirrors the rule in ExchangeDown: a type already chosen for exchange cannot also be
        // chosen for the bag.
        if (MoneyShopManager.instance().ExchangeType != type)
        {
            MoneyShopManager.instance().MoneyBagType = type;
            MoneyShopManager.instance().MoneyBagIcon.sprite = icon.sprite;
            // Copies Value.text as it stands, because Inite is not called on this path.
            MoneyShopManager.instance().MoneyBagIndex = Value.text;
            // Showing MoneyBagText and hiding MoneyBag produces the state that ExchangeDown checks
            // through MoneyBagText.activeSelf.
            MoneyShopManager.instance().MoneyBagText.SetActive(true);
            MoneyShopManager.instance().MoneyBag.SetActive(false);

            MoneyShopManager.instance().CurrencyExchangeRate();

            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive",false,1);
        }
        else
        {
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1732"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
        }
    }


}
