/*
 * Runs the shop panel. Each time the panel is enabled, it rebuilds the product tiles from
 * DataManager.shopItems and reloads the currency balance from the save. A tile click stores that
 * tile in DownGoods and calls LookDown to show its details. BuyDown then spends the balance,
 * grants the tool, writes the new balance back and rebuilds the tiles. Goods tiles reach this
 * panel through instance(), which returns the object whose Awake ran last.
 */
using DG.Tweening;
using Util = Game.Util;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketManager : MonoBehaviour
{
    public GameObject GoodsProfad;
    public Transform Goodstransform;
    public float KnifeMoney;
    public Text KnifeMoneyText;
    public Button BuyBut;
    /// <summary>
    /// Holds the selected tile, set by Goods.ButDown and cleared by ReturnDown; BuyDown does
    /// nothing while it is null.
    /// </summary>
    [HideInInspector]
    public Transform DownGoods;

    public GameObject DetailsPanel;
    public Image DetailsIcon;
    public Text DetailsName;
    public Text DetailsText;
    public Text DetailsKnifeMoney;
    public Button ReturnDetailsBut;
    public Button ReturnBut;
    private static MarketManager _instance;
    public Button LookAddMoneyBut;
    public static MarketManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        BuyBut.onClick.AddListener(BuyDown);
        ReturnBut.onClick.AddListener(ReturnDown);
        ReturnDetailsBut.onClick.AddListener(ReturnDetails);
        LookAddMoneyBut.onClick.AddListener(LookAddMoney);
        LookAddMoneyBut.GetComponentInChildren<Text>().text = ConstPara.DaoMoney.ToString();

        // Windows builds hide the ad button. On Android and iOS it shows only when the saved
        // chacpter is "4". On other platforms it keeps the active state the scene gave it.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            LookAddMoneyBut.gameObject.SetActive(false);
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Util.Singleton<DataManager>.Instance.save.chacpter == "4")
            {
                LookAddMoneyBut.gameObject.SetActive(true);
            }
            else
            {
                LookAddMoneyBut.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// OnEnable runs on every activation, and before Start on the first one, so reopening the panel
    /// refreshes the tiles and the balance.
    /// </summary>
    private void OnEnable()
    {
        InsGoods();
        KnifeMoney = Util.Singleton<DataManager>.Instance.save.daoCurrency.getValue();
        KnifeMoneyText.text = KnifeMoney.ToString();
        DialogueManager.instance().DialoguePanel.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void InsGoods()
    {
        if (Goodstransform.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so the children stay in place while
            // this loop walks them by index, and childCount does not shrink during the loop.
            for (int i = 0; i < Goodstransform.childCount; i++)
            {
                Destroy(Goodstransform.GetChild(i).gameObject);
            }
        }

        if (Util.Singleton<DataManager>.Instance.shopItems.Count > 0)
        {
            foreach (KeyValuePair<string, ShopItemModle> item in Util.Singleton<DataManager>.Instance.shopItems)
            {
                if (item.Value.isShow())
                {
                    GameObject Goodsindex = Instantiate(GoodsProfad, Goodstransform);
                    Goodsindex.GetComponent<Goods>().shopItem = item.Value.tModle;
                    Goodsindex.GetComponent<Goods>().isBuy = item.Value.isBuyItem();
                    Goodsindex.GetComponent<Goods>().Key = item.Key ;
                    Goodsindex.GetComponent<Goods>().Money = item.Value.cost;
                }
            }

            // This method only ever sets save.isBuyAllMes to true; it never clears it.
            if (AllBuy())
            {
                Util.Singleton<DataManager>.Instance.save.isBuyAllMes = true;
            }
        }
    }

    /// <summary>
    /// Returns true only when every child of Goodstransform has isBuy set; with no children it also
    /// returns true.
    /// </summary>
    public bool AllBuy()
    {
        foreach (Transform item in Goodstransform)
        {
            if (!item.GetComponent<Goods>().isBuy)
            {
                return false;
            }
        }
        return true;
    }

    public void BuyDown()
    {
        if (DownGoods != null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
            // A purchase needs a balance at least equal to the price. With KnifeMoney 50 and Money
            // 50 the purchase goes through and leaves 0; with Money 60 the hint keyed "1673" is
            // shown instead.
            if (KnifeMoney >= DownGoods.GetComponent<Goods>().Money)
            {
                string itemId = DownGoods.GetComponent<Goods>().shopItem.id;
                MainManager.instance().GainTool(itemId);
                Canvas_Main.instance().OpenGainToolPanle(itemId);
                KnifeMoney -= DownGoods.GetComponent<Goods>().Money;
                KnifeMoneyText.text = KnifeMoney.ToString();
                Util.Singleton<DataManager>.Instance.save.daoCurrency.setValue(KnifeMoney);              
                InsGoods();
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Util.Singleton<DataManager>.Instance.languageModles["1673"].getContent(Util.Singleton<DataManager>.Instance.language));
            }
            // Runs after either outcome, closing the details panel and removing the selected
            // tile's highlight.
            ReturnDetails();
        }
    }

    /// <summary>
    /// Deactivating the panel means the next activation runs OnEnable again, which rebuilds the
    /// tiles and the balance.
    /// </summary>
    public void ReturnDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "click_addtive");
        DetailsPanel.gameObject.SetActive(false);
        DownGoods = null;
        gameObject.SetActive(false);
        DialogueManager.instance().ButtonsDown();
    }

    /// <summary>
    /// Reads everything from the tile in DownGoods, so the caller must set DownGoods first.
    /// </summary>
    public void LookDown()
    {
        Canvas_Main.instance().UpdateGameUI_Moblie(false);
        DetailsName.text = DownGoods.GetComponent<Goods>().shopItem.name;
        DetailsText.text = DownGoods.GetComponent<Goods>().shopItem.des;
        DetailsIcon.sprite = MainManager.instance().getToolsImageByName(DownGoods.GetComponent<Goods>().shopItem.imageName);
        DetailsKnifeMoney.text = DownGoods.GetComponent<Goods>().Money.ToString();
        DetailsPanel.gameObject.SetActive(true);
    }

    public void ReturnDetails()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        DetailsPanel.gameObject.SetActive(false);
        // Resets only the price text and leaves DownGoods set.
        DetailsKnifeMoney.text = "0";
        DownGoods.GetComponent<Goods>().Frame.SetActive(false);
    }

    public void LookAddMoney()
    {
        // The reward-ad request carries adAwardType.coin as its only argument; what it grants is
        // decided inside AdvertisingManager.
        List<object> args = new List<object>();
        args.Add(ConstPara.adAwardType.coin);
        AdvertisingManager.instance().OnClickRewardVideoAD(args);
    }
}
