/*
 * Shows or hides scene objects depending on whether an NPC record says it appears on the map.
 * Awake looks up the record by nid, and updateShow enables one list and disables the other,
 * swapping them when the NPC is not shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NpcPoint : MonoBehaviour
{
    public string nid;

    NPCModle nModle;

    public List<GameObject> sceneItemWithNpcEnable;
    public List<GameObject> sceneItemWithNpcDisable;

    void Awake()
    {
        nModle = DataManager.Instance.npcItems[nid];
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public void updateShow()
    {
        // A missing record leaves every object as it was.
        if(nModle == null)
        {
            Debug.Log("NPC赋值失败，请检查配表");
            return;
        }
        if(nModle.isShowInMap())
        {
            foreach(GameObject go in sceneItemWithNpcEnable)
            {
                go.SetActive(true);
            }
            foreach(GameObject go in sceneItemWithNpcDisable)
            {
                go.SetActive(false);
            }
        }
        else
        {
            foreach(GameObject go in sceneItemWithNpcEnable)
            {
                go.SetActive(false);
            }
            foreach(GameObject go in sceneItemWithNpcDisable)
            {
                go.SetActive(true);
            }
        }
    }
}
