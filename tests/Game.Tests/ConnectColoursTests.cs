using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M16 Connect colours: on each level every pair of same-coloured ends is joined by a line drawn through
    // neighbouring cells; the last level joined finishes the game.
    public class ConnectColoursTests : MiniGameTest
    {

        /// <summary>
        /// Cells are 1.2 apart with column and row 1 at the origin. Cell(2, 1) is (1.2, 0, 0).
        /// </summary>
        static Vector3 Cell(int col, int row) => new Vector3(col * 1.2f - 1.2f, row * 1.2f - 1.2f, 0);

        // Presses on the first cell, moves through the others with the button held, releases.
        void Draw(params (int col, int row)[] cells)
        {
            // One tick per cell with the button held, so every cell is entered in its own frame;
            // the release comes after the last cell.
            foreach (var (col, row) in cells)
            {
                var p = cam.WorldToScreenPoint(Cell(col, row));
                HostInput.Mouse(p.x, p.y);
                HostInput.MouseButton(0, true);
                Engine.Tick();
            }
            HostInput.MouseButton(0, false);
            Engine.Tick();
        }

        const ConstPara.mazeGrid Open4 = ConstPara.mazeGrid.left | ConstPara.mazeGrid.right | ConstPara.mazeGrid.up | ConstPara.mazeGrid.down;

        // A level named as the manager reads it ("Level_<size>"): its cells row by row, open on all sides unless
        // given (a closed side shows its block).
        static GameObject Level(Transform root, int size, Dictionary<(int, int), LianXianGrid.SNType> ends,
            Dictionary<(int, int), ConstPara.mazeGrid> passes = null)
        {
            var level = new GameObject("Level_" + size);
            level.transform.SetParent(root);
            // Cell index i = row * size + col, so in a 3 by 3 level (2, 1) is 5. These indices are
            // what containGrid records.
            for (int i = 0; i < size * size; i++)
            {
                var cell = new GameObject("Grid" + i, typeof(BoxCollider2D));
                cell.transform.SetParent(level.transform);
                cell.transform.localPosition = Cell(i % size, i / size);
                var grid = cell.AddComponent<LianXianGrid>();
                grid.passDir = passes != null && passes.TryGetValue((i % size, i / size), out var pass) ? pass : Open4;
                grid.blockShowRoot = new GameObject("Blocks").transform;
                grid.blockShowRoot.SetParent(cell.transform);
                foreach (var block in new[] { "Block_L", "Block_R", "Block_U", "Block_D" })
                    new GameObject(block).transform.SetParent(grid.blockShowRoot);
                // All blocks start hidden. The manager shows those for closed sides, as the wall
                // test checks on Block_R.
                foreach (Transform block in grid.blockShowRoot) block.gameObject.SetActive(false);
                if (ends.TryGetValue((i % size, i / size), out var colour)) grid.snType = colour;
            }
            return level;
        }

        // The scene's root holds the manager and the line drawer; its levels (made by the caller) lie under levelRoot.
        LianXianManager Open(Action<Transform> levels)
        {
            LoadSceneWithSave("lianXianTest", "lightUp");
            var scene = new GameObject("Scene_lianXian");
            // Built inactive, so the components' Awake and OnEnable run only on SetActive(true),
            // after the levels exist.
            scene.SetActive(false);
            scene.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.lianXian;
            var game = scene.AddComponent<LianXianManager>();
            scene.AddComponent<DrawLine>();
            var hud = new GameObject("HUD").transform;
            hud.SetParent(scene.transform);
            new GameObject("Skip").transform.SetParent(hud);
            game.levelRoot = new GameObject("Levels").transform;
            game.levelRoot.SetParent(scene.transform);
            levels(game.levelRoot);
            scene.SetActive(true);
            Engine.Tick();
            return game;
        }

        [Fact]
        public void AllEndsJoinedOnBothLevels_FinishesTheGame()
        {
            GameObject first = null, second = null;
            var game = Open(root =>
            {
                first = Level(root, 3, new Dictionary<(int, int), LianXianGrid.SNType> {
                    [(0, 0)] = LianXianGrid.SNType.red, [(2, 0)] = LianXianGrid.SNType.red,
                    [(0, 2)] = LianXianGrid.SNType.blue, [(2, 1)] = LianXianGrid.SNType.blue });
                second = Level(root, 2, new Dictionary<(int, int), LianXianGrid.SNType> {
                    [(0, 0)] = LianXianGrid.SNType.green, [(0, 1)] = LianXianGrid.SNType.green });
                // Hidden until the first level is solved; the manager then shows it.
                second.SetActive(false);
            });

            Draw((0, 0), (1, 0), (2, 0));
            // Cells (0,0), (1,0) and (2,0) in index form.
            Assert.Equal(new List<int> { 0, 1, 2 }, game.lines["red"].containGrid);
            Draw((0, 2), (1, 2), (2, 2), (2, 1));
            Engine.Tick(150);   // the level rises away and the next one shows
            Assert.False(first.activeSelf);
            Assert.True(second.activeSelf);
            // Matches the size of the second level.
            Assert.Equal(2, game.curlevelMaxCol);
            Draw((0, 0), (0, 1));
            Engine.Tick(150);

            Assert.True(game.isGameOver);
            Assert.Contains(((int)ConstPara.smallGame.lianXian).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["559"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LinesStopAtWallsOtherColoursAndCrossings()
        {
            GameObject level = null;
            // Cell (1,0) is closed on its right, so the step from (1,0) to (2,0) is refused.
            var game = Open(root => level = Level(root, 3, new Dictionary<(int, int), LianXianGrid.SNType> {
                    [(0, 0)] = LianXianGrid.SNType.red, [(2, 0)] = LianXianGrid.SNType.red,
                    [(0, 2)] = LianXianGrid.SNType.blue, [(2, 2)] = LianXianGrid.SNType.blue },
                new Dictionary<(int, int), ConstPara.mazeGrid> { [(1, 0)] = Open4 & ~ConstPara.mazeGrid.right }));
            // Child 1 is cell (1,0), whose closed right side shows Block_R.
            Assert.True(level.transform.GetChild(1).Find("Blocks/Block_R").gameObject.activeSelf);

            Draw((0, 0), (1, 0), (2, 0));                  // through the wall: not joined
            Assert.False(game.lines.ContainsKey("red"));
            Draw((0, 0), (0, 1), (0, 2));                  // onto the blue end: not joined
            Assert.False(game.lines.ContainsKey("red"));
            Draw((0, 0), (0, 1), (1, 1), (2, 1), (2, 0));  // round the wall
            // Indices of (0,0), (0,1), (1,1), (2,1) and (2,0).
            Assert.Equal(new List<int> { 0, 3, 4, 5, 2 }, game.lines["red"].containGrid);
            // Blue enters (1,1), which is index 4 on the red line. The red line is dropped, and
            // blue ends short of its end, so no line is left.
            Draw((0, 2), (1, 2), (1, 1));                  // blue cut across the red line: red is gone, blue unfinished
            Assert.Empty(game.lines);
            Engine.Tick(150);

            Assert.False(game.isGameOver);
            Assert.True(level.activeSelf);
            Assert.DoesNotContain(((int)ConstPara.smallGame.lianXian).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Empty(Engine.Exceptions);
        }

        // A line drawn up to another colour's end stops there: the line already joined at that end stays.
        [Fact]
        public void LineDrawnOntoAnotherColoursEnd_LeavesThatLineJoined()
        {
            var game = Open(root => Level(root, 3, new Dictionary<(int, int), LianXianGrid.SNType> {
                    [(0, 0)] = LianXianGrid.SNType.red, [(2, 0)] = LianXianGrid.SNType.red,
                    [(0, 2)] = LianXianGrid.SNType.blue, [(2, 2)] = LianXianGrid.SNType.blue }));

            Draw((0, 0), (1, 0), (2, 0));
            Assert.True(game.lines.ContainsKey("red"));
            Draw((0, 2), (0, 1), (0, 0));   // blue runs onto the red end
            Assert.True(game.lines.ContainsKey("red"));
            Assert.False(game.lines.ContainsKey("blue"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
