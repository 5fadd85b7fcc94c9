/*
 * Moves a piece between a river bank and the ship when DownChess is called. Its collider is on
 * only while the current scene's small game is not in the finished list. The piece's own bank
 * field and the shared ShipIndex count on RiverCrossingManager must change together. Boarding
 * reparents the piece to the ship and adds one to the count. Leaving reparents it to the bank
 * where the ship sits and takes one away.
 */
using DG.Tweening;
using Game.Util;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 棋子:
/// 当存在与船上时，点击下船
/// 当不存在于船上时，点击上船
/// 只要在同一侧，就允许以上操作
/// </summary>
public class Chess : MonoBehaviour
{
    public ConstPara.ChessType chessType;
    /// <summary>
    /// Where the piece is now. DownChess compares this with the ship's Shipbank to decide between
    /// boarding and leaving, so it has to match the piece's parent transform.
    /// </summary>
    public ConstPara.BankType bank;

    void Start()
    {
        // The scene id is cast to int and then to string because finishedSmallGame is searched by
        // string. Once that game is finished, the collider is turned off and stops receiving hits.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)RiverCrossingManager.instance().firstPersonScene.sgid).ToString()))
        {
            gameObject.GetComponent<CircleCollider2D>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<CircleCollider2D>().enabled = true;
        }
    }
    void Update()
    {

    }

    public void DownChess()
    {
        // The piece is on the same side as the ship, so it tries to board.
        if (bank == RiverCrossingManager.instance().Ship.GetComponent<Ship>().Shipbank)//在同一侧
        {
            // ShipIndex counts the pieces on board. For example, with ShipMaxIndex 2 and ShipIndex
            // 2 the piece stays where it is and hint 410 is shown.
            if (RiverCrossingManager.instance().ShipIndex < RiverCrossingManager.instance().ShipMaxIndex)
            {
                transform.parent = RiverCrossingManager.instance().Ship;
                RiverCrossingManager.instance().ShipChessPos();//定位
                RiverCrossingManager.instance().ShipIndex += 1;

                bank = ConstPara.BankType.Ship;
                
                //落下; 音频
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropStone",false);
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["410"].getContent(DataManager.Instance.language), "");
            }
            //岸上位置
            switch (bank)
            {
                // After a successful boarding, bank is Ship and neither case matches. Only a
                // refused piece has its bank laid out again here.
                case ConstPara.BankType.LeftBank:
                    RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().LeftBank);
                    break;
                case ConstPara.BankType.RightBank:
                    RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().RightBank);
                    break;
            }
        }
        else
        {
            // The piece is not on the ship's side. Only a piece already on board can leave; a
            // piece on the far bank gets hint 411 instead.
            if (bank == ConstPara.BankType.Ship)//在船上-->下船
            {
                // The count drops first. The piece then joins whichever bank the ship is docked
                // at, which may not be the bank it came from.
                RiverCrossingManager.instance().ShipIndex -= 1;
                switch (RiverCrossingManager.instance().Ship.GetComponent<Ship>().Shipbank)
                {
                    case ConstPara.BankType.LeftBank:
                        transform.parent = RiverCrossingManager.instance().LeftBank;
                        bank = ConstPara.BankType.LeftBank;
                        RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().LeftBank);
                        break;
                    case ConstPara.BankType.RightBank:
                        transform.parent = RiverCrossingManager.instance().RightBank;
                        bank = ConstPara.BankType.RightBank;
                        RiverCrossingManager.instance().ChessPos(RiverCrossingManager.instance().RightBank);
                        break;
                }
                
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropStone",false);
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["411"].getContent(DataManager.Instance.language), "");
            }

        }
    }
}
