/*
 * Backs one product tile in the shop grid. MarketManager.InsGoods creates it and fills Key,
 * shopItem, isBuy and Money. Start then shows those values, and a click makes the tile the
 * selected product and opens the details panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Goods : MonoBehaviour
{
    public string Key;
    public ToolModle shopItem;
    public Image Goodsicon;
    public Text GoodsName;
    public GameObject Purchased;
    public bool isBuy;
    public GameObject Frame;
    public float Money;
    public Text MoneyText;
    // Start is called before the first frame update
    void Start()
    {
        // Start runs only after InsGoods has finished setting the fields right after Instantiate,
        // so Init sees the values it was given.
        Init();
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Init()
    {
        Goodsicon.sprite = MainManager.instance().getToolsImageByName(shopItem.imageName);
        GoodsName.text = shopItem.name;
        Purchased.SetActive(isBuy);
        MoneyText.text = Money.ToString();
    }

    public void ButDown()
    {
        if (!isBuy)
        {
            // Clears the highlight on every sibling first so that only this tile stays framed;
            // every child of the parent must carry a Goods component.
            foreach (Transform item in transform.parent)
            {
                item.GetComponent<Goods>().Frame.SetActive(false);
            }
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
            Frame.SetActive(true);
            MarketManager.instance().DownGoods = transform;
            MarketManager.instance().LookDown();
        }
    }
}
