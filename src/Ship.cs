/*
 * Moves a boat carrying piece objects between the two banks of a river-crossing game run by
 * RiverCrossingManager. shipMove refuses to sail while a trip is under way or when the manager's
 * ShipIndex is zero. Otherwise it lays out the departure bank and tweens the boat to the opposite
 * ship anchor. On arrival, it hands every child piece to the arrival bank's transform with its
 * bank field updated. The manager's GameDecide is called both before departure and after
 * unloading, and ismove blocks a second trip until unloading finishes.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Ship : MonoBehaviour
{
    /// <summary>
    /// Set for the whole trip, from departure until the pieces have been unloaded on the far side.
    /// </summary>
    bool ismove;
    /// <summary>
    /// Bank the boat is currently at; it selects the direction of the next trip and flips when the
    /// tween completes.
    /// </summary>
    public ConstPara.BankType Shipbank;
    
    // Start is called before the first frame update
    void Start()
    {
        // A finished river game leaves the boat's collider off; otherwise the boat is placed at
        // the left anchor, whatever value Shipbank starts with.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)RiverCrossingManager.instance().firstPersonScene.sgid).ToString()))
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            this.transform.position = RiverCrossingManager.instance().LeftShip.position;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void shipMove()
    {
        if (!ismove)
        {
            // ShipIndex above zero is required to sail; at zero, the localized hint for language
            // entry 412 is shown instead.
            if (RiverCrossingManager.instance().ShipIndex > 0)
            {
                // Piece colliders are turned off for the crossing so pieces cannot be clicked
                // while the boat moves; they are turned back on at arrival.
                for (int i = 0; i < this.transform.childCount; i++)
                {
                    this.transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
                }
                switch (Shipbank)
                {
                    case ConstPara.BankType.LeftBank:

                        // Re-lays the bank being left, then checks the game state before the boat
                        // departs.
                        RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().LeftBank);
                        RiverCrossingManager.instance().GameDecide();
                        ismove = true;
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform.parent, "OpenStoneBoard", false);
                        DOTween.To(() => this.transform.position, (r) => this.transform.position = r, RiverCrossingManager.instance().RightShip.position, 1.5f).onComplete = () => 
                        {
                            Shipbank = ConstPara.BankType.RightBank;
                            // No increment is needed: re-parenting child 0 to the bank removes it
                            // from the boat, so the next piece moves to index 0, and the loop ends
                            // when the boat is empty.
                            for (int ChessIndex = 0; ChessIndex < this.transform.childCount;)
                            {
                                this.transform.GetChild(ChessIndex).GetComponent<CircleCollider2D>().enabled = true;
                                this.transform.GetChild(ChessIndex).GetComponent<Chess>().bank = ConstPara.BankType.RightBank;
                                this.transform.GetChild(ChessIndex).parent = RiverCrossingManager.instance().RightBank;
                            }
                            // The loop only ends with no children left, so this always runs:
                            // ShipIndex becomes 0, the arrival bank is laid out with its new
                            // pieces, the game is checked again and ismove is cleared.
                            if (this.transform.childCount == 0)
                            {
                                RiverCrossingManager.instance().ShipIndex = this.transform.childCount;
                                RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().RightBank);
                                RiverCrossingManager.instance().GameDecide();
                                ismove = false;
                            }
                        };
                        break;
                    // Mirror of the left case: the boat sails to LeftShip and unloads onto
                    // LeftBank.
                    case ConstPara.BankType.RightBank:
                        RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().RightBank);
                        RiverCrossingManager.instance().GameDecide();
                        ismove = true;
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform.parent, "OpenStoneBoard", false);
                        DOTween.To(() => this.transform.position, (r) => this.transform.position = r, RiverCrossingManager.instance().LeftShip.position, 1.5f).onComplete = () => {
                            Shipbank = ConstPara.BankType.LeftBank;
                            for (int ChessIndex = 0; ChessIndex < this.transform.childCount;)
                            {
                                this.transform.GetChild(ChessIndex).GetComponent<CircleCollider2D>().enabled = true;
                                this.transform.GetChild(ChessIndex).GetComponent<Chess>().bank = ConstPara.BankType.LeftBank;
                                this.transform.GetChild(ChessIndex).parent = RiverCrossingManager.instance().LeftBank;
                            }
                            if (this.transform.childCount == 0)
                            {
                                RiverCrossingManager.instance().ShipIndex = this.transform.childCount;
                                RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().LeftBank);
                                RiverCrossingManager.instance().GameDecide();
                                ismove = false;
                            }

                        };
                        break;
                }
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["412"].getContent(DataManager.Instance.language),"");
            }
        }
    }
}
