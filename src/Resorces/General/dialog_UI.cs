/*
 * Fills the topic list panel for the current NPC and starts a topic when one is clicked. Each
 * interactable talk becomes a button showing its key, with a marker image showing whether that key
 * was already talked. A click passes the paired value to MainManager and sets
 * DialogueManager.isDialogue, so the list reopens after the stage ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueChat : MonoBehaviour
{
    public GameObject dialogueProfad;
    public Transform dialogueParten;
    public Button ReturnBut;
    void Start()
    {
        ReturnBut.onClick.AddListener(ReturnDown);
    }

    void Update()
    {
        
    }
    private void OnEnable()
    {
        //生成对话按钮
        InsProfad();
    }
    private void InsProfad()
    {
        // Destroy is deferred, so childCount stays fixed and every old button is removed.
        if (dialogueParten.childCount > 0)
        {
            for (int i = 0; i < dialogueParten.childCount; i++)
            {
                Destroy(dialogueParten.GetChild(i).gameObject);
            }
        }
        foreach (var item in DialogueManager.instance().NPC.getCanInterractTalks())
        {
            GameObject dialogue = Instantiate(dialogueProfad, dialogueParten);//生成
            //判断是否已经聊过这个话题
            dialogue.transform.Find("RawImage").gameObject.SetActive(DialogueManager.instance().NPC.isTalked(item.Key));
            //ID用于策划填写话题文本
            dialogue.GetComponentInChildren<Text>().text = item.Key;
            //NPCLID用于发起话题触发交互
            dialogue.GetComponent<Button>().onClick.AddListener(()=>{
                DownDialogue(item.Value,dialogue);
            });
        }
    }
    /// <summary>
    /// The marker is shown at once, so the button reads as talked before the list is rebuilt.
    /// </summary>
    public void DownDialogue(string lid, GameObject dialogue)
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "click_addtive");
        dialogue.transform.Find("RawImage").gameObject.SetActive(true);
        //设置话题已聊
        MainManager.instance().additiveTriggerInteractivePoint(lid);
        DialogueManager.instance().isDialogue = true;
        //关闭对话框
        DialogueManager.instance().ChatPanel.SetActive(false);
        DialogueManager.instance().DialoguePanel.gameObject.SetActive(false);
        DialogueManager.instance().ShowPanel.SetActive(false);
    }
    public void ReturnDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "click_addtive");
        DialogueManager.instance().ButtonsDown();
        DialogueManager.instance().ChatPanel.SetActive(false);
    }
}
