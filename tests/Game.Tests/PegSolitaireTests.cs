using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M17 Peg solitaire (kongMingQi): pegs jump over a neighbour into a hole until no two pegs are neighbours.
    public class PegSolitaireTests : MiniGameTest
    {
        // A solution of the English board from the centre hole: the peg at column/row xy jumps Right/Left/Up/Down.
        const string Solution = "13R 21U 02R 04D 23D 20U 24L 26D 32L 02R 30U 32L 34L 04R 36D 34L 52L 40U 42L 12R 32U 44L 14R 46D 43U 64L 34R 62U 64L 45D 53L";

        [Fact]
        public void JumpsDraggedDownToTheLastPeg_FinishTheGame()
        {
            LoadScene("slideBlock", "dropQi");
            var game = Engine.Load<CrossChessManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.kongMingQi;
                m.meshRange.widght = m.meshRange.height = m.CrossRange.widght = m.CrossRange.height = 7;
                m.HinderMeshRange = new Vector2(2, 2);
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
            Assert.Equal(32, game.CrossTran.childCount);

            foreach (var move in Solution.Split(' '))
            {
                var from = new Vector3(move[0] - '0' - 3, move[1] - '0' - 3, 0);
                var way = move[2] == 'R' ? Vector3.right : move[2] == 'L' ? -Vector3.right : move[2] == 'U' ? Vector3.up : -Vector3.up;
                Drag(from, from + way * 0.5f);
                Engine.Tick(30);
            }

            Assert.Equal(1, game.CrossTran.childCount);
            Assert.Equal(new Vector2(3, 3), game.CrossTran.GetChild(0).GetComponent<CrossChess>().crossRange);
            Assert.True(Finished(ConstPara.smallGame.kongMingQi));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["309"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
