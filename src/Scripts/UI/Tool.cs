/*
 * Shows a collectible tool as a clickable UI image. Start sets the sprite from the assigned
 * ToolModle and sizes the collider for touch or mouse input. A click opens the acquire panel with
 * this tool and plays a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tool : MonoBehaviour
{
    /// <summary>
    /// Hidden in the inspector, so it must be assigned from code before Start runs; otherwise no
    /// sprite is set.
    /// </summary>
    [HideInInspector]
    public ToolModle tool;

    // Start is called before the first frame update
    void Start()
    {
        ToolInit();
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Touch players get a rounded collider edge of 1; Windows gets none, and other
            // platforms keep the prefab value.
            GetComponent<BoxCollider2D>().edgeRadius = 1f;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            GetComponent<BoxCollider2D>().edgeRadius = 0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 道具初始化
    /// </summary>
    private void ToolInit()
    {
        if (tool != null)
        {
            transform.GetComponent<Image>().sprite = MainManager.instance().getToolsImageByName(tool.imageName);
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On mobile the collider is also set to 50 by 50 once a tool is assigned.
                transform.GetComponent<BoxCollider2D>().size = new Vector2(50, 50);
            }
        }
    }

    public void ButDown()
    {
        Canvas_Main.instance().AcquirePanle.gameObject.SetActive(true);
        // Updates the game UI with false, then hands this tool to the panel's Acquire component to
        // display.
        Canvas_Main.instance().UpdateGameUI_Moblie(false);
        Canvas_Main.instance().AcquirePanle.GetComponent<Acquire>().ReadTool(tool);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,transform, "click_addtive");
    }
}
