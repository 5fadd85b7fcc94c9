using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M26 Darts: the play button sets the disk turning; in chapter three three darts thrown at it finish the game.
    public class DartsTests : MiniGameTest
    {
        [Fact]
        public void ThreeDartsThrownInChapterThree_FinishTheGame()
        {
            LoadScene("Dart", "DartThud");
            // The chapter is kept as a string. "3" takes the path where three darts finish the
            // game, while "4" (next test) charges coins.
            DataManager.Instance.save.chacpter = "3";
            var game = LoadOnScene<ThrowDartManager>(ConstPara.smallGame.daBa, m =>
            {
                // The collider is what lets the press at (0, -4) land on the play button.
                m.PlayBut.AddComponent<BoxCollider2D>();
                m.PlayBut.transform.localPosition = new Vector3(0, -4, 0);
                m.Dart.SetParent(Piece("Hand", m.transform, 3, -3).transform);   // the dart lies below the scene's root, not beside its sounds
                m.Dart.localPosition = Vector3.zero;
                m.Dart.gameObject.AddComponent<BoxCollider2D>();
            });
            Engine.Tick();

            // Pressing play hides the button for the whole round. It comes back only once the game
            // is done.
            Press(new Vector3(0, -4, 0));
            Assert.False(game.PlayBut.activeSelf);
            // Each throw is a press at the hand's spot (3, -3). Sixty ticks later the dart is
            // stuck in the disk as child number `dart`, and the last 340 ticks let the round run
            // out before the next throw.
            for (int dart = 1; dart <= 3; dart++)
            {
                Engine.Tick(5);
                Press(new Vector3(3, -3, 0));
                Press(game.Dart.position);   // a click on the flying dart throws nothing
                Engine.Tick(60);
                Assert.Equal(dart, game.Disk.childCount);
                Engine.Tick(340);
            }

            Assert.True(game.PlayBut.activeSelf);
            Assert.True(Finished(ConstPara.smallGame.daBa));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["438"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }

        // In chapter 4 the play button costs coins: without them the scene closes on the stall keeper's (NPC 10) dialogue.
        [Fact]
        public void PlayInChapterFourWithoutCoins_ClosesOnTheStallKeepersDialogue()
        {
            LoadScene("Dart", "DartThud");
            var dialogue = Engine.Load<DialogueManager>();
            DataManager.Instance.save.chacpter = "4";
            var game = LoadOnScene<ThrowDartManager>(ConstPara.smallGame.daBa, m => m.PlayBut.AddComponent<BoxCollider2D>());
            Engine.Tick();

            Press(game.PlayBut.transform.position);
            Engine.Tick(60);
            // Unity's overloaded == reports a destroyed component as null, so this checks that the
            // scene was closed.
            Assert.True(game == null);
            Assert.Equal("10", dialogue.NPC.id);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
