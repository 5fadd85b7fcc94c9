/*
 * Shows one child object for each progress stage of a scene prop. Start registers the component in
 * MainManager.sceneItems under siid. updateSelfState then picks the visible child using
 * DataManager's config and the player's finished interaction points.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景中随进度改变样子的物体(配置表 SceneItemConfig)：
/// relatedIIDs 相关交互点(交互点ID，或 交互点ID*选项#选项)，完成了几个就显示第几个状态；
/// itemStates 各状态对应的子物体名，只显示当前状态的子物体
/// </summary>
public class SceneItem : MonoBehaviour
{
    public string siid;

    void Start()
    {
        if (MainManager.instance() != null)
        {
            // A later item with the same siid replaces this entry. OnDestroy removes the entry
            // only while it still points to this component, so destroying an older duplicate
            // leaves the newer registration in place.
            MainManager.instance().sceneItems[siid] = this;
        }
        updateSelfState();
    }

    void OnDestroy()
    {
        if (MainManager.instance() != null && MainManager.instance().sceneItems.ContainsKey(siid) && MainManager.instance().sceneItems[siid] == this)
        {
            MainManager.instance().sceneItems.Remove(siid);
        }
    }

    /// <summary>
    /// 按相关交互点的完成情况更新自身状态
    /// </summary>
    public void updateSelfState()
    {
        if (DataManager.Instance.player == null)
            return;
        if (!DataManager.Instance.sceneItems.ContainsKey(siid))
        {
            Debug.Log("查无此场景物体" + siid);
            return;
        }

        SceneItemModle modle = DataManager.Instance.sceneItems[siid];
        int state = 0;
        foreach (string related in modle.relatedIIDs)
        {
            if (isFinished(related))
            {
                state++;
            }
        }
        // The count is clamped to the last state. For example, three finished related points with
        // only two states gives state 1.
        if (state > modle.itemStates.Count - 1)
        {
            state = modle.itemStates.Count - 1;
        }

        for (int i = 0; i < modle.itemStates.Count; i++)
        {
            // Children whose names are not in itemStates are left unchanged.
            foreach (Transform child in transform)
            {
                if (child.name == modle.itemStates[i])
                {
                    child.gameObject.SetActive(i == state);
                }
            }
        }
    }

    bool isFinished(string related)
    {
        string[] rs = related.Split('*');
        Dictionary<string, List<string>> finished = DataManager.Instance.player.finishedInteractPoint;
        if (!finished.ContainsKey(rs[0]))
            return false;
        // A bare id counts as finished once any option of that point is finished. When indexes are
        // given, every #-separated index is required.
        if (rs.Length < 2)
            return finished[rs[0]].Count > 0;
        foreach (string index in rs[1].Split('#'))
        {
            if (!finished[rs[0]].Contains(index))
                return false;
        }
        return true;
    }
}
