/*
 * Builds a currency exchange panel with two grids of currency buttons: one for the currency
 * received (ExchangeType) and one for the money bag that pays for it (MoneyBagType).
 * CurrencyExchangeRate works out how many units the bag balance can buy from a rate table. The
 * slider, AddDown, RetDown and ValueChanged keep sliderIndex, its label and the bag cost in step.
 * ExchangeDown applies the trade to the saved balances and recomputes the maximum from the new bag
 * balance. delInit clears all of this, and a static instance set in Awake lets other scripts reach
 * the panel.
 */
using DG.Tweening;
using Game.Util;
using LC.Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class MoneyShopManager : MonoBehaviour
{
    public GameObject Exchange;
    public GameObject MoneyBag;
    public GameObject CurrencyProfad;
    public Transform ExchangePlane;
    public GameObject MoneyBagCurrency;
    public Transform MoneyBagPlane;    
    /// <summary>
    /// Only its type is used, to list the currencyType names when building the grids; its value is
    /// not read here.
    /// </summary>
    ConstPara.currencyType CurrencyType;
    [HideInInspector]
    public ConstPara.currencyType ExchangeType;
    [HideInInspector]
    public ConstPara.currencyType MoneyBagType;
    public Button ExchangeRBut;
    public Button MoneyBagRBut;

    private static MoneyShopManager _instance;
    public static MoneyShopManager instance()
    {
        return _instance;
    }

    public Text ExchangeCurrencyName;
    public Text ExchangeCurrencyIndex;
    public Image ExchangeCurrencyIcon;

    [HideInInspector]
    public string MoneyBagIndex;
    public Image MoneyBagIcon;

    /// <summary>
    /// Cost in money-bag currency for the current sliderIndex, floored to a whole number for
    /// display.
    /// </summary>
    float NeedMoneyIndex;
    public Text NeedMoneyText;

    public GameObject MoneyBagText;

    /// <summary>
    /// Units of money-bag currency per one unit of exchange currency, taken from
    /// ConstPara.currencyExchangeRate; delInit sets it to 0.
    /// </summary>
    public float Rate;
    public Text RateText;
    public Sprite MoneyBagBK;

    public Button ClearBut;
    public Button ExchangeBut;
    /// <summary>
    /// Largest number of exchange units the bag balance can pay for, kept fractional; the slider
    /// maps 0..1 onto 0..ExchangeIndex.
    /// </summary>
    public float ExchangeIndex;
    public Text IndexText;
    public Button AddBut;
    public Button RetBut;
    public Slider slider;
    /// <summary>
    /// Whole units currently selected for exchange, which both the cost display and ExchangeDown
    /// use.
    /// </summary>
    int sliderIndex;

    public Sprite[] CurrencyIcon;
    /// <summary>
    /// True while the exchange panel is open: ExchangeOpen sets it and ExchangeOff clears it.
    /// </summary>
    [HideInInspector]
    public bool isRate;
    /// <summary>
    /// If a second instance wakes, it replaces the first in the static accessor.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        MoneyBagIcon.GetComponent<Button>().onClick.AddListener(MoneyBagOpen);
        MoneyBagRBut.onClick.AddListener(delegate () { MoneyBag.SetActive(false); });
        ExchangeRBut.onClick.AddListener(ExchangeOff);
        ClearBut.onClick.AddListener(ExchangeDelInit);
        ExchangeBut.onClick.AddListener(ExchangeDown);
        AddBut.onClick.AddListener(AddDown);
        RetBut.onClick.AddListener(RetDown);
        slider.onValueChanged.AddListener(ValueChanged);
        delInit();
    }

    void Update()
    {

    }

    public void MoneyBagOpen()
    {
        InsMoneyBag();
        MoneyBag.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }

    public void ExchangeOpen()
    {
        InsExchange();
        Exchange.SetActive(true);
        isRate = true;
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }
    /// <summary>
    /// Closing clears the selection, hides both panels and then calls ToolUIManager.PlayerChange.
    /// </summary>
    public void ExchangeOff()
    {
        delInit();
        Exchange.SetActive(false);
        MoneyBag.SetActive(false);
        isRate = false;
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        ToolUIManager.instance().PlayerChange();
    }
    public void ExchangeDelInit()
    {
        delInit();
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }

    public void delInit()
    {
        ExchangeCurrencyName.text = "";
        ExchangeCurrencyIndex.text = "";
        ExchangeCurrencyIcon.color = new Color(1, 1, 1, 0);
        Rate = 0;
        RateText.text = "";
        MoneyBagIndex = "";
        MoneyBagIcon.sprite = MoneyBagBK;
        MoneyBagText.SetActive(false);
        sliderIndex = 0;
        IndexText.text = sliderIndex.ToString();
        ExchangeIndex = 0;
        // ExchangeIndex is zeroed just before this, so any ValueChanged callback this assignment
        // fires computes sliderIndex as 0 and does not undo the reset.
        slider.value = 0;
        NeedMoneyIndex = 0;
        NeedMoneyText.text = NeedMoneyIndex.ToString();
    }

    public void InsExchange()
    {
        if (ExchangePlane.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every old child is removed; the new children sit alongside them until then.
            for (int c = 0; c < ExchangePlane.childCount; c++)
            {
                Destroy(ExchangePlane.GetChild(c).gameObject);
            }
        }

        // One button per currencyType name; casting i to the enum relies on the values running 0,
        // 1, 2 in order, and CurrencyIcon needs at least that many sprites.
        string[] names = System.Enum.GetNames(CurrencyType.GetType());

        for (int i = 0; i < names.Length; i++)
        {
           
            GameObject go = Instantiate(CurrencyProfad, ExchangePlane);
           
            go.GetComponent<Currency>().type =(ConstPara.currencyType) i;
            go.GetComponent<Currency>().icon.sprite = CurrencyIcon[i];
            // Exchange buttons hide their Value element, while the money-bag grid shows it.
            go.GetComponent<Currency>().Value.gameObject.SetActive(false);
            go.GetComponent<Currency>().Inite();
            go.GetComponent<Button>().onClick.AddListener(go.GetComponent<Currency>().ExchangeDown);
        }
    }
    public void InsMoneyBag()
    {
        if (MoneyBagPlane.childCount > 0)
        {
            for (int c = 0; c < MoneyBagPlane.childCount; c++)
            {
                Destroy(MoneyBagPlane.GetChild(c).gameObject);
            }
        }
        string[] names = System.Enum.GetNames(CurrencyType.GetType());

        for (int i = 0; i < names.Length; i++)
        {
            GameObject go = Instantiate(MoneyBagCurrency, MoneyBagPlane);
            go.GetComponent<Currency>().type = (ConstPara.currencyType)i;
            go.GetComponent<Currency>().icon.sprite = CurrencyIcon[i];
            go.GetComponent<Currency>().Inite();
            go.GetComponent<Currency>().Value.gameObject.SetActive(true);
            go.GetComponent<Button>().onClick.AddListener(go.GetComponent<Currency>().MoneyBagDown);
        }
    }

    /// <summary>
    /// Example: with MoneyBagIndex "100" and Rate 3, ExchangeIndex is 33.33, sliderIndex 33, the
    /// slider goes to 1 and the cost shown is floor(3 × 33) = 99.
    /// </summary>
    public void CurrencyExchangeRate()
    {
        if (MoneyBagIndex != "")
        {
            // The row is the currency received and the column the currency paid, matching how Rate
            // divides the bag balance below.
            Rate = ConstPara.currencyExchangeRate[(int)ExchangeType, (int)MoneyBagType];
            RateText.text = MoneyBagIndex;
            ExchangeIndex = float.Parse(MoneyBagIndex) / Rate;
            sliderIndex = Mathf.FloorToInt(ExchangeIndex);
            IndexText.text = sliderIndex.ToString();
            // Setting the slider to 1 fires ValueChanged when the value changes, which recomputes
            // sliderIndex as (int)ExchangeIndex, the same floor.
            slider.value = 1;
            NeedMoneyIndex = Mathf.FloorToInt(Rate * sliderIndex);
            NeedMoneyText.text = NeedMoneyIndex.ToString();
        }
    }

    /// <summary>
    /// Applies the trade: adds sliderIndex units to the ExchangeType balance and subtracts
    /// sliderIndex × Rate, not rounded, from the MoneyBagType balance, each through the save's
    /// getValue and setValue.
    /// </summary>
    public void ExchangeDown()
    {
        switch (ExchangeType)
        {
            case ConstPara.currencyType.dao:
                DataManager.Instance.save.daoCurrency.setValue(DataManager.Instance.save.daoCurrency.getValue()+ sliderIndex);               
                ExchangeCurrencyIndex.text = DataManager.Instance.save.daoCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.tong:
                DataManager.Instance.save.tongCurrency.setValue(DataManager.Instance.save.tongCurrency.getValue() + sliderIndex);
                ExchangeCurrencyIndex.text = DataManager.Instance.save.tongCurrency.getValue().ToString();
             
                break;
            case ConstPara.currencyType.oldDian:
                DataManager.Instance.save.oldDianCurrency.setValue(DataManager.Instance.save.oldDianCurrency.getValue() + sliderIndex);
                ExchangeCurrencyIndex.text = DataManager.Instance.save.oldDianCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.newDian:
                DataManager.Instance.save.newDianCurrency.setValue(DataManager.Instance.save.newDianCurrency.getValue() + sliderIndex);
                ExchangeCurrencyIndex.text = DataManager.Instance.save.newDianCurrency.getValue().ToString();
                break;
        }
        // The new bag balance becomes MoneyBagIndex, so the CurrencyExchangeRate call below
        // recomputes the maximum from what is left.
        switch (MoneyBagType)
        {
            case ConstPara.currencyType.dao:
                DataManager.Instance.save.daoCurrency.setValue(DataManager.Instance.save.daoCurrency.getValue() - sliderIndex * Rate);
                MoneyBagIndex = NeedMoneyText.text = DataManager.Instance.save.daoCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.tong:
                DataManager.Instance.save.tongCurrency.setValue(DataManager.Instance.save.tongCurrency.getValue() - sliderIndex * Rate);
                MoneyBagIndex = NeedMoneyText.text = DataManager.Instance.save.tongCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.oldDian:
                DataManager.Instance.save.oldDianCurrency.setValue(DataManager.Instance.save.oldDianCurrency.getValue() - sliderIndex * Rate);
                MoneyBagIndex = NeedMoneyText.text = DataManager.Instance.save.oldDianCurrency.getValue().ToString();
                break;
            case ConstPara.currencyType.newDian:
                DataManager.Instance.save.newDianCurrency.setValue(DataManager.Instance.save.newDianCurrency.getValue() - sliderIndex * Rate);
                MoneyBagIndex = NeedMoneyText.text = DataManager.Instance.save.newDianCurrency.getValue().ToString();
                break;
        }
        // Example: with a bag of 100, Rate 3 and sliderIndex 33, the bag drops to 1, and the
        // recompute gives ExchangeIndex 0.33, sliderIndex 0 and cost 0.
        CurrencyExchangeRate();

        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }
    /// <summary>
    /// Steps up by one only while the result stays within ExchangeIndex; with ExchangeIndex 33.33,
    /// a sliderIndex of 33 cannot go to 34.
    /// </summary>
    public void AddDown()
    {
        if(sliderIndex + 1 <= ExchangeIndex)
        {
            sliderIndex++;
            IndexText.text = sliderIndex.ToString();
            // Moving the slider fires ValueChanged, which recomputes sliderIndex and the cost from
            // the fraction; the lines below then write the cost again.
            slider.value = sliderIndex / ExchangeIndex;
            NeedMoneyIndex = Mathf.FloorToInt(Rate * sliderIndex);
            NeedMoneyText.text = NeedMoneyIndex.ToString();
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        }
    }
    /// <summary>
    /// Steps down by one but never below 0; the slider and cost updates match AddDown.
    /// </summary>
    public void RetDown()
    {
        if (sliderIndex > 0)
        {
            sliderIndex--;
            IndexText.text = sliderIndex.ToString();
            slider.value = sliderIndex / ExchangeIndex;
            NeedMoneyIndex = Mathf.FloorToInt(Rate *sliderIndex);
            NeedMoneyText.text = NeedMoneyIndex.ToString();
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        }
    }
    public void ValueChanged(float value)
    {
        // The cast truncates toward zero: a value of 0.5 with ExchangeIndex 33.33 gives 16, which
        // costs floor(Rate × 16).
        sliderIndex = (int)(value * ExchangeIndex);
        IndexText.text = sliderIndex.ToString();
        NeedMoneyIndex = Mathf.FloorToInt(Rate * sliderIndex);
        NeedMoneyText.text = NeedMoneyIndex.ToString();
    }
}
