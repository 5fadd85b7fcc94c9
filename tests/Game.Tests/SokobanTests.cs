/*
 * Drives the box-pushing mini-game through two levels with simulated mouse swipes, then checks
 * that the player's data records the game as finished. LoadTwoLevels sets up a 5 by 3 board with
 * one box and one goal per level, and gives the player a Sokoban component with slide steps of 1.
 * SwipeRight presses the mouse, drags it 80 pixels right and releases it, ticking between steps.
 * The second test skips the game in story difficulty instead of playing it. Each test boots a new
 * save first, because its asserts read DataManager.Instance's player data.
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M31 Sokoban: swipe the player to push the box onto the goal, level one then level two.
    public class SokobanTests : HostTest
    {
        /// <summary>
        /// Presses at (300,300), drags to (380,300) and releases, so the drag is purely horizontal
        /// and rightward. The 20 trailing ticks let the slide finish before the next swipe starts.
        /// </summary>
        static void SwipeRight()
        {
            HostInput.Mouse(300, 300); HostInput.MouseButton(0, true); Engine.Tick();
            HostInput.Mouse(380, 300); Engine.Tick();
            HostInput.MouseButton(0, false); Engine.Tick(20);
        }

        /// <summary>
        /// Level one starts the player at (0,1) with the box at (1,1) and the goal at (3,1), so two
        /// right swipes carry the box 1→2→3. Level two starts at (0,0) with the box at (1,0) and
        /// the goal at (2,0), so one swipe finishes it.
        /// </summary>
        static SokobanManager LoadTwoLevels() =>
            Engine.Load<SokobanManager>(m =>   // levels are the *_3 arrays, then the *_2 ones
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.pushBox;
                m.meshRange.widght = 5; m.meshRange.height = 3;
                m.startPos = new[] { Vector2.zero, Vector2.zero };
                m.StartRange = new[] { new Vector2(0, 1), new Vector2(0, 0) };
                m.BoxGrid_3 = new[] { new Vector2(1, 1) };
                m.EndRange_3 = new System.Collections.Generic.List<Vector2> { new Vector2(3, 1) };
                m.BoxGrid_2 = new[] { new Vector2(1, 0) };
                m.EndRange_2 = new System.Collections.Generic.List<Vector2> { new Vector2(2, 0) };
                var grid = m.groovePre.GetComponent<Grid>();
                grid.gridWidght = 1; grid.girdHeight = 1;
                var player = m.SokobanPlayer.gameObject.AddComponent<Sokoban>();
                player.sliderW = 1; player.sliderH = 1;
            });

        [Fact]
        public void PushingTheBoxesOntoTheGoals_FinishesBothLevels()
        {
            FirstScene.BootWithNewSave("x");
            var game = LoadTwoLevels();
            Engine.Tick();
            var player = game.SokobanPlayer.GetComponent<Sokoban>();

            SwipeRight(); SwipeRight();
            Assert.Equal(1, game.Customs);   // level one done: the box reached (3,1)
            // Once level one is solved, the player is placed at level two's start, StartRange[1],
            // which is (0,0).
            Assert.Equal(new Vector2(0, 0), player.sliderRange);

            SwipeRight();
            // The third swipe pushes level two's only box from (1,0) onto its goal at (2,0).
            Assert.Equal(new Vector2(2, 0), game.BoxParent.GetChild(0).GetComponent<SokobanBox>().sliderRange);

            Assert.Contains(((int)ConstPara.smallGame.pushBox).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("556"));   // FinishGame starts point 556
            Assert.Empty(Engine.Exceptions);
        }

        // In story difficulty on the desktop the skip button shows and finishes the game.
        [Fact]
        public void SkipInStoryDifficulty_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("x");
            // Story difficulty is set after the save is booted and before the manager loads, so
            // the skip button's visibility is decided with it in place.
            DataManager.Instance.save.difficulty = ConstPara.difficultyMode.juqing;
            var game = LoadTwoLevels();
            Engine.Tick();

            Assert.True(game.SkipBut.gameObject.activeSelf);
            HostInput.Click(game.SkipBut.gameObject);
            // Ten ticks give the skip time to finish the game before the save is read.
            Engine.Tick(10);
            Assert.Contains(((int)ConstPara.smallGame.pushBox).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
