/*
 * Lays out keys 0 to 9 at x = key - 4.5 and drives them through Dial, which presses each key's
 * position and ticks 10 times. The wrong number 5, 2, 1 leaves PressValue empty and shows hint 97.
 * The right number 5, 2, 0 lifts the receiver, finishes the game, puts point 43 on talk$0 and
 * shows hint 639.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M28 Telephone: the number is dialled key by key; a wrong number is refused, the right one lifts the receiver.
    public class TelephoneTests : MiniGameTest
    {
        void Dial(params int[] keys)
        {
            foreach (var key in keys)
            {
                // Key k sits at x = k - 4.5, so key 0 is at -4.5 and key 9 at 4.5, matching where
                // the keys are placed.
                Press(new Vector3(key - 4.5f, 0, 0));
                Engine.Tick(10);
            }
        }

        [Fact]
        public void RightNumberDialled_FinishesTheGame()
        {
            LoadScene("pressPhone");
            var game = Engine.Load<TelephoneManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.phoneCall;
                m.TelephoneValue = new List<int> { 5, 2, 0 };
                for (int key = 0; key < 10; key++)
                {
                    var button = Piece("Key" + key, m.transform, key - 4.5f, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TelephoneKey));
                    button.tag = "phoneKey";
                    button.GetComponent<TelephoneKey>().Key = key;
                }
            });
            Engine.Tick();

            Dial(5, 2, 1);
            // After the wrong third digit, the entered digits are cleared, so the right number can
            // be dialled from the start.
            Assert.Empty(game.PressValue);
            Assert.Equal(DataManager.Instance.languageModles["97"].getContent(DataManager.Instance.language), Canvas_Main.instance().HintLine.text);

            Dial(5, 2, 0);
            Assert.True(game.TelephoneUp.activeSelf);
            Assert.True(Finished(ConstPara.smallGame.phoneCall));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["43"].currentCmd);
            Assert.Equal(DataManager.Instance.languageModles["639"].getContent(DataManager.Instance.language), Canvas_Main.instance().HintLine.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
