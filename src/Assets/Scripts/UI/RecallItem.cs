using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class RecallItem : MonoBehaviour
{
    public string languageID;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
     
    }

    public void RecallTextChange()
    {
        transform.GetComponent<Text>().text = Singleton<DataManager>.Instance.getTextByLanguage(languageID);
    }
}
