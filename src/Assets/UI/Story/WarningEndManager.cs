/*
 * Ends a warning sequence: for the foreword it starts the game-over flow, other chapters and the
 * boss do nothing extra, and in every case the parent object is destroyed.
 */
using UnityEngine;

public class WarningEndManager : MonoBehaviour
{
    public ConstPara.PlayerOver playerOver;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void WarningEndEnd()
    {
        switch (playerOver)
        {
            case ConstPara.PlayerOver.foreword:
                GameOverManager.instance().PlayOver(playerOver);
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
        // Runs for every playerOver value, removing the whole warning object.
        Destroy(transform.parent.gameObject);
    }
}
