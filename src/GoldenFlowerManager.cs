/*
 * Runs a three-card betting game between the human Player and the NPC seats in a 2D scene, mostly
 * driven by mouse clicks that Update polls and matches to colliders by name. A hand goes through
 * three stages. BasicsCard takes the ante. GetCard deals, through InsCard or the scripted
 * FirstGame. Then turns alternate: the human raises, follows or folds, and NextGame hands control
 * to coroutines in which NPCs compare hands (ContrastCard) and follow the bet one by one
 * (NPCBet/InvokeBet). Hands are ranked once at deal time by SortPlayerByNumber, which stores a
 * CardType on each CardPlayer; comparisons read that type and fall back to card numbers. Shared
 * fields such as RoundPlayer, RoundIndex, Jackpot, CallJetton and the flags isAI, isBet and
 * isContrast carry state across these calls and delayed coroutines, and JettonClose with
 * CardEnding pays the pot and ends the hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using Game.Model;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GoldenFlowerManager : MonoBehaviour//金花场景
{
    /// <summary>
    /// Taken from this same GameObject in Start; JettonClose reads its sgid when a chapter 3 hand
    /// finishes, so that component must sit beside this script.
    /// </summary>
    FirstPersonScene firstPersonScene;
    public GameObject GamblingHouse;
    public GameObject GamblingParty;

    /// <summary>
    /// InsCard and FirstGame lay cards out by the seat GameObject names Player, NPC_1, NPC_2 and
    /// NPC_3, and DownManager only selects colliders whose name contains NPC.
    /// </summary>
    public Transform[] NPCs;
    public Transform Player;
    public GameObject Card;
    public Text CardsCount;
    public Text CallJettonText;
    /// <summary>
    /// Seat currently highlighted as the comparison target; set by an NPC click in DownManager,
    /// cleared by IsDownNPC(false) and by ContrastCard.
    /// </summary>
    Transform DownNPC;//按下的NPC对象  
    public GameObject BasicsCardBut;//下注金额
    public GameObject GetCardBut;//获取卡牌按钮
    public GameObject ReadCardBut;//读牌按钮
    public GameObject FoldCardBut;//弃牌按钮
    public GameObject ContrastCardBut;//比牌按钮
    public GameObject BottomPourBut;//底牌按钮
    public GameObject CopyBut;//跟随按钮
    public GameObject BottomPourPlane;//加注面板
    public GameObject Bet;//下注按钮
    public GameObject SkipCardBut;//跳过下注按钮
    public GameObject OpenCardBut;//开牌按钮
    /// <summary>
    /// Raise amount being assembled in the raise panel; zeroed whenever BottomPour or ClearValue
    /// runs and capped at the player's currency by DownJetton.
    /// </summary>
    public int BottomPourValue;//底池金额
    public Text BottomPourText;//底池值
    /// <summary>
    /// Sum of antes and raises for the current hand; paid to the winner in JettonClose and zeroed
    /// by GameEnable and AgainGamre.
    /// </summary>
    public int Jackpot;//底池总额
    public Text JackpotText;//
    /// <summary>
    /// Raised when the human clicks compare and cleared at the end of an NPC betting pass in
    /// InvokeBet; while true, NPC clicks are ignored and NextGame skips NPC comparisons.
    /// </summary>
    bool isContrast = false;//NPC是否在比牌
    /// <summary>
    /// Players still holding cards: BasicsCard sets it to 4 and each foldCard lowers it by one, and
    /// ChangeText, SkipCard, foldCard and the coroutines branch on it, with 2 meaning only a
    /// showdown is left.
    /// </summary>
    public int RoundPlayer;//获得牌后的剩余人数
    /// <summary>
    /// Raised on each deal, after each full NPC betting pass and by OpenCard; a value of 1 marks
    /// the first betting turn after the deal.
    /// </summary>
    public int RoundIndex = 0;//轮次
    public Text RoundIndexText;//第几轮
    public Text Explain;//说明
    /// <summary>
    /// Gates the click polling in Update; it becomes true only when the fade in GameChange
    /// completes.
    /// </summary>
    bool isplay = false;//是否开始游戏

    public GameObject RuleText;//规则文本
    public Button RuleReturn;//规则返回箭头

    /// <summary>
    /// True while NPCs act after NextGame; read and fold clicks are ignored until InvokeBet
    /// finishes the pass.
    /// </summary>
    bool isAI;//是否是NPC

    /// <summary>
    /// Index 0 is the normal seat background and index 1 the highlighted one used by IsDownNPC.
    /// </summary>
    public Sprite[] NPCbk;//背景图

    public GameObject Moneys;//收钱面板
    public GameObject ReturnBut;//结束按钮
    public GameObject AgainBut;//再来一局

    /// <summary>
    /// Set after the human follows or raises and cleared after each NPC bet step; foldCard uses it
    /// to choose between continuing NPC play directly and calling NextGame.
    /// </summary>
    bool isBet;//是否已下注

    #region 获取本脚本
    static GoldenFlowerManager _instance;
    public static GoldenFlowerManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        // The last instance to run Awake is the one instance() returns; before any Awake it
        // returns null.
        _instance = this;

    }
    #endregion

    void OnEnable()
    {
        // Runs on every enable, including before the first Start; since the table opens only after
        // the 0.5 s fade in GameChange, the resets in Start still land before GameEnable.
        PlayGameStart();
        GamblingHouse.GetComponent<SpriteRenderer>().sprite = MainManager.instance().getNpcBkByID("14");
    }

    // Start is called before the first frame update
    void Start()
    {
        firstPersonScene = transform.GetComponent<FirstPersonScene>();
        //初始化
        ContrastCardBut.SetActive(false);
        // Every action button starts hidden; ChangeText, BasicsCard, GetCard and IsDownNPC reveal
        // them as the hand advances.
        BottomPourPlane.SetActive(false);
        ReadCardBut.SetActive(false);
        FoldCardBut.SetActive(false);
        Bet.SetActive(false);
        SkipCardBut.SetActive(false);
        GetCardBut.SetActive(false);
        OpenCardBut.SetActive(false);

        // The house view shows first and is swapped for the table view when the fade in GameChange
        // completes.
        GamblingHouse.SetActive(true);
        GamblingParty.SetActive(false);

        // Registered here because Start runs once per component, whereas OnEnable can run many
        // times.
        RuleReturn.onClick.AddListener(() => {
            RuleText.SetActive(false);
        });
        RuleText.SetActive(false);
        Moneys.SetActive(false);
        AgainBut.SetActive(false);
    }

    void GameEnable()
    {
        // Prepares a fresh table: full deck, round labels (RoundPlayer is still 0 on first entry,
        // so ChangeText takes its default branch and clears them), empty pot and the ante button;
        // CallJetton keeps whatever value it holds.
        InitCards();
        CardsCount.text = Cards.Count.ToString();
        ChangeText();
        BasicsCardBut.SetActive(true);
        Jackpot = 0;
        JackpotText.text = Jackpot.ToString();
        CallJettonText.text = CallJetton.ToString();

        // Gives the turn to the human so read and fold clicks are accepted.
        isAI = false;
    }
    public void PlayGameStart()
    {
        // With no stage running the game starts at once; otherwise the start waits for the stage's
        // endStage event.
        if (StageManager.instance().stage == null)
        {
            GameChange();
            return;
        }
        StageManager.instance().endStage += new MainManager.VoidFanction(GameStart);

    }
    public void GameStart(List<object> p)
    {
        GameChange();
        // Unsubscribes itself so one PlayGameStart leads to one GameChange.
        StageManager.instance().endStage -= new MainManager.VoidFanction(GameStart);
    }
    public void GameChange()
    {
        // The player's chips mirror the saved currency each time the table opens, and each
        // deduction below writes back to the save.
        Player.GetComponent<CardPlayer>().PlayerCurrency = DataManager.Instance.save.daoCurrency.getValue();
        Player.GetComponent<CardPlayer>().PlayerValue.text = Player.GetComponent<CardPlayer>().PlayerCurrency.ToString();

        // Below MinFund (40 by default) the table does not open and interactive point 570 is
        // triggered instead.
        if (Player.GetComponent<CardPlayer>().PlayerCurrency >= MinFund)
        {
            SpriteRenderer sp = GamblingHouse.GetComponent<SpriteRenderer>();
            // Fades the house sprite to opaque white over 0.5 s; isplay, the view swap and
            // GameEnable all wait for the tween's completion callback.
            sp.DOColor(new Color(1, 1, 1, 1), 0.5f).OnComplete(delegate
            {
                isplay = true;
                GamblingParty.SetActive(true);
                GamblingHouse.SetActive(false);
                GamblingHouse.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                GameEnable();
            });
        }
        else
        {
            MainManager.instance().additiveTriggerInteractivePoint("570");
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (isplay)
        {
            DownManager();
        }
    }

    /// <summary>
    /// Draw pile: InitCards fills it, SetCard and FirstGame remove dealt cards, and GetCard refills
    /// it when fewer than 12 remain.
    /// </summary>
    List<CardModle> Cards = new List<CardModle>();// 牌组
                                                  /// <summary>
                                                  /// 初始化牌组
                                                  /// </summary>
    public void InitCards()
    {
        // Rebuilds the deck as 13 values of i (14 down to 2) times four values of j (3 down to 0),
        // 52 cards built highest first; getCardImageByName returns the first match in this order.
        Cards.Clear();
        for (int i = 0xE; i > 1; i--)//点数从大往小
        {
            for (int j = 3; j >= 0; j--)//牌型从大往小
            {
                CardModle g = new CardModle(j, i);
                Cards.Add(g);
            }
        }
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "SendPai", false);
    }
    public float MinFund = 40;//最低金额
    /// <summary>
    /// Minimum raise: ConfirmValue lifts it to each accepted raise, JettonClose subtracts it from
    /// the pot in chapter 3, and AgainGamre puts it back to 5.
    /// </summary>
    public int CallJetton = 5;//叫牌最低金额
    /// <summary>
    /// Ante for every seat in BasicsCard; a seat pays only when its currency is strictly above it.
    /// </summary>
    public int BasicsJetton = 15;//底注
    /// <summary>
    /// GetCard sets it to 11 in chapter 3 and to 2 in chapter 4.
    /// </summary>
    public int ReadIndex = 2;//第几轮才可以读牌
    public void DownManager()
    {
        // Handles one left click per frame: converts the screen point to world space and
        // dispatches on the collider's name or tag. The checks are independent ifs, so every rule
        // that matches the hit collider runs.
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 v = Input.mousePosition;
            // Using the camera's distance from z=0 as depth makes ScreenToWorldPoint land on that
            // plane when the camera looks along z.
            v.z = Mathf.Abs(Camera.main.transform.position.z);//获得摄像机的坐标
            // A zero direction turns the raycast into a point test that returns the collider under
            // the cursor, or none.
            RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(v), Vector2.zero, 1000);
            //点击到的NPC对象

            if (raycastHit2D.collider != null && raycastHit2D.collider.name.Contains("NPC") && !Player.GetComponent<CardPlayer>().isOut && !Bet.activeSelf && RoundPlayer > 1 && !isContrast)
            {
                //切换之前的卡池
                if (DownNPC != null)
                {
                    // Selecting an NPC needs the human still in, no pending bet (Bet hidden), at
                    // least two players left and no comparison running; the previous seat is
                    // un-highlighted before the new one is lit.
                    DownNPC.GetComponent<SpriteRenderer>().sprite = NPCbk[0];
                }
                //切换为当前
                DownNPC = raycastHit2D.collider.transform;
                IsDownNPC(true);
            }
            //下注
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "BasicsCard")
            {
                BasicsCard();
            }
            //获取牌
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "GetCard")
            {
                GetCard();
            }
            //看牌
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "ReadCard" && !isAI && !Player.GetComponent<CardPlayer>().isRead)
            {
                // The human may read their own cards once per deal, and not while NPCs are acting.
                ReadCards(Player);
            }
            //弃牌
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "FoldCard" && !isAI)
            {
                // Clears the selection before folding so the compare and skip buttons reset.
                IsDownNPC(false);
                foldCard(Player);
                Player.GetComponent<CardPlayer>().isOut = true;
            }
            //跳过
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "SkipCard")
            {
                SkipCard();
            }
            //比牌
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "ContrastCard")
            {
                // The compare button only shows after an NPC is selected, which supplies DownNPC;
                // the flag blocks further NPC clicks until the NPC betting pass resets it.
                isContrast = true;
                ContrastCard(Player, DownNPC);
            }
            //翻底牌
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "BottomPour")
            {
                BottomPour(true);
            }
            //跟随
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "CopyValue")
            {
                // Follows the current bet via CopyValue; control passes to the NPCs only if the
                // human is still in afterwards.
                Player.GetComponent<CardPlayer>().CopyValue();
                if (!Player.GetComponent<CardPlayer>().isOut)
                {
                    NextGame();
                    isBet = true;
                }

            }
            //加注确定
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "ConfirmValue")
            {
                ConfirmValue();
            }
            //清除金额
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "ClearValue")
            {
                ClearValue();
            }
            //减少金额
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "BottomPourValue")
            {
                ReduceValue();
            }
            //增加金额
            if (raycastHit2D.collider != null && raycastHit2D.collider.tag == "jetton")
            {
                // Chip colliders are matched by tag rather than name, each adding its Jetton value
                // to the raise.
                DownJetton(raycastHit2D.collider.transform);
            }
            //开牌
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "OpenCard")
            {
                OpenCard();
            }
            // A click on empty space drops the NPC selection.
            if (raycastHit2D.collider == null) //点击没有碰撞体则恢复
            {
                IsDownNPC(false);
            }
            //规则
            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "Rule")
            {
                RuleText.SetActive(true);
            }

            if (raycastHit2D.collider != null && raycastHit2D.collider.name == "AgainGamre")
            {
                AgainGamre();
            }
        }

    }
    //选中NPC变成亮色背景
    public void IsDownNPC(bool down)
    {
        if (DownNPC != null)
        {
            // Does nothing when no seat is selected. Selecting swaps the skip button for the
            // compare button and lights the seat with NPCbk[1]; deselecting reverses both and
            // forgets the seat.
            SkipCardBut.SetActive(!down);
            ContrastCardBut.SetActive(down);
            if (down) DownNPC.GetComponent<SpriteRenderer>().sprite = NPCbk[1];
            else DownNPC.GetComponent<SpriteRenderer>().sprite = NPCbk[0];
            if (!down)
            {
                DownNPC = null;
            }
        }
    }
    //底皮下注
    public void BasicsCard()
    {
        for (int i = 0; i < NPCs.Length; i++)
        {
            // NPCs pay the ante into the pot only when holding strictly more than it; with the
            // default 15, an NPC holding exactly 15 pays nothing.
            if (NPCs[i].GetComponent<CardPlayer>().PlayerCurrency > BasicsJetton)
            {
                NPCs[i].GetComponent<CardPlayer>().PlayerCurrency -= BasicsJetton;
                NPCs[i].GetComponent<CardPlayer>().PlayerValue.text = NPCs[i].GetComponent<CardPlayer>().PlayerCurrency.ToString();
                Jackpot += BasicsJetton;
            }
        }
        // The human must also hold more than the ante. Only then does the hand move to dealing,
        // with four players counted and the round counter reset; otherwise a hint appears and the
        // ante button stays.
        if (Player.GetComponent<CardPlayer>().PlayerCurrency > BasicsJetton)
        {
            Player.GetComponent<CardPlayer>().PlayerCurrency -= BasicsJetton;
            // Chips are persisted straight after each deduction.
            DataManager.Instance.save.daoCurrency.setValue(Player.GetComponent<CardPlayer>().PlayerCurrency, true);
            Player.GetComponent<CardPlayer>().PlayerValue.text = Player.GetComponent<CardPlayer>().PlayerCurrency.ToString();
            Jackpot += BasicsJetton;

            BasicsCardBut.SetActive(false);

            GetCardBut.SetActive(true);

            JackpotText.text = Jackpot.ToString();
            RoundPlayer = 4;
            RoundIndex = 0;

            // The money panel shows and the return button hides while a hand is in progress.
            Moneys.SetActive(true);
            ReturnBut.SetActive(false);
        }
        else
        {
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1673"].getContent(DataManager.Instance.language));
        }
    }
    //获得牌
    public void GetCard()
    {
        // BasicsCard reset RoundIndex to 0, so the deal is round 1 and ChangeText shows the Bet
        // button when four players are in.
        RoundIndex++;
        ChangeText();

        GetCardBut.SetActive(false);
        // Four seats take three cards each, so 12 remaining cards are enough for a full deal
        // without a rebuild.
        if (Cards.Count < 12)
        {
            InitCards();
        }

        // Chapter 3 deals a fixed hand and hides the read, fold and raise buttons; chapter 4 deals
        // at random with those buttons shown; any other chapter value deals nothing.
        if (DataManager.Instance.save.chacpter == "3")
        {
            ReadIndex = 11;

            ReadCardBut.SetActive(false);
            FoldCardBut.SetActive(false);
            BottomPourBut.SetActive(false);


            FirstGame(Player);
            for (int i = 0; i < NPCs.Length; i++)
            {
                FirstGame(NPCs[i]);
            }
        }
        else if (DataManager.Instance.save.chacpter == "4")
        {
            ReadIndex = 2;

            ReadCardBut.SetActive(true);
            FoldCardBut.SetActive(true);
            BottomPourBut.SetActive(true);

            InsCard(Player);
            for (int i = 0; i < NPCs.Length; i++)
            {
                InsCard(NPCs[i]);

            }
        }
        // Lights the human's frame to mark their turn.
        Player.GetComponent<CardPlayer>().frame.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "PokerPlaced", false, 1);
        CardsCount.text = Cards.Count.ToString();
    }
    public void ChangeText()
    {
        // The label is prefix text + RoundIndex + suffix text, taken from the language table.
        RoundIndexText.text = DataManager.Instance.languageModles["1663"].getContent(DataManager.Instance.language) + RoundIndex.ToString() + DataManager.Instance.languageModles["1664"].getContent(DataManager.Instance.language);//0 / 4 轮
        // Branches on how many players remain. With 4, the first round asks for a bet and later
        // rounds offer skip. With 3, skip is offered if the human is in. With 2, the open-cards
        // button appears. Any other count clears the labels.
        switch (RoundPlayer)
        {
            case 4:
                if (RoundIndex == 1)
                {
                    Explain.text = DataManager.Instance.languageModles["1665"].getContent(DataManager.Instance.language);//完成下注哦
                    Bet.SetActive(true);
                }
                else
                {
                    Explain.text = DataManager.Instance.languageModles["1666"].getContent(DataManager.Instance.language);//完成更多局哦
                    SkipCardBut.SetActive(true);
                }
                break;
            case 3:
                if (!Player.GetComponent<CardPlayer>().isOut)
                {
                    Explain.text = DataManager.Instance.languageModles["1666"].getContent(DataManager.Instance.language);//完成更多局哦
                    SkipCardBut.SetActive(true);
                }
                break;
            case 2:
                if (!Player.GetComponent<CardPlayer>().isOut)
                {
                    Explain.text = DataManager.Instance.languageModles["1667"].getContent(DataManager.Instance.language);//现在可以碰牌哦
                    OpenCardBut.SetActive(true);
                }
                break;
            default:
                RoundIndexText.text = "";
                Explain.text = "";
                break;
        }

    }
    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="parent"></param>
    public void InsCard(Transform parent)
    {
        // Puts the seat back in play before dealing, so a seat with no currency is still marked in
        // but gets no cards.
        parent.GetComponent<CardPlayer>().isOut = false;
        Transform player = parent.GetComponent<CardPlayer>().CardTranform;

        // Clears the previous hand's card objects from the seat's container.
        if (player.childCount > 0)
        {
            for (int i = 0; i < player.childCount; i++)
            {
                Destroy(player.GetChild(i).gameObject);
            }
        }

        if (parent.GetComponent<CardPlayer>().PlayerCurrency > 0)
        {
            //每个玩家发三张牌
            for (int i = 0; i < 3; i++)
            {
                GameObject Cards = Instantiate(Card, player);
                // Each card is drawn at random and removed from the deck by SetCard.
                Cards.GetComponent<Card>().card = SetCard();
                // Layout depends on the seat's name. The human's row runs along x with spacing 2.
                // NPC_1 and NPC_3 stack along y, rotated 90 and -90 degrees. NPC_2 runs along x,
                // rotated 180. All cards use 0.6 scale.
                switch (parent.name)
                {
                    case "Player":
                        Cards.transform.localPosition += new Vector3(2 * i, 0, 0);
                        Cards.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        // The human starts each deal unread; NPC seats call CardPlayerRead
                        // instead.
                        parent.GetComponent<CardPlayer>().isRead = false;
                        break;
                    case "NPC_1":
                        Cards.transform.localPosition += new Vector3(0, 1.9f * i, 0);
                        Cards.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        Cards.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        parent.GetComponent<CardPlayer>().CardPlayerRead();
                        break;
                    case "NPC_2":
                        Cards.transform.localPosition += new Vector3(1.9f * i, 0, 0);
                        Cards.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        Cards.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                        parent.GetComponent<CardPlayer>().CardPlayerRead();
                        break;
                    case "NPC_3":
                        Cards.transform.localPosition += new Vector3(0, 1.9f * i, 0);
                        Cards.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        Cards.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                        parent.GetComponent<CardPlayer>().CardPlayerRead();
                        break;
                    default:
                        break;
                }
            }
            //排序
            SortPlayerByNumber(player);
        }
    }
    //弃牌
    public void foldCard(Transform parent)
    {
        // The fold is counted first because the branches below and in InvokefoldCard read
        // RoundPlayer.
        RoundPlayer--;
        if (parent.GetComponent<CardPlayer>().CardTranform.childCount > 0)
        {
            for (int i = 0; i < parent.GetComponent<CardPlayer>().CardTranform.childCount; i++)
            {
                // Cards are hidden, not destroyed, so CardEnding can show them again.
                parent.GetComponent<CardPlayer>().CardTranform.GetChild(i).gameObject.SetActive(false);
            }
        }
        frameChange(parent, false);
        parent.GetComponent<SpriteRenderer>().sprite = NPCbk[0];
        parent.GetComponent<CardPlayer>().isOut = true;
        // CardType None takes the seat out of hand ranking.
        parent.GetComponent<CardPlayer>().CardType = ConstPara.CardType.None;
        // When the human folds, every action button hides and isRead is set, which lets later NPC
        // comparisons reveal NPC cards.
        if (parent.GetComponent<CardPlayer>().PlayerType == PlayerType.player)
        {
            ReadCardBut.SetActive(false);
            FoldCardBut.SetActive(false);
            Bet.SetActive(false);
            ContrastCardBut.SetActive(false);
            SkipCardBut.SetActive(false);
            OpenCardBut.SetActive(false);
            parent.GetComponent<CardPlayer>().isRead = true;
            // With others still playing, the NPCs take over. If the human already bet, play
            // continues directly: after a compare the NPCs just bet, otherwise they compare again
            // first. If the human had not bet, NextGame starts the NPC turn.
            if (RoundPlayer > 1)
            {
                if (isBet)
                {
                    if (isContrast)
                    {
                        StartCoroutine(InvokeAIBet());
                    }
                    else
                    {
                        NPCPlayGame();
                    }
                }
                else
                {
                    NextGame();
                }

            }
            else if (RoundPlayer == 1)
            {
                // When the human's fold leaves one player, that NPC takes the pot and every hand
                // is shown.
                for (int i = 0; i < NPCs.Length; i++)
                {
                    if (NPCs[i].GetComponent<CardPlayer>().isOut == false)
                    {
                        JettonClose(NPCs[i]);
                        CardEnding(NPCs[i]);
                    }
                }
            }
        }
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "PokerPlaced", false, 1);
    }

    //更换牌
    public CardModle SetCard()
    {
        // Returns null on an empty deck; otherwise picks a uniform index (int Random.Range
        // excludes the upper bound) and removes that card so it cannot be dealt twice.
        if (Cards.Count <= 0) { return null; }
        int v = UnityEngine.Random.Range(0, Cards.Count);
        CardModle card = Cards[v];
        Cards.RemoveAt(v);
        return card;
    }

    //看牌
    public void ReadCards(Transform who)
    {
        // Turns on each card's BK object and marks the seat read; a seat without cards is left
        // unchanged and no sound plays.
        if (who.GetComponent<CardPlayer>().CardTranform.childCount > 0)
        {
            for (int i = 0; i < who.GetComponent<CardPlayer>().CardTranform.childCount; i++)
            {
                who.GetComponent<CardPlayer>().CardTranform.GetChild(i).GetComponent<Card>().BK.SetActive(true);
            }
            who.GetComponent<CardPlayer>().isRead = true;
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "PokerFlip", false, 1);
        }
    }
    //跳过
    public void SkipCard()
    {
        // Acts only while more than two players are counted; otherwise it does nothing, leaving
        // ChangeText's open-cards path.
        if (RoundPlayer > 2)
        {
            SkipCardBut.SetActive(false);
            Bet.SetActive(true);
            Explain.text = DataManager.Instance.languageModles["1665"].getContent(DataManager.Instance.language);//完成下注哦
        }
    }
    //比牌
    public void ContrastCard(Transform player, Transform npc)
    {
        // Either argument may be an NPC: NPCPlayGame and OpenCard compare two NPCs, while
        // DownManager compares the human with the selected seat; the first argument is the
        // challenger throughout.
        DownNPC = null;
        ContrastCardBut.SetActive(false);
        frameChange(player, true);
        frameChange(npc, true);
        // Hands are compared by the numeric value of their CardType, so which type wins follows
        // the declaration order of that enum.
        int pNum = (int)player.GetComponent<CardPlayer>().CardType;
        int nNum = (int)npc.GetComponent<CardPlayer>().CardType;
        if (pNum > nNum)
        {
            //NPC 输
            Canvas_Main.instance().OpenHintLine(player.GetComponent<CardPlayer>().NameText.text + npc.GetComponent<CardPlayer>().NameText.text + DataManager.Instance.languageModles["1719"].getContent(DataManager.Instance.language) + " , " + player.GetComponent<CardPlayer>().NameText.text + DataManager.Instance.languageModles["1744"].getContent(DataManager.Instance.language));
            // NPC cards are revealed only once the human's isRead is set; the losing NPC folds one
            // second later.
            if (Player.GetComponent<CardPlayer>().isRead)
            {
                ReadCards(npc);
            }
            StartCoroutine(InvokefoldCard(npc, player));
            // A human win offers the Bet button again, since the loser's delayed fold has not yet
            // lowered RoundPlayer.
            if (player.GetComponent<CardPlayer>().PlayerType == PlayerType.player)
            {
                SkipCard();
            }
        }
        else if (pNum < nNum)
        {
            Canvas_Main.instance().OpenHintLine(player.GetComponent<CardPlayer>().NameText.text + npc.GetComponent<CardPlayer>().NameText.text + DataManager.Instance.languageModles["1719"].getContent(DataManager.Instance.language) + " , " + npc.GetComponent<CardPlayer>().NameText.text + DataManager.Instance.languageModles["1744"].getContent(DataManager.Instance.language));
            // player 输
            if (player.GetComponent<CardPlayer>().PlayerType == PlayerType.player)
            {
                // A losing human is marked out at once and sees both hands.
                Player.GetComponent<CardPlayer>().isOut = true;
                ReadCards(npc);
                ReadCards(player);
            }
            else
            {
                if (Player.GetComponent<CardPlayer>().isRead)
                {
                    ReadCards(npc);
                }
                if (Player.GetComponent<CardPlayer>().isRead)
                {
                    ReadCards(player);
                }
            }
            // Here the challenger loses; InvokefoldCard folds it a second later and may pay the
            // winner.
            StartCoroutine(InvokefoldCard(player, npc));
        }
        else if (pNum == nNum)// 牌型相同，点数比较      
        {
            // For the same hand type, cards are compared position by position, and
            // SortPlayerByNumber left each hand pair-first or else highest-first. The first
            // differing number decides: 12-9-4 beats 12-8-7 at the second card. If all three
            // match, nobody folds.
            for (int i = 0; i < player.GetComponent<CardPlayer>().CardTranform.childCount; i++)
            {
                if (player.GetComponent<CardPlayer>().CardTranform.GetChild(i).GetComponent<Card>().card.number != npc.GetComponent<CardPlayer>().CardTranform.GetChild(i).GetComponent<Card>().card.number)
                {
                    NumberDetermination(player.GetComponent<CardPlayer>().CardTranform.GetChild(i), npc.GetComponent<CardPlayer>().CardTranform.GetChild(i));
                    break;
                }
            }
        }
    }
    public IEnumerator InvokefoldCard(Transform npc, Transform npcframe)//NPC弃牌
    {
        // A one second pause lets the comparison hint show before the loser (first argument)
        // folds. The winner's highlight then clears, and if fewer than two players remain, the
        // winner is paid and every hand is shown.
        yield return new WaitForSeconds(1);
        foldCard(npc);
        frameChange(npcframe, false);
        npcframe.GetComponent<SpriteRenderer>().sprite = NPCbk[0];

        if (RoundPlayer < 2)
        {
            JettonClose(npcframe);
            CardEnding(npcframe);
        }
    }
    //头像背景图切换
    public void frameChange(Transform frameParent, bool ison)
    {
        // Turns a seat's turn frame on or off to mark who is acting or comparing.
        frameParent.GetComponent<CardPlayer>().frame.SetActive(ison);
    }
    //牌点对比  player = 自己的牌点数  npc = NPC的牌点数
    public void NumberDetermination(Transform player, Transform npc)
    {
        // The arguments are single card transforms; each seat is found with GetComponentInParent,
        // so cards must sit under their CardPlayer. ContrastCard calls this only on differing
        // numbers, and the outcome mirrors it: the lower card's seat folds after a second.
        int p = player.GetComponent<Card>().card.number;
        int n = npc.GetComponent<Card>().card.number;
        // 点数大的玩家赢
        if (p > n)
        {
            if (Player.GetComponent<CardPlayer>().isRead)
            {
                ReadCards(npc.GetComponentInParent<CardPlayer>().transform);
            }
            StartCoroutine(InvokefoldCard(npc.GetComponentInParent<CardPlayer>().transform, player.GetComponentInParent<CardPlayer>().transform));
            if (player.GetComponentInParent<CardPlayer>().PlayerType == PlayerType.player)
            {
                // A human win shows a hint and offers the bet again.
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1668"].getContent(DataManager.Instance.language));
                SkipCard();
            }
        }
        else if (p < n)
        {
            // 点数小的玩家输
            if (player.GetComponentInParent<CardPlayer>().PlayerType == PlayerType.player)
            {
                Player.GetComponent<CardPlayer>().isOut = true;
                ReadCards(npc.GetComponentInParent<CardPlayer>().transform);
                ReadCards(player.GetComponentInParent<CardPlayer>().transform);
            }
            else
            {
                if (Player.GetComponent<CardPlayer>().isRead)
                {
                    ReadCards(npc.GetComponentInParent<CardPlayer>().transform);
                }
                if (Player.GetComponent<CardPlayer>().isRead)
                {
                    ReadCards(player.GetComponentInParent<CardPlayer>().transform);
                }
            }
            StartCoroutine(InvokefoldCard(player.GetComponentInParent<CardPlayer>().transform, npc.GetComponentInParent<CardPlayer>().transform));
        }
    }

    //排序
    public void SortPlayerByNumber(Transform player)
    {
        // Reads exactly the first three children, so the container needs at least three cards.
        // Their original slots are kept so the pair branch can put cards back into fixed
        // positions.
        Vector3 v1 = player.GetChild(0).localPosition;
        Vector3 v2 = player.GetChild(1).localPosition;
        Vector3 v3 = player.GetChild(2).localPosition;
        // Bubble sort by number, highest first, swapping both local positions and sibling order;
        // for example 5,9,9 becomes 9,5,9 and then 9,9,5.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3 - i - 1; j++)
            {
                if (player.GetChild(j).GetComponent<Card>().card.number < player.GetChild(j + 1).GetComponent<Card>().card.number)
                {
                    Vector3 item = player.GetChild(j).localPosition;
                    player.GetChild(j).localPosition = player.GetChild(j + 1).localPosition;
                    player.GetChild(j + 1).localPosition = item;
                    player.GetChild(j + 1).SetSiblingIndex(j);
                }
                else if (player.GetChild(j).GetComponent<Card>().card.number == player.GetChild(j + 1).GetComponent<Card>().card.number)
                {
                    // On any equal neighbours, the pair moves to children 0 and 1 and the three
                    // cards snap back to the saved slots in order. A third equal card makes
                    // GoldenFlower, otherwise TwoCard. For example, 9,5,9 sorts to 9,9,5 and is a
                    // TwoCard.
                    player.GetChild(j).SetSiblingIndex(0);
                    player.GetChild(j + 1).SetSiblingIndex(1);
                    player.GetChild(0).localPosition = v1;
                    player.GetChild(1).localPosition = v2;
                    player.GetChild(2).localPosition = v3;
                    if (player.GetChild(0).GetComponent<Card>().card.number == player.GetChild(2).GetComponent<Card>().card.number)
                    {
                        Debug.Log("金花");
                        player.GetComponentInParent<CardPlayer>().CardType = ConstPara.CardType.GoldenFlower;
                    }
                    else
                    {
                        Debug.Log("对子");
                        player.GetComponentInParent<CardPlayer>().CardType = ConstPara.CardType.TwoCard;
                    }
                    // Pairs and three-of-a-kind return here and are never tested for straights or
                    // flowers.
                    return;
                }
            }
        }
        //一二三   点数相同换下一个 3个都一样为同花     前三相同为豹子     买花色相同为顺子      剩下的就是单张
        if ((player.GetChild(1).GetComponent<Card>().card.number + 1) == player.GetChild(0).GetComponent<Card>().card.number && (player.GetChild(1).GetComponent<Card>().card.number - 1) == player.GetChild(2).GetComponent<Card>().card.number)
        {
            // Reached only with three distinct numbers in descending order, where consecutive
            // numbers such as 8,7,6 form a straight and a shared flower upgrades it. 14 counts
            // only at the top, so 14,13,12 qualifies and 14,3,2 does not.
            if (SortByFlower(player))
            {
                Debug.Log("同花顺");
                player.GetComponentInParent<CardPlayer>().CardType = ConstPara.CardType.SameColorStraight;
            }
            else
            {
                Debug.Log("顺子");
                player.GetComponentInParent<CardPlayer>().CardType = ConstPara.CardType.Straight;
            }

        }
        else
        {
            // Non-consecutive distinct numbers give SameColor when all flowers match and Scatter
            // otherwise.
            if (SortByFlower(player))
            {
                Debug.Log("同花");
                player.GetComponentInParent<CardPlayer>().CardType = ConstPara.CardType.SameColor;
            }
            else
            {
                player.GetComponentInParent<CardPlayer>().CardType = ConstPara.CardType.Scatter;
                Debug.Log("单张");
            }
        }


    }
    //判断同花
    public bool SortByFlower(Transform player)
    {
        // Compares every child's flower with child 0's; returns true only when all match, and also
        // when there are fewer than two children.
        for (int i = 1; i < player.childCount; i++)
        {
            if (player.GetChild(i).GetComponent<Card>().card.flower != player.GetChild(0).GetComponent<Card>().card.flower)
            {
                return false;
            }
        }
        return true;
    }
    //点击翻底牌
    public void BottomPour(bool isdown)
    {
        // Opening the raise panel (true) hides read and fold and zeroes the amount; closing it
        // (false) brings them back. Bet is hidden either way.
        Bet.SetActive(false);
        ReadCardBut.SetActive(!isdown);
        FoldCardBut.SetActive(!isdown);
        BottomPourPlane.SetActive(isdown);
        BottomPourValue = 0;
        BottomPourText.text = BottomPourValue.ToString();
    }
    //底池金额增加
    public void ConfirmValue()
    {
        // A raise must reach CallJetton and be affordable. An accepted raise moves chips to the
        // pot, saves, and becomes the new minimum: with CallJetton 5, a raise of 20 makes later
        // raises start at 20.
        if (BottomPourValue >= CallJetton)
        {
            if (Player.GetComponent<CardPlayer>().PlayerCurrency >= BottomPourValue)
            {
                Jackpot += BottomPourValue;
                Player.GetComponent<CardPlayer>().PlayerCurrency -= BottomPourValue;
                DataManager.Instance.save.daoCurrency.setValue(Player.GetComponent<CardPlayer>().PlayerCurrency, true);
                JackpotText.text = Jackpot.ToString();
                Player.GetComponent<CardPlayer>().PlayerValue.text = Player.GetComponent<CardPlayer>().PlayerCurrency.ToString();
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "PokerChip", false, 1);
                CallJetton = BottomPourValue;
                CallJettonText.text = CallJetton.ToString();

                BottomPour(false);

                //自己随机叫牌后 暂时设置为NPC 随机发起比牌/*自己发起比牌（X）*/
                NextGame();
                isBet = true;
            }
            else
            {
                // An unaffordable raise folds the human.
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1669"].getContent(DataManager.Instance.language));
                BottomPour(false);
                foldCard(Player);
            }
        }
        else
        {
            // Below the minimum, the hint names it. The human is folded only if they cannot afford
            // the minimum at all; otherwise they can try again.
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1822"].getContent(DataManager.Instance.language) + CallJetton.ToString());
            if (Player.GetComponent<CardPlayer>().PlayerCurrency < CallJetton)
            {
                BottomPour(false);
                foldCard(Player);
            }
        }

    }
    //下注按钮后  切换AI操作
    public void NextGame()
    {
        // Blocks human read and fold clicks until InvokeBet ends the NPC pass.
        isAI = true;
        /*自己点击进行比牌*/
        if (isContrast)
        {
            // After a human compare, or on the first round, NPCs just bet two seconds later; in
            // later rounds NPCPlayGame has them compare hands first.
            StartCoroutine(InvokeAIBet());
        }
        else
        {
            if (RoundIndex == 1)
            {
                StartCoroutine(InvokeAIBet());
            }
            else
            {
                NPCPlayGame();
            }
        }
        // The human's frame is off while NPCs act; InvokeBet turns it back on.
        if (!Player.GetComponent<CardPlayer>().isOut)
        {
            Player.GetComponent<CardPlayer>().frame.SetActive(false);
        }

    }
    //清除加注池
    public void ClearValue()
    {
        BottomPourValue = 0;
        BottomPourText.text = BottomPourValue.ToString();
    }
    //减少加注池
    public void ReduceValue()
    {
        if (BottomPourValue > 0)
        {
            // Steps down by 5 only while the amount is positive.
            BottomPourValue -= 5;
        }
        BottomPourText.text = BottomPourValue.ToString();
    }
    //放置筹码
    public void DownJetton(Transform jetton)
    {
        // A JettonValue of -1 stakes all current chips. Other chips add their value, capped at the
        // player's currency: with 30 held and 25 staged, a 10 chip gives 30.
        if (jetton.GetComponent<Jetton>().JettonValue == -1)
        {
            BottomPourValue = (int)Player.GetComponent<CardPlayer>().PlayerCurrency;
        }
        else
        {
            BottomPourValue += jetton.GetComponent<Jetton>().JettonValue;
            if (BottomPourValue >= Player.GetComponent<CardPlayer>().PlayerCurrency)
            {
                BottomPourValue = (int)Player.GetComponent<CardPlayer>().PlayerCurrency;
            }
        }
        BottomPourText.text = BottomPourValue.ToString();
    }
    //NPC切换 进行操作
    public void NPCPlayGame()
    {
        // Collects the NPCs still in. With two, they compare. With more, the first compares
        // against a random other if it has read its hand; otherwise the second and third compare.
        // With fewer than two no comparison runs, but the betting pass below is still scheduled.
        List<Transform> NPClist = new List<Transform>();
        for (int i = 0; i < NPCs.Length; i++)
        {
            if (NPCs[i].GetComponent<CardPlayer>().isOut == false)
            {
                NPClist.Add(NPCs[i]);
            }
        }
        if (NPClist.Count == 2)
        {
            // NPC hands are shown to the human only once the human's isRead is set.
            if (Player.GetComponent<CardPlayer>().isRead)
            {
                ReadCards(NPClist[0]);
            }
            if (Player.GetComponent<CardPlayer>().isRead)
            {
                ReadCards(NPClist[1]);
            }

            ContrastCard(NPClist[0], NPClist[1]);
        }
        else if (NPClist.Count > 2)
        {
            if (NPClist[0].GetComponent<CardPlayer>().isRead)
            {
                // Random.Range(1, Count) picks an index from 1 to Count-1, so the first NPC never
                // faces itself.
                ContrastCard(NPClist[0], NPClist[UnityEngine.Random.Range(1, NPClist.Count)]);
            }
            else
            {
                ContrastCard(NPClist[1], NPClist[2]);
            }

        }
        // Betting starts two seconds later, after the one second fold of any comparison, so the
        // loser is no longer counted.
        StartCoroutine(InvokeAIBet());
    }
    public IEnumerator InvokeAIBet()
    {
        yield return new WaitForSeconds(2);
        NPCPlayBet();
    }
    //NPC下注
    public void NPCPlayBet()
    {
        // Only NPCs still in take part in the betting pass.
        List<Transform> NPclist = new List<Transform>();
        for (int i = 0; i < NPCs.Length; i++)
        {
            if (NPCs[i].GetComponent<CardPlayer>().isOut == false)
            {
                NPclist.Add(NPCs[i]);
            }
        }
        if (NPclist.Count > 0)
        {
            NPCBet(NPclist);
        }
    }
    /// <summary>
    /// Shared cursor into the list passed between NPCBet and InvokeBet; -1 means no pass is
    /// running.
    /// </summary>
    int npccount = -1;//NPC循环
    public void NPCBet(List<Transform> npcs)
    {
        // Advances to the next NPC and highlights it; InvokeBet acts two seconds later and
        // recurses until the list ends, so three NPCs take six seconds.
        npccount++;
        frameChange(npcs[npccount], true);
        StartCoroutine(InvokeBet(npcs));
    }
    public IEnumerator InvokeBet(List<Transform> npcs)
    {
        yield return new WaitForSeconds(2);
        frameChange(npcs[npccount], false);
        // Each NPC follows the bet via CopyValue.
        npcs[npccount].GetComponent<CardPlayer>().CopyValue();
        if (npccount < npcs.Count - 1)
        {
            NPCBet(npcs);
        }
        else
        {
            // At the end of the pass the cursor resets, a new round starts and the compare flag
            // clears.
            npccount = -1;
            //NPC选择下注
            RoundIndex++;
            ChangeText();
            isContrast = false;
            // If the human is out, NPCs keep playing alone until two remain, then cards are
            // opened. Otherwise the turn returns to the human, who wins the pot if everyone else
            // has folded.
            if (Player.GetComponent<CardPlayer>().isOut)
            {
                if (RoundPlayer > 2)
                {
                    NPCPlayGame();
                }
                else
                {
                    OpenCard();
                }
            }
            else
            {
                Player.GetComponent<CardPlayer>().frame.SetActive(true);
                if (RoundPlayer < 2)
                {
                    JettonClose(Player);
                    CardEnding(Player);
                }
            }
            // Human read and fold clicks are accepted again.
            isAI = false;
        }
        // Cleared after every NPC step, not only at the end of the pass.
        isBet = false;

    }
    //开牌
    public void OpenCard()
    {
        // The showdown counts as a new round and hides the human's actions. With two or more NPCs
        // still in, the first two are revealed and compared; with exactly one, the human faces it.
        // The loser folds through ContrastCard's delayed fold.
        RoundIndex++;
        ChangeText();
        OpenCardBut.SetActive(false);
        ReadCardBut.SetActive(false);
        FoldCardBut.SetActive(false);

        List<Transform> NPClist = new List<Transform>();
        for (int i = 0; i < NPCs.Length; i++)
        {
            if (NPCs[i].GetComponent<CardPlayer>().isOut == false)
            {
                NPClist.Add(NPCs[i]);
            }
        }

        if (NPClist.Count > 1)
        {
            ReadCards(NPClist[0]);
            ReadCards(NPClist[1]);
            ContrastCard(NPClist[0], NPClist[1]);
        }
        else if (NPClist.Count == 1)
        {
            ReadCards(Player);
            ReadCards(NPClist[0]);
            ContrastCard(Player, NPClist[0]);
        }

    }
    //生成收完金额界面
    public void JettonClose(Transform player)
    {
        // Pays the pot to the given seat. In chapter 3 the seat gets the pot minus the current
        // CallJetton, the human's chips are raised to at least 400 whoever won, and the scene is
        // finished through GameManager. In chapter 4 the full pot is paid and the replay and
        // return buttons appear.
        if (DataManager.Instance.save.chacpter == "3")
        {
            player.GetComponent<CardPlayer>().PlayerCurrency += Jackpot - CallJetton;
            BasicsCardBut.SetActive(false);

            if (Player.GetComponent<CardPlayer>().PlayerCurrency < 400)
            {
                Player.GetComponent<CardPlayer>().PlayerCurrency = 400;
            }
            GameManager.instance().FinishGame(firstPersonScene.sgid, false);
        }
        else if (DataManager.Instance.save.chacpter == "4")
        {
            player.GetComponent<CardPlayer>().PlayerCurrency += Jackpot;
            AgainBut.SetActive(true);
            ReturnBut.SetActive(true);
        }

        player.GetComponent<CardPlayer>().PlayerValue.text = player.GetComponent<CardPlayer>().PlayerCurrency.ToString();

        // Only the human's chips go to the save; the whole game is then autosaved.
        if (player.GetComponent<CardPlayer>().PlayerType == PlayerType.player)
        {
            DataManager.Instance.save.daoCurrency.setValue(player.GetComponent<CardPlayer>().PlayerCurrency, true);
        }
        MainManager.instance().autoSaveData();

    }
    //最后一名玩家牌全部显示
    public void CardEnding(Transform player)
    {
        // Reactivates and reveals every card, including folded hands hidden by foldCard, then
        // shows the given seat's name and the win text; the argument is used only for that name.
        for (int i = 0; i < NPCs.Length; i++)
        {
            if (NPCs[i].GetComponent<CardPlayer>().CardTranform.childCount > 0)
            {
                for (int j = 0; j < NPCs[i].GetComponent<CardPlayer>().CardTranform.childCount; j++)
                {
                    NPCs[i].GetComponent<CardPlayer>().CardTranform.GetChild(j).gameObject.SetActive(true);
                    NPCs[i].GetComponent<CardPlayer>().CardTranform.GetChild(j).GetComponent<Card>().BK.SetActive(true);
                }
            }
        }
        if (Player.GetComponent<CardPlayer>().CardTranform.childCount > 0)
        {
            for (int j = 0; j < Player.GetComponent<CardPlayer>().CardTranform.childCount; j++)
            {
                Player.GetComponent<CardPlayer>().CardTranform.GetChild(j).gameObject.SetActive(true);
                Player.GetComponent<CardPlayer>().CardTranform.GetChild(j).GetComponent<Card>().BK.SetActive(true);
            }
        }
        RoundIndexText.text = player.GetComponent<CardPlayer>().NameText.text;
        Explain.text = DataManager.Instance.languageModles["1744"].getContent(DataManager.Instance.language);
    }

    public void AgainGamre()
    {
        // Resets for another hand: ante button back, pot 0, minimum raise 5, human back in, all
        // card objects destroyed. RoundPlayer and the deck are left as they are, because
        // BasicsCard resets the count and GetCard rebuilds a short deck.
        AgainBut.SetActive(false);
        BasicsCardBut.SetActive(true);
        Moneys.SetActive(false);
        Jackpot = 0;
        CallJetton = 5;
        CallJettonText.text = CallJetton.ToString();
        JackpotText.text = Jackpot.ToString();
        Player.GetComponent<CardPlayer>().isOut = false;
        Player.GetComponent<CardPlayer>().frame.SetActive(false);
        if (Player.GetComponent<CardPlayer>().CardTranform.childCount > 0)
        {
            for (int j = 0; j < Player.GetComponent<CardPlayer>().CardTranform.childCount; j++)
            {
                Destroy(Player.GetComponent<CardPlayer>().CardTranform.GetChild(j).gameObject);
            }
        }
        for (int i = 0; i < NPCs.Length; i++)
        {
            if (NPCs[i].GetComponent<CardPlayer>().CardTranform.childCount > 0)
            {
                for (int j = 0; j < NPCs[i].GetComponent<CardPlayer>().CardTranform.childCount; j++)
                {
                    Destroy(NPCs[i].GetComponent<CardPlayer>().CardTranform.GetChild(j).gameObject);
                }
            }
            // NPCs below 200 chips get new funds through RangeMoney.
            if (NPCs[i].GetComponent<CardPlayer>().PlayerCurrency < 200)
            {
                NPCs[i].GetComponent<CardPlayer>().RangeMoney();
            }
        }
        RoundIndexText.text = "";
        Explain.text = "";
    }

    public void FirstGame(Transform parent)
    {
        // Fixed deal used in chapter 3; like InsCard, it resets the seat and clears old cards, but
        // it looks cards up by number instead of drawing at random.
        parent.GetComponent<CardPlayer>().isOut = false;
        Transform player = parent.GetComponent<CardPlayer>().CardTranform;

        if (player.childCount > 0)
        {
            for (int i = 0; i < player.childCount; i++)
            {
                Destroy(player.GetChild(i).gameObject);
            }
        }

        if (parent.GetComponent<CardPlayer>().PlayerCurrency > 0)
        {
            //每个玩家发三张牌
            for (int i = 0; i < 3; i++)
            {
                switch (parent.name)
                {
                    case "Player":
                        GameObject Cards = Instantiate(Card, player);
                        // getCardImageByName returns the first deck card with that number, and
                        // removing it lets the next lookup find another, so the human ends with
                        // three cards numbered 14, which SortPlayerByNumber rates GoldenFlower.
                        Cards.GetComponent<Card>().card = getCardImageByName(14);
                        this.Cards.Remove(Cards.GetComponent<Card>().card);
                        Cards.transform.localPosition += new Vector3(2 * i, 0, 0);
                        Cards.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        parent.GetComponent<CardPlayer>().isRead = false;
                        break;
                    case "NPC_1":
                        GameObject Cards1 = Instantiate(Card, player);
                        switch (i)
                        {
                            case 0:
                                // NPC_1 gets 13, 13 and 6, a TwoCard; NPC_2 gets 8, 9 and 10,
                                // consecutive numbers; NPC_3 gets 2, 4 and 8, non-consecutive.
                                Cards1.GetComponent<Card>().card = getCardImageByName(13);
                                break;
                            case 1:
                                Cards1.GetComponent<Card>().card = getCardImageByName(13);
                                break;
                            case 2:
                                Cards1.GetComponent<Card>().card = getCardImageByName(6);
                                break;
                        }
                        this.Cards.Remove(Cards1.GetComponent<Card>().card);
                        Cards1.transform.localPosition += new Vector3(0, 2f * i, 0);
                        Cards1.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        Cards1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        // NPCs are marked read in this deal, which steers the choice of comparison
                        // in NPCPlayGame.
                        parent.GetComponent<CardPlayer>().isRead = true;
                        break;
                    case "NPC_2":
                        GameObject Cards2 = Instantiate(Card, player);
                        switch (i)
                        {
                            case 0:
                                Cards2.GetComponent<Card>().card = getCardImageByName(8);
                                break;
                            case 1:
                                Cards2.GetComponent<Card>().card = getCardImageByName(9);
                                break;
                            case 2:
                                Cards2.GetComponent<Card>().card = getCardImageByName(10);
                                break;
                        }
                        this.Cards.Remove(Cards2.GetComponent<Card>().card);
                        Cards2.transform.localPosition += new Vector3(2f * i, 0, 0);
                        Cards2.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        Cards2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                        parent.GetComponent<CardPlayer>().isRead = true;
                        break;
                    case "NPC_3":
                        GameObject Cards3 = Instantiate(Card, player);
                        switch (i)
                        {
                            case 0:
                                Cards3.GetComponent<Card>().card = getCardImageByName(2);
                                break;
                            case 1:
                                Cards3.GetComponent<Card>().card = getCardImageByName(4);
                                break;
                            case 2:
                                Cards3.GetComponent<Card>().card = getCardImageByName(8);
                                break;
                        }
                        this.Cards.Remove(Cards3.GetComponent<Card>().card);
                        Cards3.transform.localPosition += new Vector3(0, 2f * i, 0);
                        Cards3.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                        Cards3.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                        parent.GetComponent<CardPlayer>().isRead = true;
                        break;
                    default:
                        break;
                }
            }
            SortPlayerByNumber(player);
        }
    }
    public CardModle getCardImageByName(int number)
    {
        // Linear search in deck order; returns null when no card with that number remains, and
        // does not remove the card itself.
        foreach (var item in Cards)
        {
            if (item.number == number)
            {
                return item;
            }
        }
        return null;
    }

}
