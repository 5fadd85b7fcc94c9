/*
 * Holds one seat's money, bet and card-reading flag for a card round driven by the
 * GoldenFlowerManager singleton. Start seeds the seat's currency from the saved chapter value. The
 * human player gets 300 in chapter "3", and NPCs in chapter "4" get a random amount scaled to the
 * human player's currency. CopyValue is the per-turn bet: the player matches the manager's
 * CallJetton, while an ordinary NPC sizes its bet from its CardType and may raise CallJetton. The
 * bet is then moved into the shared Jackpot, or the seat folds if it cannot pay. NPC paths read
 * the human seat through GoldenFlowerManager.instance().Player, so that object must carry a
 * CardPlayer.
 */
using Game;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 玩家
/// </summary>
public class CardPlayer : MonoBehaviour
{
    public PlayerType PlayerType;
    public ConstPara.CardType CardType;
    /// <summary>
    /// Set at random by CardPlayerRead; an NPC that has read pays a multiple of the call while the
    /// human player has not read.
    /// </summary>
    public bool isRead;         //读牌
    public float PlayerCurrency = 0;       //玩家剩余货币
    public Text PlayerValue;
    public int BottomPourValue;     //底注
    public Transform CardTranform;
    public GameObject frame;
    public bool isOut;

    public Text NameText;       

    /// <summary>
    /// In chapter "4", true makes this NPC start richer than the human player instead of using the
    /// RangeMoney bands.
    /// </summary>
    public bool isNpcMax;   //是否NPC加大限制

    void Start()
    {
        if (PlayerType == PlayerType.player && Game.Util.Singleton<DataManager>.Instance.save.chacpter == "3")
        {
            PlayerCurrency = 300;
            PlayerValue.text = PlayerCurrency.ToString();
        }
        else if (PlayerType != PlayerType.player && Game.Util.Singleton<DataManager>.Instance.save.chacpter == "4")
        {
            if (!isNpcMax)
            {
                RangeMoney();
            }
            else
            {
                // The int overload of Random.Range excludes its upper bound, so the NPC gets the
                // player's currency plus 1000 to 1999.
                float Last = Random.Range(1000, 2000);
                PlayerCurrency = GoldenFlowerManager.instance().Player.GetComponent<CardPlayer>().PlayerCurrency + Last;
                PlayerValue.text = PlayerCurrency.ToString();
            }
        }
    }

    /// <summary>
    /// Picks an NPC stake band from the human player's current currency. For example, a player
    /// holding 6000 falls in the 5000–9999 band, so the NPC gets 3000 to 4499. The lowest band is
    /// 200 to 1999, and each upper bound is excluded.
    /// </summary>
    public void RangeMoney()
    {
        float PlayerMoney = GoldenFlowerManager.instance().Player.GetComponent<CardPlayer>().PlayerCurrency;
        if (PlayerMoney < 2000)
        {
            PlayerCurrency = Random.Range(200, 2000);
        }
        else if (PlayerMoney >= 2000 && PlayerMoney < 5000)
        {
            PlayerCurrency = Random.Range(2000, 3000);
        }
        else if (PlayerMoney >= 5000 && PlayerMoney < 10000)
        {
            PlayerCurrency = Random.Range(3000, 4500);
        }
        else if (PlayerMoney >= 10000)
        {
            PlayerCurrency = Random.Range(4500, 7000);
        }

        PlayerValue.text = PlayerCurrency.ToString();
        
    }

    void Update()
    {
        
    }

    public void CardPlayerRead()
    {
        //读牌
        int index = Random.Range(0, 2);
        if (index == 0)
        {
            isRead = false;
        }
        else
        {
            isRead = true;
        }
    }

