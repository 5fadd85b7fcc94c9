/*
 * Plays the Golden Flower card game by clicks on a table built in code. LoadTable boots a new save
 * in chapter 3, builds an inactive card prefab, four seats and the buttons, and ticks 30 frames.
 * Hand puts three cards under a holder and runs SortPlayerByNumber, which sets CardType on the
 * holder's parent's CardPlayer. The full game test antes and deals, then follows the call and
 * compares against each table player in turn, and checks the money, the save and the next
 * interaction point. The other two tests use Hand to check how hand types are read and that two
 * equal hands compare without an error.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M7 Golden Flower cards: in chapter 3 the deal is fixed (the player holds three aces); ante, deal, follow and
    // compare hands with each table player until the last one folds, and the pot is won.
    public class GoldenFlowerTests : HostTest
    {
        /// <summary>
        /// Each button is a collider at (x, -4), so a click at its screen point hits it.
        /// </summary>
        static GameObject Button(string name, float x, Transform parent = null)
        {
            var go = new GameObject(name, typeof(BoxCollider2D));
            go.transform.SetParent(parent);
            go.transform.position = new Vector3(x, -4, 0);
            return go;
        }

        static Transform Seat(string name, PlayerType type, float x, float money)
        {
            var go = new GameObject(name, typeof(SpriteRenderer), typeof(CardPlayer));
            // Only the table players get a collider, since a seat is clicked to choose whom to
            // compare with.
            if (type != PlayerType.player) go.AddComponent<BoxCollider2D>();
            go.transform.position = new Vector3(x, 3, 0);
            var seat = go.GetComponent<CardPlayer>();
            Engine.Fill(seat);   // its texts, frame and card holder
            seat.PlayerType = type;
            seat.PlayerCurrency = money;
            return go.transform;
        }

        /// <summary>
        /// Presses and releases the left button over the object's screen point, with a tick after
        /// each so that press and release fall in separate frames.
        /// </summary>
        static void Click(GameObject target)
        {
            var at = Camera.main.WorldToScreenPoint(target.transform.position);
            HostInput.Mouse(at.x, at.y);
            HostInput.MouseButton(0, true);
            Engine.Tick();
            HostInput.MouseButton(0, false);
            Engine.Tick();
        }

        // The chapter 3 table: the player's seat, three table players' seats and the buttons, before the ante.
        static GoldenFlowerManager LoadTable()
        {
            FirstScene.BootWithNewSave("cards");
            DataManager.Instance.save.chacpter = "3";
            DataManager.Instance.save.daoCurrency.setValue(100);
            FirstScene.AddInactivePlayer();
            Engine.Tick(5);
            Random.InitState(3);   // the chapter 3 deal is fixed; no draw is made on this path
            // Under an inactive parent the prefab's own Awake and Start do not run while the game
            // copies it.
            var assets = new GameObject("Assets");   // the card prefab, kept out of play
            assets.SetActive(false);
            var card = new GameObject("Card", typeof(Card)).GetComponent<Card>();
            card.transform.SetParent(assets.transform);
            Engine.Fill(card);
            card.flowerIcons = Enumerable.Range(0, 4).Select(i => (Sprite)Engine.Placeholder(null, "flower" + i, typeof(Sprite))).ToList();
            // Thirteen number sprites, named number2 through number14, and four suit sprites
            // above.
            card.numberIcons = Enumerable.Range(2, 13).Select(i => (Sprite)Engine.Placeholder(null, "number" + i, typeof(Sprite))).ToList();
            var game = Engine.Load<GoldenFlowerManager>(m =>
            {
                // This sgid is what finishing adds to finishedSmallGame.
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.zhaJinHua;
                m.Card = card.gameObject;
                m.Player = Seat("Player", PlayerType.player, 0, 0);
                // Three table players at x = -4, 0 and 4, each with 500.
                m.NPCs = new[] { Seat("NPC_1", PlayerType.ordinaryNPC, -4, 500), Seat("NPC_2", PlayerType.ordinaryNPC, 0, 500), Seat("NPC_3", PlayerType.ordinaryNPC, 4, 500) };
                m.NPCbk = new[] { (Sprite)Engine.Placeholder(null, "seat", typeof(Sprite)), (Sprite)Engine.Placeholder(null, "seatLit", typeof(Sprite)) };
                m.BasicsCardBut = Button("BasicsCard", -6);
                m.GetCardBut = Button("GetCard", -4);
                m.Bet = new GameObject("Bet");
                m.CopyBut = Button("CopyValue", -2, m.Bet.transform);
                m.SkipCardBut = Button("SkipCard", 0);
                m.ContrastCardBut = Button("ContrastCard", 2);
                m.OpenCardBut = Button("OpenCard", 4);
            });
            Engine.Tick(30);
            return game;
        }

        // Three cards (number:suit) put into a holder, and the hand's type read from them.
        static void Hand(GoldenFlowerManager rules, Transform cards, string hand)
        {
            // Each card is written number:suit, so "12:3" is number 12 of suit 3.
            foreach (var c in hand.Split(' ').Select(c => c.Split(':').Select(int.Parse).ToArray()))
            {
                var card = new GameObject("Card", typeof(Card)).GetComponent<Card>();
                // CardModle is given the suit first and the number second, the reverse of the
                // notation.
                card.card = new CardModle(c[1], c[0]);
                card.transform.SetParent(cards);
            }
            // Sorting the holder's cards also reads the hand's type into the parent's CardPlayer.
            rules.SortPlayerByNumber(cards);
        }

        [Fact]
        public void ChapterThreeHand_BeatsEveryPlayer_AndFinishesTheGame()
        {
            var game = LoadTable();

            Click(game.BasicsCardBut);   // ante
            Click(game.GetCardBut);      // the deal
            // The fixed deal gives the player GoldenFlower and the table players, in seat order,
            // TwoCard, SameColorStraight and Scatter.
            Assert.Equal(ConstPara.CardType.GoldenFlower, game.Player.GetComponent<CardPlayer>().CardType);
            Assert.Equal(new[] { ConstPara.CardType.TwoCard, ConstPara.CardType.SameColorStraight, ConstPara.CardType.Scatter },
                game.NPCs.Select(n => n.GetComponent<CardPlayer>().CardType));
            foreach (var npc in game.NPCs)
            {
                // For each table player: follow the call, wait for the others to bet, click that
                // player's seat to choose it, then compare; the player's stronger hand puts it
                // out.
                Click(game.CopyBut);      // follow the call; the table players bet in turn
                Engine.Tick(450);
                Click(npc.gameObject);
                Click(game.ContrastCardBut);
                Engine.Tick(60);
                Assert.True(npc.GetComponent<CardPlayer>().isOut);
            }

            // With all three table players out, RoundPlayer is 1.
            Assert.Equal(1, game.RoundPlayer);
            var player = game.Player.GetComponent<CardPlayer>();
            // 300 - 15 - 3 * 5 is 270, so the player should end with 270 + Jackpot - CallJetton.
            Assert.Equal(300 - 15 - 3 * 5 + game.Jackpot - game.CallJetton, player.PlayerCurrency);   // stake, ante, three calls, the pot
            // The player's money is written back to the save's daoCurrency.
            Assert.Equal(player.PlayerCurrency, DataManager.Instance.save.daoCurrency.getValue());
            Assert.Contains(((int)ConstPara.smallGame.zhaJinHua).ToString(), DataManager.Instance.player.finishedSmallGame);
            // Finishing places an InteractPoint with iid 495 in the scene.
            Assert.Contains(Object.FindObjectsOfType<InteractPoint>(), ip => ip.iid == "495");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HandTypes_AreReadFromTheThreeCards()
        {
            var holder = new GameObject("holder");
            holder.SetActive(false);
            // Added to an inactive object, the manager runs no Awake or Start; only its
            // SortPlayerByNumber is used.
            var rules = holder.AddComponent<GoldenFlowerManager>();
            // Card order within a hand does not matter: "10:3 8:3 9:3" still reads as a same-suit
            // straight.
            var cases = new (string hand, ConstPara.CardType type)[]
            {
                ("12:3 12:2 12:0", ConstPara.CardType.GoldenFlower), ("10:3 8:3 9:3", ConstPara.CardType.SameColorStraight),
                ("13:1 4:1 9:1", ConstPara.CardType.SameColor), ("5:0 7:2 6:3", ConstPara.CardType.Straight),
                ("5:3 9:2 5:0", ConstPara.CardType.TwoCard), ("13:3 9:2 4:0", ConstPara.CardType.Scatter),
            };
            foreach (var (hand, type) in cases)
            {
                var seat = new GameObject("NPC", typeof(CardPlayer));
                var cards = new GameObject("Cards").transform;
                cards.SetParent(seat.transform);
                Hand(rules, cards, hand);
                // The hand string is the failure message, so a failure names its case.
                Assert.True(type == seat.GetComponent<CardPlayer>().CardType, hand);
                // Destroyed at once rather than at frame end, since no tick runs between cases.
                Object.DestroyImmediate(seat);
            }
        }

        // Hands of the same type and the same numbers (other suits) are compared card by card without an error.
        [Fact]
        public void SameTypeAndNumbers_Compared_RaisesNoError()
        {
            var game = LoadTable();
            var player = game.Player.GetComponent<CardPlayer>();
            var npc = game.NPCs[0].GetComponent<CardPlayer>();
            // Both hands hold 13, 9 and 4 in different suits, so both read as the same type with
            // the same numbers.
            Hand(game, player.CardTranform, "13:3 9:2 4:0");
            Hand(game, npc.CardTranform, "13:1 9:0 4:3");
            Assert.Equal(player.CardType, npc.CardType);

            // ContrastCard is called directly; with equal hands neither seat is put out.
            game.ContrastCard(game.Player, game.NPCs[0]);
            Assert.False(player.isOut);
            Assert.False(npc.isOut);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
