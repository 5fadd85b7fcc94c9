/*
 * Moves a weight-driven elevator between a lower and an upper stop in a first-person mini-game.
 * Start either disables the elevator's collider, when the scene's mini-game id is already in the
 * player's finished list, or parks the elevator at the lower stop. ElevatorMove adds up the
 * weights of the carriers held by ElevatorManager and turns that sum into a travel time capped at
 * 10. It then spins the disk and tweens the elevator to the opposite stop. On arrival it stops the
 * disk and sounds, shows the matching weights on the arrival bank, resets the manager's counters
 * and asks the manager to judge the game.
 */
using DG.Tweening;
using Game.GameData;
using Game.Model;
using Game.Util;
using UnityEngine;

public class Elevator : MonoBehaviour
{
    /// <summary>
    /// True from the start of a trip until its completion callback runs; ElevatorMove ignores calls
    /// while it is set.
    /// </summary>
    public bool ismove;
    public ConstPara.BankType bank;   //当前电梯在上下哪层

    public Transform disk;
    /// <summary>
    /// Kept so the arrival callback can kill the disk spin if it is still running.
    /// </summary>
    public Tween Disktween;

    public Tween ElevatorUPtween;
    public Tween ElevatorDowntween;

    // Start is called before the first frame update
    void Start()
    {
        // The finished list stores ids as strings, so the enum is cast to int and then turned into
        // text before the lookup.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)ElevatorManager.instance().firstPersonScene.sgid).ToString()))
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            // An unfinished game starts with the elevator at the lower stop, so bank is set to
            // match the position.
            this.transform.position = ElevatorManager.instance().DownElevator.position;
            bank = ConstPara.BankType.DownBank;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 电梯移动
    /// </summary>
    public void ElevatorMove()
    {
        if (!ismove)
        {
            // Nothing moves unless the manager's ElevatorIndex is above zero; otherwise a
            // localized hint is shown.
            if (ElevatorManager.instance().ElevatorIndex > 0)
            {
                int weight_count = 0;
                int time = 0;

                for (int i = 0; i < ElevatorManager.instance().ElevatorCarriers.childCount; i++)
                {
                    // Carrier colliders are switched off so the carriers can't be interacted with
                    // during the trip.
                    ElevatorManager.instance().ElevatorCarriers.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
                    weight_count = weight_count + ElevatorManager.instance().ElevatorCarriers.GetChild(i).GetComponent<Carrier>().weight;
                }

                // Travel time in seconds equals the total weight, capped at 10: weights 3 and 4
                // give 7 seconds, while 8 and 5 give 10.
                if (weight_count > 10)
                {
                    time = 10;
                }
                else
                {
                    time = weight_count;
                }
                ElevatorManager.instance().SceneChange(time);
                // The disk target is its current angle plus 30 degrees per second of travel, so a
                // 7-second trip adds 210 degrees.
                Disktween = disk.DOLocalRotate(new Vector3(0, 0, disk.localRotation.eulerAngles.z + time * 30), time, RotateMode.Fast);

                switch (bank)
                {
                    case ConstPara.BankType.UpBank:

                        // Set before the tween starts, so another call during the trip does
                        // nothing.
                        ismove = true;

                        // The looping sound is spawned only when no child of that name exists, so
                        // repeated trips don't stack it.
                        if (this.transform.Find("rotateStoenBoard") == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "rotateStoenBoard", true, 1);
                        }

                        ElevatorDowntween = DOTween.To(() => this.transform.position, r => this.transform.position = r, ElevatorManager.instance().DownElevator.position, time);
                        // Runs when the elevator reaches the lower stop; ismove is cleared only
                        // here.
                        ElevatorDowntween.onComplete = delegate ()
                        {
                            if (Disktween != null)
                            {
                                Disktween.Kill();
                                Disktween = null;
                            }

                            if (this.transform.Find("rotateStoenBoard") != null)
                            {
                                AudioManager.instance().RecycleObj(this.transform, "rotateStoenBoard");
                            }
                            if (this.transform.Find("OpenStoneBoard") != null)
                            {
                                AudioManager.instance().RecycleObj(this.transform, "OpenStoneBoard");
                            }

                            bank = ConstPara.BankType.DownBank;
                            // Each carrier is hidden and any lower-bank item with the same weight
                            // is shown, then the carrier's weight is zeroed so the next sum starts
                            // from nothing.
                            foreach (Transform item in ElevatorManager.instance().ElevatorCarriers)
                            {
                                item.gameObject.SetActive(false);
                                foreach (Transform items in ElevatorManager.instance().DownBank)
                                {
                                    if (items.GetComponent<Carrier>().weight == item.GetComponent<Carrier>().weight)
                                    {
                                        items.gameObject.SetActive(true);
                                        item.GetComponent<Carrier>().weight = 0;   //还原砝码重量
                                    }
                                }
                            }
                            // With the index cleared, another trip needs ElevatorIndex raised
                            // again before ElevatorMove will run.
                            ElevatorManager.instance().ElevatorIndex = 0;
                            ElevatorManager.instance().ElevatorTime = 0;
                            ElevatorManager.instance().GetGameTime(0);
                            ismove = false;
                            // The game is judged only after the bank, carriers and counters have
                            // been reset for this stop.
                            ElevatorManager.instance().GameDecide();
                        };
                        break;
                    // Mirrors the UpBank case, with the upper stop and the UpBank items as the
                    // destination.
                    case ConstPara.BankType.DownBank:
                        ismove = true;

                        if (this.transform.Find("rotateStoenBoard") == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "rotateStoenBoard", true, 1);
                        }

                        ElevatorUPtween = DOTween.To(() => this.transform.position, r => this.transform.position = r, ElevatorManager.instance().UpElevator.position, time);
                        // Runs on arrival at the upper stop and sets bank to UpBank, so the next
                        // call sends the elevator down.
                        ElevatorUPtween.onComplete = delegate ()
                        {
                            if (Disktween != null)
                            {
                                Disktween.Kill();
                                Disktween = null;
                            }

                            if (this.transform.Find("rotateStoenBoard") != null)
                            {
                                AudioManager.instance().RecycleObj(this.transform, "rotateStoenBoard");
                            }
                            if (this.transform.Find("OpenStoneBoard") != null)
                            {
                                AudioManager.instance().RecycleObj(this.transform, "OpenStoneBoard");
                            }

                            bank = ConstPara.BankType.UpBank;
                            foreach (Transform item in ElevatorManager.instance().ElevatorCarriers)
                            {
                                item.gameObject.SetActive(false);

                                foreach (Transform items in ElevatorManager.instance().UpBank)
                                {
                                    if (items.GetComponent<Carrier>().weight == item.GetComponent<Carrier>().weight)
                                    {
                                        items.gameObject.SetActive(true);
                                        item.GetComponent<Carrier>().weight = 0;   //还原砝码重量
                                    }
                                }
                            }
                            ElevatorManager.instance().ElevatorIndex = 0;
                            ElevatorManager.instance().ElevatorTime = 0;
                            ElevatorManager.instance().GetGameTime(0);
                            ismove = false;
                            ElevatorManager.instance().GameDecide();
                        };
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Shown when the index is zero; the text comes from the language table for the
                // current language.
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["748"].getContent(DataManager.Instance.language), "");
            }
        }
    }
}
