using UnityEngine;

/// <summary>
/// 书架网格
/// </summary>
public class ShuJiaGrid : MonoBehaviour
{
    /// <summary>
    /// 网格id
    /// </summary>
    public string gid;
    /// <summary>
    /// 工具id
    /// </summary>
    [HideInInspector]
    public string tid;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
