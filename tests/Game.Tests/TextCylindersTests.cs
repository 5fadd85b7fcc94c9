/*
 * Builds three cylinders under the lock, with target words 1, 3 and 2 out of four. The test reads
 * each cylinder's starting TextId and works out how many forward turns, counted modulo 4, reach
 * the target. It presses each cylinder that many times, with 55 ticks per press. It then expects
 * PlayerIndex to read 1, 3, 2, the middle cylinder to show LockSprites[3], the game to be finished
 * and point 460 to be on talk$0.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M25 Text cylinders: each click turns a cylinder to its next word; the lock opens when the words read the answer.
    public class TextCylindersTests : MiniGameTest
    {
        [Fact]
        public void CylindersTurnedToTheAnswer_FinishTheGame()
        {
            LoadScene("DownMirBtn", "openLock");
            var cylinders = new List<TextStitching>();
            var game = LoadOnScene<TextStitchingManager>(ConstPara.smallGame.storyWrite, m =>
            {
                m.LockSprites = Enumerable.Range(0, 4).Select(i => (Sprite)Engine.Placeholder(null, "word" + i, typeof(Sprite))).ToArray();
                m.CylinderIndex = new List<int> { 1, 3, 2 };
                for (int i = 0; i < 3; i++)
                {
                    var cylinder = Piece("Cylinder" + i, m.Lock, -2 + 2 * i, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TextStitching));
                    cylinder.tag = "Lock";
                    cylinder.GetComponent<TextStitching>().TextRenderer = cylinder.GetComponent<SpriteRenderer>();
                    cylinders.Add(cylinder.GetComponent<TextStitching>());
                }
            });
            Engine.Tick();

            // For a target of 1 and a start of 3, (1 - 3 + 4) % 4 = 2 presses, turning 3 → 0 → 1;
            // adding 4 keeps the result non-negative.
            var clicks = cylinders.Select((c, i) => (game.CylinderIndex[i] - c.TextId + 4) % 4).ToArray();
            if (clicks.All(n => n == 0)) clicks[0] = 4;   // the random start already reads the answer: turn one round
            for (int i = 0; i < 3; i++)
                for (int n = 0; n < clicks[i]; n++)
                {
                    Press(cylinders[i].transform.position);
                    // Fifty-five ticks let each turn finish before the next press.
                    Engine.Tick(55);
                }

            Assert.Equal(new[] { 1, 3, 2 }, game.PlayerIndex);
            Assert.Same(game.LockSprites[3], cylinders[1].TextRenderer.sprite);
            Assert.True(Finished(ConstPara.smallGame.storyWrite));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["460"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
