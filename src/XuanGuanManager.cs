/*
 * Finishes a mini-game once tools 77, 78 and 97 are all in usedTools. The check runs only after a
 * use-item event and only while StageManager.stage is null. A failed item use calls
 * additiveTriggerInteractivePoint with "362" instead.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Util;
using UnityEngine;

public class XuanGuanManager : MonoBehaviour
{
    bool isGameOver = false;
    bool isContainTools;
    void Awake()
    {
        if(Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)gameObject.GetComponent<FirstPersonScene>().sgid).ToString()))
        {
            isGameOver = true;
        }
        MainManager.instance().useItemDelegate += UseToolEnd;
        MainManager.instance().useItemFaultDelegate += UseToolFault;
    }
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;
        MainManager.instance().useItemFaultDelegate -= UseToolFault;
    }
    // Update is called once per frame
    void Update()
    {
        if(isGameOver) return;
        if(isContainTools)
            GameOverCharge();
    }
    void UseToolEnd(List<object> p)
    {
        ToolModle tm = Game.Util.Singleton<DataManager>.Instance.tools[(string)p[0]];
        GameObject g = (GameObject)p[1];
        // The coroutine waits one frame and then for that frame's end before raising
        // isContainTools, so Update starts GameOverCharge a frame after the event, not inside it.
        StartCoroutine(waitSetCheackPoint());
    }
    IEnumerator waitSetCheackPoint()
    {
        yield return null;
        yield return new WaitForEndOfFrame();
        isContainTools = true;
    }
    void GameOverCharge()
    {
        // Returning here leaves isContainTools set, so the check repeats every frame until stage
        // is null; otherwise the flag is cleared whether or not the game finished.
        if(StageManager.instance().stage != null) return ;
        if(Game.Util.Singleton<DataManager>.Instance.player.usedTools.Contains("77") && Game.Util.Singleton<DataManager>.Instance.player.usedTools.Contains("78") && Game.Util.Singleton<DataManager>.Instance.player.usedTools.Contains("97"))
        {
            isGameOver = true;
            GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, false);
        }
        isContainTools = false;
    }
    void UseToolFault(List<object> p)
    {
        MainManager.instance().additiveTriggerInteractivePoint("362");
    }
}
