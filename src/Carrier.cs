/*
 * A weight piece in the elevator puzzle moves between a bank and the elevator when DownChess runs.
 * Start turns off its collider once the scene's small game is recorded as finished. Loading a
 * piece onto the elevator hides it, raises ElevatorManager's shared ElevatorIndex and
 * ElevatorTime, and fills an elevator slot with its sprite and weight. A piece on the elevator
 * reverses this and re-shows bank pieces of the same weight.
 */
using DG.Tweening;
using Game.Util;
using UnityEngine;

public class Carrier : MonoBehaviour
{
    /// <summary>
    /// Added to or subtracted from ElevatorTime, and used as the only key for finding the bank
    /// piece to restore.
    /// </summary>
    public int weight;
    /// <summary>
    /// Compared with the elevator's current bank; the Elevator value marks a piece riding in the
    /// elevator.
    /// </summary>
    public ConstPara.BankType bank;
    // Use this for initialization
    void Start()
    {
        // The sgid is turned into a string because finishedSmallGame is searched by string.
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains((int)ElevatorManager.instance().firstPersonScene.sgid + ""))
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DownChess()
    {
        if (bank == ElevatorManager.instance().Elevator.GetComponent<Elevator>().bank)
        {
            // ElevatorIndex counts filled slots; at ElevatorMaxIndex nothing more fits and the
            // hint below is shown instead.
            if (ElevatorManager.instance().ElevatorIndex < ElevatorManager.instance().ElevatorMaxIndex)
            {
                gameObject.SetActive(false);
                ElevatorManager.instance().ElevatorIndex = ElevatorManager.instance().ElevatorIndex + 1;
                ElevatorManager.instance().ElevatorTime = ElevatorManager.instance().ElevatorTime + weight;
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "dropStone", false);
                // The slot copies this piece's sprite and weight so unloading it later can find
                // the matching bank piece.
                GameObject tmp = ElevatorManager.instance().ElevatorCarrier();
                tmp.GetComponent<SpriteRenderer>().sprite = transform.GetComponent<SpriteRenderer>().sprite;
                tmp.GetComponent<Carrier>().weight = weight;
                tmp.GetComponent<BoxCollider2D>().enabled = true;
                tmp.gameObject.SetActive(true);
                // Only the value sent to GetGameTime is capped: ElevatorTime 12 sends 10, 7 sends
                // 7, while ElevatorTime itself stays 12.
                if (ElevatorManager.instance().ElevatorTime > 10)
                {
                    ElevatorManager.instance().GetGameTime(10);
                }
                else
                {
                    ElevatorManager.instance().GetGameTime(ElevatorManager.instance().ElevatorTime);
                }
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["747"].getContent(Singleton<DataManager>.Instance.language), "");
            }
        }
        else if (bank == ConstPara.BankType.Elevator)
        {
            gameObject.SetActive(false);
            ElevatorManager.instance().ElevatorIndex = ElevatorManager.instance().ElevatorIndex - 1;
            ElevatorManager.instance().ElevatorTime = ElevatorManager.instance().ElevatorTime - weight;
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "dropStone", false);
            ElevatorManager.instance().GetGameTime(ElevatorManager.instance().ElevatorTime);
            // Only the bank the elevator is at gets pieces back, and every piece there with an
            // equal weight is reactivated.
            switch (ElevatorManager.instance().Elevator.GetComponent<Elevator>().bank)
            {
                case ConstPara.BankType.UpBank:
                    foreach (Transform item in ElevatorManager.instance().UpBank)
                    {
                        if (item.GetComponent<Carrier>().weight == weight)
                        {
                            item.gameObject.SetActive(true);
                        }
                    }
                    break;
                case ConstPara.BankType.DownBank:
                    foreach (Transform item in ElevatorManager.instance().DownBank)
                    {
                        if (item.GetComponent<Carrier>().weight == weight)
                        {
                            item.gameObject.SetActive(true);
                        }
                    }
                    break;
            }
            // Must follow the loops, which match on the old weight.
            weight = 0;   //还原砝码重量
        }
        else
        {
            // Reached when a bank piece is clicked while the elevator is at the other bank.
            Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["749"].getContent(Singleton<DataManager>.Instance.language), "");
        }
    }
}
