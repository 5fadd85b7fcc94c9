/*
 * Shows one shop item as a button and sells it when clicked. Start fills the image and label from
 * the ShopModle record. A purchase moves the record from ShopingManager's listed items to its
 * bought items, takes the price from NetherWorldManager's money and destroys the button. ShopModle
 * is read from JSON; a missing key gives empty text or enum value 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public ShopModle shopModle;

    void Start()
    {
        ShopInit();
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
    }
    void Update()
    {

    }

    void ShopInit()
    {
        if (shopModle != null)
        {
            transform.GetComponent<Image>().sprite = ShopingManager.instance().getShopsImageByName(shopModle.imageName);
            transform.GetComponentInChildren<Text>().text = shopModle.stage.ToString()+"*"+(int)shopModle.nature;
        }
    }

    void ButDown()
    {
        // Price is integer text and int.Parse throws on the empty default. Money equal to the
        // price is enough to buy.
        if (NetherWorldManager.instance().Money < int.Parse(shopModle.price))
        {
            return;
        }
        ShopingManager.instance().buyShops.Add(shopModle);
        ShopingManager.instance().FlushShops.Remove(shopModle);
        // A principal purchase re-rolls the listing for the current stage.
        if (shopModle.nature==ConstPara.natureType.principal)
        {
            ShopingManager.instance().FlushShoping(ShopingManager.instance().Stage);
        }
       
        NetherWorldManager.instance().Money -= int.Parse(shopModle.price);
        Destroy(gameObject);
    }
}

public class ShopModle
{
    //商店物品id
    public string id;
    //商店物品名称
    public string name;
    public string imageName;
    //商店物品价格
    public string price;
    //商店物品阶段
    public  ConstPara.stageType stage;
    public ConstPara.natureType nature;
    //构造方法
    public ShopModle(JSONObject json)
    {

        id = json.GetString("id", "");
        name = json.GetString("name", "");
        imageName = json.GetString("imageName", "");
        price = json.GetString("price", "");
        stage = (ConstPara.stageType)json.GetInt("stage", 0);
        nature = (ConstPara.natureType)json.GetInt("nature", 0);
    }
}
