/*
 * Kills the player on contact with an attack area while isAtkEffect is on. The collider must be
 * tagged Player, no death can already be recorded in BossManager, and
 * PlayerManager.Instance.eofTime must be at or below zero.
 */
using UnityEngine;

public class TrapAtk : MonoBehaviour
{
    /// <summary>
    /// Trap.setTrapEffect sets this; while false, contact does nothing.
    /// </summary>
    [HideInInspector]
    public bool isAtkEffect = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                if(isAtkEffect)
                {
                    // isPlayerDeath is set inside this block, so later Enter or Stay calls skip it
                    // and the sound and game-over run once.
                    if(!BossManager.instance().isPlayerDeath)
                    {
                        if(PlayerManager.Instance.eofTime <= 0)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "TrapAtk");
                            BossManager.instance().isPlayerDeath = true;
                            PlayerManager.Instance.playerStopCtl(false);
                            GameOverManager.instance().PlayOver(ConstPara.PlayerOver.foreword);
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Stay repeats the Enter check every physics step. A player already inside the area when
    /// isAtkEffect turns on, or when eofTime reaches zero, is caught without leaving and
    /// re-entering.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                if(isAtkEffect)
                {
                    if(!BossManager.instance().isPlayerDeath)
                    {
                        if(PlayerManager.Instance.eofTime <= 0)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "TrapAtk");
                            BossManager.instance().isPlayerDeath = true;
                            PlayerManager.Instance.playerStopCtl(false);
                            GameOverManager.instance().PlayOver(ConstPara.PlayerOver.foreword);
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                
                break;
            default:
                break;
        }
    }
}
