/*
 * Marks a named point as activated. Its light follows whether aeraName is in the save's
 * activeTransformPoint each time the object is enabled, and the first Player contact lights it,
 * plays a sound and records the name.
 */
using UnityEngine;

public class TransformPoint : MonoBehaviour
{
    public string aeraName;
    public GameObject light;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnEnable()
    {
        if(Game.Util.Singleton<DataManager>.Instance.save.activeTransformPoint.Contains(aeraName))
        {
            light.SetActive(true);
        }
        else
        {
            light.SetActive(false);
        }
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                // The Contains check turns later contacts into no-ops, so the sound and the Add
                // happen once per save.
                if(!Game.Util.Singleton<DataManager>.Instance.save.activeTransformPoint.Contains(aeraName))
                {
                    light.SetActive(true);
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "lightUpTower");
                    Game.Util.Singleton<DataManager>.Instance.save.activeTransformPoint.Add(aeraName);
                }
                break;
            default:
                break;
        }
    }
}
