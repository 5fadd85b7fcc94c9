/*
 * Builds the cylinder lock with three cylinders at x -2, 0 and 2 under Lock, each tagged Lock with
 * a Digits child, and a step of -0.1. After StartPlay(true) the cylinders are clicked 6, 4 and 7
 * times, and 40 ticks later each one's _ScrollX has moved by its click count times the step. The
 * test checks that the game is finished, that interact point 214 moves to "talk$0", that the lock
 * hides and that hint 640 shows.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M24 Cylinder lock: each clicked cylinder turns one digit on; the lock opens when the digits 8, 6 and 9 all show.
    public class CylinderLockTests : MiniGameTest
    {
        [Fact]
        public void CylindersTurnedToEightSixNine_OpenTheLock()
        {
            LoadScene("turnOnLock", "openLock");
            var game = Engine.Load<UnlockingManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.Unlocking;
                m.index = -0.1f;   // the prefab's step: ten digits round a cylinder
                for (int i = 0; i < 3; i++)
                {
                    var cylinder = Piece("Cylinder" + i, m.Lock, -2 + 2 * i, 0, typeof(SpriteRenderer), typeof(BoxCollider2D));
                    cylinder.tag = "Lock";
                    Piece("Digits", cylinder.transform, 0, 0, typeof(SpriteRenderer));
                }
            });
            Engine.Tick();

            game.StartPlay(true);   // the lock's interact button
            // Pairs of cylinder index and click count; each press lands on the cylinder's centre.
            foreach (var (cylinder, clicks) in new[] { (0, 6), (1, 4), (2, 7) })
                for (int i = 0; i < clicks; i++) Press(new Vector3(-2 + 2 * cylinder, 0, 0));
            Engine.Tick(40);

            // Six clicks at a step of -0.1 give -0.6, four give -0.4, seven give -0.7; Take(3)
            // reads only the three cylinders.
            Assert.Equal(new[] { -0.6f, -0.4f, -0.7f }, game.Lock.Cast<Transform>().Take(3).Select(c => c.GetComponent<SpriteRenderer>().material.GetFloat("_ScrollX")));
            Assert.True(Finished(ConstPara.smallGame.Unlocking));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["214"].currentCmd);
            // The lock object hides once it opens.
            Assert.False(game.Lock.gameObject.activeSelf);
            Assert.Equal(DataManager.Instance.languageModles["640"].getContent(DataManager.Instance.language), Canvas_Main.instance().HintLine.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
