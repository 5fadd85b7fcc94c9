using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M17 Peg solitaire (kongMingQi): pegs jump over a neighbour into a hole until no peg can jump any more.
    public class PegSolitaireTests : MiniGameTest
    {
        // A solution of the English board from the centre hole: the peg at column/row xy jumps Right/Left/Up/Down.
        const string Solution = "13R 21U 02R 04D 23D 20U 24L 26D 32L 02R 30U 32L 34L 04R 36D 34L 52L 40U 42L 12R 32U 44L 14R 46D 43U 64L 34R 62U 64L 45D 53L";

        CrossChessManager StartGame()
        {
            LoadScene("slideBlock", "dropQi");
            var game = Engine.Load<CrossChessManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.kongMingQi;
                // A 7 by 7 board with 2 by 2 corners cut (HinderMeshRange) has 33 holes. The 32
                // pegs fill all but the centre.
                m.meshRange.widght = m.meshRange.height = m.CrossRange.widght = m.CrossRange.height = 7;
                m.HinderMeshRange = new Vector2(2, 2);
                // Column/row 0 to 6 maps to world -3 to 3, so the centre 33 sits at the origin.
                m.startPos = new Vector2(-3, -3);
                var grid = m.groovePre.AddComponent<Grid>();
                grid.gridWidght = grid.girdHeight = 1;
                m.groovePre.AddComponent<SpriteRenderer>();
                var peg = m.CrossPre.AddComponent<CrossChess>();
                peg.sliderW = peg.sliderH = 1;
                m.CrossPre.AddComponent<CircleCollider2D>().radius = 0.4f;
                m.CrossPre.tag = "chess";
                m.CrossPre.transform.position = new Vector3(100, 100, 0);   // the prefab itself lies off the board
            });
            Engine.Tick();
            return game;
        }

        // The jumps, dragged one after another.
        void Play(string moves)
        {
            foreach (var move in moves.Split(' '))
            {
                // For example, "13" becomes (-2, 0).
                var from = new Vector3(move[0] - '0' - 3, move[1] - '0' - 3, 0);
                var way = move[2] == 'R' ? Vector3.right : move[2] == 'L' ? -Vector3.right : move[2] == 'U' ? Vector3.up : -Vector3.up;
                // A half-cell drag in the jump's direction is enough to make the jump.
                Drag(from, from + way * 0.5f);
                Engine.Tick(30);
            }
        }

        [Fact]
        public void JumpsDraggedDownToTheLastPeg_FinishTheGame()
        {
            var game = StartGame();
            Assert.Equal(32, game.CrossTran.childCount);

            Play(Solution);

            Assert.Equal(1, game.CrossTran.childCount);
            // Grid cell (3,3) is the centre hole.
            Assert.Equal(new Vector2(3, 3), game.CrossTran.GetChild(0).GetComponent<CrossChess>().crossRange);
            Assert.True(Finished(ConstPara.smallGame.kongMingQi));
            Assert.True(DataManager.Instance.save.isPassKMQ_2);     // one peg left, in the centre
            Assert.Equal("talk$0", MainManager.instance().interactPoints["309"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }

        // Pegs still side by side but none with a free hole to land in: the board is stuck and the game finishes.
        [Fact]
        public void StuckBoard_PegsSideBySideWithNoHoleToLandIn_FinishesTheGame()
        {
            var game = StartGame();
            // Each jump takes 4 characters including its space, so 24 * 4 ends on a space and the
            // two extra jumps join cleanly.
            Play(Solution.Substring(0, 24 * 4) + "44D 54D");    // the solution's first 24 jumps, then two others
            Assert.False(Finished(ConstPara.smallGame.kongMingQi));

            Play("52L");        // left: 32, 34 and the column 62, 63, 64
            // Five pegs are left, and none can jump.
            Assert.Equal(5, game.CrossTran.childCount);
            Assert.True(Finished(ConstPara.smallGame.kongMingQi));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
