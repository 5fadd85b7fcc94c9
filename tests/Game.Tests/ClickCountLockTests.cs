/*
 * Plays the click-count lock: PressTimes presses each of the four buttons its given number of
 * times at x = -3 + 2b, matching where the buttons are placed, then waits 110 ticks for the check.
 * A wrong sequence (6, 7, 6, 5) leaves the game unfinished and shows hint 97; the right one
 * pressed straight after finishes it and moves interact point 381 to "talk$0".
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M22 Click-count lock: each of the four buttons is pressed its number of times; two seconds' pause checks the code.
    public class ClickCountLockTests : MiniGameTest
    {
        void PressTimes(params int[] times)
        {
            for (int b = 0; b < times.Length; b++)
                for (int i = 0; i < times[b]; i++) Press(new Vector3(-3 + 2 * b, 0, 0));
            // 110 ticks covers the pause after the last press, when the count is checked.
            Engine.Tick(110);
        }

        [Fact]
        public void ButtonsPressedSixSevenSevenFiveTimes_FinishTheGame()
        {
            LoadScene("DownMirBtn");
            LoadOnScene<RanQuMiMaManager>(ConstPara.smallGame.ranzhiQuMiMa, m =>
            {
                // A HUD with a hidden Skip child under the manager.
                Piece("Skip", Piece("HUD", m.transform, 0, 0).transform, 0, 0).SetActive(false);
                for (int b = 0; b < 4; b++)
                {
                    // Buttons at x -3, -1, 1 and 3, each tagged Lock with a hidden Glow child.
                    var button = Piece("Btn" + b, m.btnRoot, -3 + 2 * b, 0, typeof(BoxCollider2D), typeof(RanQuBtn));
                    button.tag = "Lock";
                    Piece("Glow", button.transform, 0, 0).SetActive(false);
                }
            });
            Engine.Tick();

            PressTimes(6, 7, 6, 5);
            Assert.False(Finished(ConstPara.smallGame.ranzhiQuMiMa));
            Assert.Equal(DataManager.Instance.languageModles["97"].getContent(DataManager.Instance.language), Canvas_Main.instance().HintLine.text);

            // No reset happens between the sequences, so the counts start over after the failed
            // check.
            PressTimes(6, 7, 7, 5);
            Assert.True(Finished(ConstPara.smallGame.ranzhiQuMiMa));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["381"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
