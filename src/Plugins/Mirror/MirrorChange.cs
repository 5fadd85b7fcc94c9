using UnityEngine;

/// <summary>
/// 切换镜子交互
/// </summary>
public class MirrorChange : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 点击切换镜子
    /// </summary>
    public void ChangeMirror()
    {
        MusicPuppet.instance().MusicPuppetChange();
    }

    public void ChangeEnd()
    {
        gameObject.SetActive(false);
    }
}
