using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 染蜡烛机关按钮
/// </summary>
public class RanQuBtn : MonoBehaviour
{
    /// <summary>
    /// 当前点击次数
    /// </summary>
    [HideInInspector]
    public int curentClickTimes;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 点击
    /// </summary>
    public void OnClick()
    {
        curentClickTimes++;
        transform.GetChild(0).gameObject.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, Camera.main.transform, "DownMirBtn");
        StartCoroutine(waitHidenEff());
    }
    private IEnumerator waitHidenEff()
    {
        yield return new WaitForSeconds(0.5f);
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
