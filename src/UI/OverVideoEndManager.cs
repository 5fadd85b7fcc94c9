/*
 * Shows the game-over buttons when an ending video finishes; the switch takes no action for any
 * listed case, so the buttons appear whatever playerOver holds.
 */
using Game.Util;
using Spine.Unity;
using UnityEngine;

public class OverVideoEndManager : MonoBehaviour
{
    public ConstPara.PlayerOver playerOver;
    void Start()
    {

    }

    void Update()
    {

    }

    public void OverVideoEnd()
    {
        switch (playerOver)
        {
            case ConstPara.PlayerOver.foreword:
                break;
            case ConstPara.PlayerOver.chapter_one:
                break;
            case ConstPara.PlayerOver.chapter_two:
                break;
            case ConstPara.PlayerOver.chapter_three:
                break;
            case ConstPara.PlayerOver.boss:
                break;
        }
        GameOverManager.instance().Buttons.SetActive(true);


    }
}
