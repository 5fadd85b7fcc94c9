/*
 * Loads shop item definitions from a JSON config into Shops on Awake, then builds the visible shop
 * for a stage. FlushShoping adds to FlushShops each item whose stage is at or below the given one
 * and that is neither listed yet nor in buyShops. FlushShop then clears the Shoping container and
 * instantiates a Shop prefab for each listed item. Items whose nature is not 0 appear only when
 * isBuy finds no principal item from an earlier stage still in FlushShops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopingManager : MonoBehaviour
{
    public List<ShopModle> Shops;
    public ConstPara.stageType Stage;

    public List<Sprite> ShopsIcon;

    public List<ShopModle> buyShops = new List<ShopModle>();
    public List<ShopModle> FlushShops=new List<ShopModle>();
    public Transform Shoping;
    public GameObject Shop;
    private static ShopingManager _instance;
    public static ShopingManager instance()
    {
        return _instance;
    }
    private void Awake()
    {

        _instance = this;
        // Loading in Awake fills Shops before any Start method in the scene can call FlushShoping.
        InitGameData();
    }
    void Start()
    {
             

    }

    // Update is called once per frame
    void Update()
    {

    }
    /*
 * 加载游戏数据
 */
    public void InitGameData()
    {
        
        
        Shops = new List<ShopModle>();
        JSONObject ShopsJson = JSONParser.Parsing("Config/ShopsConfig");
        foreach (JSONObject Json in ShopsJson.GetArray())
        {
            ShopModle shop = new ShopModle(Json);
            Shops.Add(shop);
        }
        
    }

    public Sprite getShopsImageByName(string name)
    {
        foreach (Sprite image in ShopsIcon)
        {
            if (image.name==name)
            {
                return image;
            }
        }
        return null;
    }

    public void FlushShoping(ConstPara.stageType stage)
    {
        for (int i = 0; i <= (int)stage; i++)
        {
            for (int j = 0; j < Shops.Count; j++)
            {
                // The two Contains checks keep an item from being listed twice across refreshes
                // and leave out items already bought.
                if ((int)Shops[j].stage == i && !FlushShops.Contains(Shops[j]) && !buyShops.Contains(Shops[j]))
                {
                    FlushShops.Add(Shops[j]);
                }
            }
        }
        FlushShop(stage);
    }
    public void FlushShop(ConstPara.stageType stage)
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink during the
        // loop and all old cards are removed.
        if (Shoping.childCount > 0)
        {
            for (int c = 0; c < Shoping.childCount; c++)
            {
                Destroy(Shoping.GetChild(c).gameObject);
            }
        }
      
        
        // Walks stages in ascending order, so cards come out grouped by stage, stage 0 first,
        // whatever the order of FlushShops.
        for (int i = 0; i <= (int)stage; i++)
        {
            for (int j = 0; j < FlushShops.Count; j++)
            {
                if ((int)FlushShops[j].stage == i)
                {

                    // Items with nature 0 are always shown; other natures depend on isBuy for the
                    // item's stage.
                    if((int)FlushShops[j].nature == 0)
                    {                      
                        GameObject go1 = Instantiate(Shop, Shoping);
                        go1.GetComponent<Shop>().shopModle = FlushShops[j];
                    }
                    else
                    {                        
                        if (isBuy((ConstPara.stageType)i))
                        {
                            GameObject go1 = Instantiate(Shop, Shoping);
                            go1.GetComponent<Shop>().shopModle = FlushShops[j];
                        }
                    }
                }
            }
        }
    }


    public bool isBuy(ConstPara.stageType stage)
    {
        if ((int)stage == 0)
        {
            return true;
        }

        // Example: for stage 2, this scans stages 0 and 1 and returns false if FlushShops still
        // holds a principal item from either one.
        for (int i = 1; i<= (int)stage; i++)
        {
            for (int j = 0; j < FlushShops.Count; j++)
            {
                if ((int)FlushShops[j].stage == i-1 && FlushShops[j].nature == ConstPara.natureType.principal)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
