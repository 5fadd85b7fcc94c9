/*
 * Drives a game-over element chosen by its PlayerOver value. When it is enabled in the boss case,
 * it restarts the Spine animation, loops a heartbeat sound and ends any running tutorial. The
 * animation's Complete event then marks the save, starts the named over sequence and hides this
 * object. OverEnd shows the game-over buttons and calls MainManager's GameOver, showing the ad
 * button only for the boss case on Android or iPhone.
 */
using Game.Util;
using Spine;
using Spine.Unity;
using UnityEngine;

public class OverEndManager : MonoBehaviour
{
    public ConstPara.PlayerOver playerOver;
    void Start()
    {

    }
    private void OnEnable()
    {
        switch (playerOver)
        {
            case ConstPara.PlayerOver.boss:
                if (transform.GetComponent<SkeletonGraphic>()!=null)
                {
                    transform.GetComponent<SkeletonGraphic>().Initialize(true);
                    // Complete fires when an animation finishes, so the handler runs on the first
                    // completion and then deactivates this object.
                    transform.GetComponent<SkeletonGraphic>().AnimationState.Complete+= BossAnimationState_End;
                }
                if (transform.GetComponent<AudioSource>()!=null)
                {
                    transform.GetComponent<AudioSource>().clip = AudioManager.instance().GetSound("heartbeatRapid");
                    transform.GetComponent<AudioSource>().loop = true;
                    transform.GetComponent<AudioSource>().Play();
                }
                if (TutorialsManager.instance().isTutorials)
                {
                    TutorialsManager.instance().DelInit();
                }
                break;
        }


    }
    private void BossAnimationState_End(TrackEntry trackEntry)
    {
        DataManager.Instance.save.isKilledByCY = true;
        GameOverManager.instance().PlayOver("chiyinKillEnd");

        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unsubscribes so the AnimationState no longer calls into a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if(transform.GetComponent<SkeletonGraphic>()!=null)
        {
            transform.GetComponent<SkeletonGraphic>().AnimationState.Complete -= BossAnimationState_End;
        }
    }

    void Update()
    {

    }

    public void OverEnd()
    {
        switch (playerOver)
        {
            case ConstPara.PlayerOver.foreword:
                GameOverManager.instance().Buttons.SetActive(true);
                GameOverManager.instance().Buttons.transform.Find("ADBut").gameObject.SetActive(false);
                MainManager.instance().GameOver();
                break;
            case ConstPara.PlayerOver.boss:
                GameOverManager.instance().Buttons.SetActive(true);
                // The ad button appears only on mobile player platforms; otherwise it is hidden
                // explicitly, so a state left by an earlier call does not carry over.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    GameOverManager.instance().Buttons.transform.Find("ADBut").gameObject.SetActive(true);
                }
                else
                {
                    GameOverManager.instance().Buttons.transform.Find("ADBut").gameObject.SetActive(false);
                }
                MainManager.instance().GameOver();
                break;
        }
    }
}
