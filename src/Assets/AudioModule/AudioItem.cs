using UnityEngine;
using UnityEngine.UI;
using Game.Util;
public class AudioItem : MonoBehaviour
{
    public ConstPara.AudioType audioType;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
