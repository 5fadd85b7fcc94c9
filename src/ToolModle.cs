/*
 * Shows a tool's name, description and image in a clickable panel. On click it advances the
 * current stage or handles one specific tool, then hides itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Explain : MonoBehaviour {
    public Text Ename;
    public Text Eintroduce;
    public Image Eimage;
    string gainedTid;
    // Start is called before the first frame update
    void Start () {
        transform.GetComponent<Button> ().onClick.AddListener (DownBut);
    }

    // Update is called once per frame
    void Update () {

    }
    void OnEnable () {

    }

    public void ReadExplain (ToolModle tool) {
        Ename.text = tool.name;
        Eintroduce.text = tool.des;
        Eimage.sprite = MainManager.instance ().getToolsImageByName (tool.imageName);
        // The id is kept so the click handler can react to the tool that was shown.
        gainedTid = tool.id;
    }

    void DownBut () {
        AudioManager.instance ().PlayAudio (ConstPara.AudioType.effect_2D, transform.parent, "click_passive", false);
        // A running stage takes precedence; the tool id check is reached only when no stage is
        // set.
        if (StageManager.instance().stage != null)
        {
            StageManager.instance().PlayNextCmd();
        }
        else if (gainedTid == "138")
        {
            MainManager.instance().additiveTriggerInteractivePoint("568");
            DialogueManager.instance().NPCbk.SetActive(false);
        }
        transform.gameObject.SetActive (false);
        if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.firstPersonInterract)
        {
            TutorialsManager.instance().TutorialsEnd();
        }
    }
    void OnDisable () {
        // Clearing the fields on disable means a panel reopened without ReadExplain shows nothing
        // stale.
        Ename.text = "";
        Eintroduce.text = "";
        Eimage.sprite = null;
    }
}