    public void CopyValue()
    {
        if (PlayerType == PlayerType.player)
        {
            BottomPourValue = GoldenFlowerManager.instance().CallJetton;

            // A warning only: BottomPourValue stays at the call, so a short stack still reaches
            // the fold branch at the end.
            if (PlayerCurrency < GoldenFlowerManager.instance().CallJetton)
            {
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["1669"].getContent(Singleton<DataManager>.Instance.language), "");
            }
        }
        else if (PlayerType == PlayerType.ordinaryNPC)
        {

            // The base amount an NPC must pay. It is CallJetton times ReadIndex only when this NPC
            // has read and the human player has not; otherwise it is the plain call.
            int TurnAroundValue = 0;
            if (GoldenFlowerManager.instance().Player.GetComponent<CardPlayer>().isRead == false)
            {
                if (isRead == true)
                {
                    TurnAroundValue = GoldenFlowerManager.instance().CallJetton * GoldenFlowerManager.instance().ReadIndex;
                }
                else
                {
                    TurnAroundValue = GoldenFlowerManager.instance().CallJetton;
                }
            }
            else
            {
                TurnAroundValue = GoldenFlowerManager.instance().CallJetton;
            }


            switch (CardType)
            {
                case ConstPara.CardType.SameColor:

                    // Float division, then round up. With 1234 currency, 123.4 becomes 124, which
                    // replaces the base amount only when it is larger, and a raise message is
                    // shown.
                    if (Mathf.CeilToInt(PlayerCurrency / 10) > TurnAroundValue)
                    {
                        BottomPourValue = Mathf.CeilToInt(PlayerCurrency / 10);
                        Canvas_Main.instance().OpenHintLine(NameText.text + Singleton<DataManager>.Instance.languageModles["1716"].getContent(Singleton<DataManager>.Instance.language) + BottomPourValue.ToString(), "");
                    }
                    else
                    {
                        BottomPourValue = TurnAroundValue;
                    }

                    break;
                case ConstPara.CardType.Straight:
                    // Straight and SameColorStraight both bet an eighth of the stack, rounded up,
                    // using the same raise rule.
                    if (Mathf.CeilToInt(PlayerCurrency / 8) > TurnAroundValue)
                    {
                        BottomPourValue = Mathf.CeilToInt(PlayerCurrency / 8);
                        Canvas_Main.instance().OpenHintLine(NameText.text + Singleton<DataManager>.Instance.languageModles["1716"].getContent(Singleton<DataManager>.Instance.language) + BottomPourValue.ToString(), "");
                    }
                    else
                    {
                        BottomPourValue = TurnAroundValue;
                    }
                    break;
                case ConstPara.CardType.SameColorStraight:
                    if (Mathf.CeilToInt(PlayerCurrency / 8) > TurnAroundValue)
                    {
                        BottomPourValue = Mathf.CeilToInt(PlayerCurrency / 8);
                        Canvas_Main.instance().OpenHintLine(NameText.text + Singleton<DataManager>.Instance.languageModles["1716"].getContent(Singleton<DataManager>.Instance.language) + BottomPourValue.ToString(), "");
                    }
                    else
                    {
                        BottomPourValue = TurnAroundValue;
                    }
                    break;
                case ConstPara.CardType.GoldenFlower:

                    // The strongest hand goes all-in, with fractions of currency dropped by the
                    // cast.
                    BottomPourValue = (int)PlayerCurrency;
                    Canvas_Main.instance().OpenHintLine(NameText.text + Singleton<DataManager>.Instance.languageModles["1821"].getContent(Singleton<DataManager>.Instance.language), "");
                    break;
                default:
                    BottomPourValue = TurnAroundValue;
                    // Any other hand type just pays the base amount.
                    Canvas_Main.instance().OpenHintLine(NameText.text + Singleton<DataManager>.Instance.languageModles["1717"].getContent(Singleton<DataManager>.Instance.language) + BottomPourValue.ToString(), "");

                    break;
            }

            // A raise becomes the new call. A reading NPC divides its bet by ReadIndex using
            // integer division, so the stored call stays in non-read terms. For example, a bet of
            // 124 with ReadIndex 2 sets CallJetton to 62.
            if (BottomPourValue > GoldenFlowerManager.instance().CallJetton)
            {
                if (isRead == true)
                {
                    GoldenFlowerManager.instance().CallJetton = BottomPourValue / GoldenFlowerManager.instance().ReadIndex;
                }
                else
                {
                    GoldenFlowerManager.instance().CallJetton = BottomPourValue;
                }


                GoldenFlowerManager.instance().CallJettonText.text = GoldenFlowerManager.instance().CallJetton.ToString();
            }

        }


        // Paying moves the bet from this seat into the Jackpot and updates both labels. Only the
        // human player's balance is written back to the save.
        if (PlayerCurrency >= BottomPourValue)
        {
            PlayerCurrency -= BottomPourValue;

            if (PlayerType == PlayerType.player)
            {
                Singleton<DataManager>.Instance.save.daoCurrency.setValue(PlayerCurrency, true);
            }
            PlayerValue.text = PlayerCurrency.ToString();

            GoldenFlowerManager.instance().Jackpot += BottomPourValue;
            GoldenFlowerManager.instance().JackpotText.text = GoldenFlowerManager.instance().Jackpot.ToString();

            if (PlayerType == PlayerType.player)
            {
                GoldenFlowerManager.instance().Bet.SetActive(false);
            }

            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "PokerChip", false, 1);
        }
        else
        {
            // A seat that cannot cover its bet is folded through the manager rather than going
            // negative.
            Canvas_Main.instance().OpenHintLine(NameText.text + Singleton<DataManager>.Instance.languageModles["1804"].getContent(Singleton<DataManager>.Instance.language), "");
            GoldenFlowerManager.instance().foldCard(transform);
        }

    }

}
