using UnityEngine;

/// <summary>
/// 火柴游戏火柴
/// </summary>
public class Matchstick : MonoBehaviour {
    /// <summary>
    /// 使用过指针
    /// </summary>
    public bool isUse;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// 提示火柴
    /// </summary>
    public void Reminder()
    {
        transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
    }
    /// <summary>
    /// 提示火柴结束
    /// </summary>
    public void ReminderEnd()
    {
        transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// 激活
    /// </summary>
    public void Adsorb()
    {
        isUse = true;
        transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "shuzi_dropDown", false);
    }
}
