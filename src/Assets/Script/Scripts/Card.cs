/*
 * Shows one playing card described by a CardModle. Start sets the suit and number sprites from the
 * two icon lists and hides the BK and frame objects, while FlowerChange tints the Text children
 * under number by suit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class Card : MonoBehaviour
{
    public CardModle card;
    public GameObject BK;
    public GameObject frame;
    public GameObject flower;
    public GameObject number;
    public List<Sprite> flowerIcons;
    public List<Sprite> numberIcons;

    private void Start()
    {
        NumberChange();
        BK.SetActive(false);
        frame.SetActive(false);
    }

    private void Update()
    {

    }
    /// <summary>
    /// 修改颜色
    /// </summary>
    public void FlowerChange()
    {
        // HeiTao and MeiHua turn the text black, and HongTao and FangKuai turn it red; any other
        // value leaves the colours unchanged.
        switch (card.flower)
        {
            case ConstPara.FlowerType.HeiTao:
                Text[] A = number.GetComponentsInChildren<Text>();
                foreach (Text t in A)
                {
                    t.color = Color.black;
                }
                break;
            case ConstPara.FlowerType.MeiHua:
                Text[] B = number.GetComponentsInChildren<Text>();
                foreach (Text t in B)
                {
                    t.color = Color.black;
                }
                break;
            case ConstPara.FlowerType.HongTao:
                Text[] C = number.GetComponentsInChildren<Text>();
                foreach (Text t in C)
                {
                    t.color = Color.red;
                }
                break;
            case ConstPara.FlowerType.FangKuai:
                Text[] D = number.GetComponentsInChildren<Text>();
                foreach (Text t in D)
                {
                    t.color = Color.red;
                }
                break;
        }
    }

    /// <summary>
    /// 数字与花色搭配
    /// </summary>
    public void NumberChange()
    {
        // The suit enum's integer value indexes flowerIcons, and the number is offset by 2. So
        // number 2 uses numberIcons[0] and number 10 uses numberIcons[8]; numbers below 2 or past
        // the end of the list throw.
        flower.GetComponent<SpriteRenderer>().sprite = flowerIcons[(int)card.flower];
        number.GetComponent<SpriteRenderer>().sprite = numberIcons[card.number - 2];
    }

}
/// <summary>
/// 扑克牌
/// </summary>
public class CardModle
{
    public ConstPara.FlowerType flower { get; set; }//花色
    public int number { get; set; }//数字
    public CardModle() { }
    /// <summary>
    /// A C# int-to-enum cast is not validated, so the value must match a FlowerType member that is
    /// also a valid flowerIcons index.
    /// </summary>
    public CardModle(int flower, int number)
    {
        this.flower = (ConstPara.FlowerType)flower;
        this.number = number;
    }
}
