/*
 * An item details panel that hides itself when its Button is clicked, after playing click_passive
 * as a 2D effect under its parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具详情面板：Acquire填好详情文字和道具id，点击面板关闭
/// </summary>
public class Details : MonoBehaviour
{
    [HideInInspector]
    public string tid;      //当前显示详情的道具id

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(DownBut);
    }

    void DownBut()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "click_passive");
        transform.gameObject.SetActive(false);
    }
}
