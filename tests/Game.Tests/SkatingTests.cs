/*
 * Builds a 4×4 ice grid from one-cell prefabs and drives the skater with swipes. Each swipe is a
 * press, a move within one frame, and 60 frames for the slide. StartRange and EndRange give each
 * of the two stages its start and end cell. HinderGrids blocks a cell in stage one, and
 * Obstacles_Two places the stage-two obstacles. Two swipes finish stage one and two more finish
 * the game.
 */
using System.Collections.Generic;
using Spine.Unity;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M2 Ice-lake sliding: swipes slide the skater until something stops it; reaching both stages' ends wins.
    public class SkatingTests : HostTest
    {
        static void Swipe(Vector2 from, Vector2 to)
        {
            HostInput.Mouse(from.x, from.y);
            HostInput.MouseButton(0, true);
            Engine.Tick();
            HostInput.Mouse(to.x, to.y);
            Engine.Tick();
            HostInput.MouseButton(0, false);
            Engine.Tick(60);
        }

        [Fact]
        public void SlidingToBothEnds_PastTheRocks_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("ice");
            Engine.Tick(5);
            // the prefabs: one grid cell, a one-cell obstacle and the skater
            var groove = new GameObject("Groove", typeof(Grid), typeof(SpriteRenderer)).GetComponent<Grid>();
            // With every size set to 1, a cell index equals the skater's local position, which the
            // final (1,1,0) check relies on.
            groove.gridWidght = groove.girdHeight = 1;
            var rock = new GameObject("Rock", typeof(Obstacle)).GetComponent<Obstacle>();
            rock.obstacleW = rock.obstacleH = 1;
            var skater = new GameObject("SkatingPlayer", typeof(Skater), typeof(SkeletonAnimation)).GetComponent<Skater>();
            skater.sliderW = skater.sliderH = 1;
            var game = Engine.Load<SkatingManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.sliderIceLake;
                // A width and height of 4 give cells 0 to 3, so the top edge the first swipe
                // reaches is row 3.
                m.meshRange.widght = m.meshRange.height = 4;
                m.groovePre = groove.gameObject;
                m.SkatingPlayer = skater.transform;
                m.HinderGrids = new List<Vector2> { new Vector2(3, 3) };
                m.StartRange = new[] { new Vector2(0, 0), new Vector2(2, 3) };
                m.EndRange = new[] { new Vector2(2, 3), new Vector2(1, 1) };
                m.ObstacleSprites = new[] { rock.gameObject };
                m.Obstacles_Two = new List<Vector3> { new Vector3(0, 3, 0), new Vector3(1, 0, 0) };
            });
            Engine.Tick();

            Swipe(new Vector2(500, 500), new Vector2(500, 700));   // up to the top edge
            Swipe(new Vector2(500, 500), new Vector2(700, 500));   // right, stopped by the rock at (3,3)
            // Stage one ended at (2,3), which is both EndRange[0] and StartRange[1], so stage two
            // starts where the skater already stands.
            Assert.Equal(1, game.Customs);
            Swipe(new Vector2(700, 500), new Vector2(500, 500));   // left, stopped by the obstacle at (0,3)
            Swipe(new Vector2(500, 700), new Vector2(500, 500));   // down, stopped by the obstacle at (1,0)

            // (1,1) is EndRange[1]: going left from (2,3) stops at (1,3), then going down stops at
            // (1,1), just above the obstacle at (1,0).
            Assert.Equal(new Vector3(1, 1, 0), skater.transform.localPosition);
            Assert.False(game.Reset.gameObject.activeSelf);
            Assert.False(game.SkipBut.gameObject.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.sliderIceLake).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Contains(Object.FindObjectsOfType<InteractPoint>(), ip => ip.iid == "245");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
