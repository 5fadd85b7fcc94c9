/*
 * A difficulty Toggle: switching it on writes difficultyType into the parent SetManager and, when
 * a save is loaded with a different difficulty, opens the confirmation panel; switching it off
 * does nothing.
 */
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置面板里的一个难度选项(PC)：选中与当前难度不同的选项时弹出确认框(SetManager.DifficultyTypePanle)
/// </summary>
public class DifficultyPanle : MonoBehaviour
{
    public ConstPara.difficultyMode difficultyType;

    void Start()
    {
        transform.GetComponent<Toggle>().onValueChanged.AddListener((ison) => OnToggleValueChange(ison));
    }

    public void OnToggleValueChange(bool ison)
    {
        if (ison)
        {
            // Looked up on every change, so the toggle must sit under a SetManager or the next
            // line throws.
            SetManager setManager = GetComponentInParent<SetManager>();
            setManager.DifficultyType = difficultyType;
            if (Singleton<DataManager>.Instance.save != null && difficultyType != Singleton<DataManager>.Instance.save.difficulty)
            {
                setManager.DifficultyTypePanle.SetActive(true);
            }
        }
    }
}
