using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M5 Ring toss: hold to charge, release to throw along the swinging arrow; in chapter 3 the third throw ends the game.
    public class RingTossTests : HostTest
    {
        /// <summary>
        /// The charge gives about 0.03 units a frame: 200 frames throw 6 units and 194 throw 5.8.
        /// After 199 aim frames the arrow is at -60 + 0.3 * 199, close to 0, which is straight up.
        /// </summary>
        static void Throw(int aimFrames, int chargeFrames, int afterFrames = 170)
        {
            Engine.Tick(aimFrames);   // the arrow swings 0.3 degrees a frame from -60
            HostInput.Mouse(960, 300);
            HostInput.MouseButton(0, true);
            Engine.Tick(chargeFrames);
            HostInput.MouseButton(0, false);
            Engine.Tick(afterFrames);
        }

        [Fact]
        public void ThreeThrowsInChapterThree_RingTheGiftsAndFinishTheGame()
        {
            FirstScene.BootWithNewSave("rings");
            DataManager.Instance.save.chacpter = "3";
            Engine.Tick(5);
            var game = Engine.Load<FerruleManager>(m =>
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.taoQuan;
                foreach (var at in new[] { new Vector3(0, 6, 0), new Vector3(-3, 5, 0) })
                {
                    var gift = new GameObject("Gift", typeof(SpriteRenderer));
                    gift.transform.SetParent(m.Awards);
                    gift.transform.localPosition = at;
                    new GameObject("Price", typeof(Text)).transform.SetParent(gift.transform);
                }
                m.GiftSprites = new[] { (Sprite)Engine.Placeholder(null, "vase", typeof(Sprite)), (Sprite)Engine.Placeholder(null, "doll", typeof(Sprite)) };
                // Prices in gift order: the vase 50, the doll 80.
                m.GiftUnitprice = new[] { 50, 80 };
            });
            Engine.Tick();

            Throw(199, 200, 110);   // straight up, 6 units; the ring lands after 100 frames, the gift fades for 50 more
            Assert.True(game.Awards.GetChild(0).gameObject.activeSelf);
            Assert.False(game.Arrows.gameObject.activeSelf);   // no new throw until the ringed gift is gone
            Engine.Tick(60);
            Throw(283, 194);   // 31 degrees left, 5.8 units (the ringed gift reset the arrow 20 frames ago)
            Assert.False(game.BackBut.activeSelf);
            // A short, weak third throw. In chapter 3 it ends the game whatever it hits.
            Throw(10, 10);

            Assert.False(game.Awards.GetChild(0).gameObject.activeSelf);
            Assert.False(game.Awards.GetChild(1).gameObject.activeSelf);
            Assert.True(game.BackBut.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.taoQuan).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Contains(Object.FindObjectsOfType<InteractPoint>(), ip => ip.iid == "434");
            Assert.Empty(Engine.Exceptions);
        }

        // In chapter 4 a throw costs coins: without them the hint says so and the scene closes on the stall keeper's (NPC 9) dialogue.
        [Fact]
        public void ChapterFourWithoutCoins_ClosesOnTheStallKeepersDialogue()
        {
            FirstScene.BootWithNewSave("rings");
            DataManager.Instance.save.chacpter = "4";
            Engine.Tick(5);
            // A new save has no coins, so the first throw in chapter 4 cannot be paid.
            var game = Engine.Load<FerruleManager>(m => m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.taoQuan);
            Engine.Tick(60);

            Assert.Equal("钱不够。", Canvas_Main.instance().HintLine.text);
            // This is Unity's == on a destroyed object: the scene closed and the manager was
            // destroyed. Assert.Null would not see that.
            Assert.True(game == null);
            // The scene closes on NPC 9's dialogue.
            Assert.Equal("9", DialogueManager.instance().NPC.id);
            Assert.True(DialogueManager.instance().DialoguePanel.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
