/*
 * Stores checkPointID in the loaded save, then autosaves, so the written save already holds it.
 */
using UnityEngine;

/// <summary>
/// 存档点：玩家走进(tag CheckPoint 的触发器)时记下存档点并自动存档
/// </summary>
public class CheckPoint : MonoBehaviour
{
    public string checkPointID;

    public void Save()
    {
        DataManager.Instance.save.checkPointID = checkPointID;
        MainManager.instance().autoSaveData();
    }
}
