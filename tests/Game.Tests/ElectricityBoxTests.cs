using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M1 Electric wire: clicking each piece until it stands upright closes the three circuits and records the win.
    public class ElectricityBoxTests : HostTest
    {
        // The box with three pieces in a row, each at a random quarter turn.
        static ElectricityBoxManager LoadBox(List<Piece> pieces)
        {
            FirstScene.BootWithNewSave("wire");
            Engine.Tick(5);
            // Seed 14 fixes the random turns, so the pieces start the same way on every run.
            Random.InitState(14);   // each piece starts at a random quarter turn
            var box = Engine.Load<ElectricityBoxManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.electricWire;
                // There are eight circuit objects. After a win, index 7 is lit and index 6 is not.
                m.Circuits = Enumerable.Range(0, 8).Select(i => new GameObject("Circuit" + i)).ToArray();
                // These are the piece values each circuit's colour needs: red 0, yellow 1 and 2,
                // blue 2.
                m.RedCircuitValue = new List<int> { 0 };
                m.YellowCircuitValue = new List<int> { 1, 2 };
                m.BlueCircuitValue = new List<int> { 2 };
                var board = new GameObject("Pieces").transform;
                board.SetParent(m.transform);
                for (int i = 0; i < 3; i++)
                {
                    var piece = new GameObject("Piece" + i, typeof(Piece), typeof(BoxCollider2D)) { tag = "Piece" };
                    piece.transform.SetParent(board);
                    // The pieces sit at x = -2, 0 and 2.
                    piece.transform.localPosition = new Vector3(2 * i - 2, 0, 0);
                    pieces.Add(piece.GetComponent<Piece>());
                }
            });
            Engine.Tick();
            return box;
        }

        // A click on the piece, and the quarter turn's tween run out.
        static void Turn(Piece piece)
        {
            var at = Camera.main.WorldToScreenPoint(piece.transform.position);
            HostInput.Mouse(at.x, at.y);
            HostInput.MouseButton(0, true);
            Engine.Tick();
            HostInput.MouseButton(0, false);
            // The 55 ticks let the quarter turn's tween finish before the next click.
            Engine.Tick(55);
        }

        [Fact]
        public void TurningEveryPieceUpright_LightsTheBoxAndFinishesTheGame()
        {
            var pieces = new List<Piece>();
            var box = LoadBox(pieces);

            foreach (var piece in pieces)
                for (int turns = (int)piece.transform.localEulerAngles.z / 90; turns > 0; turns--) Turn(piece);

            Assert.Equal(new List<int> { 0, 1, 2 }, box.PieceValue.OrderBy(v => v));
            Assert.True(box.Circuits[7].activeSelf);
            Assert.False(box.Circuits[6].activeSelf);
            Assert.False(box.SkipBut.gameObject.activeSelf);
            // After the win the colliders are off, so the pieces can no longer be turned.
            Assert.All(pieces, p => Assert.False(p.GetComponent<BoxCollider2D>().enabled));
            Assert.Contains(((int)ConstPara.smallGame.electricWire).ToString(), DataManager.Instance.player.finishedSmallGame);
            // The win places interact point 27.
            Assert.Contains(Object.FindObjectsOfType<InteractPoint>(), ip => ip.iid == "27");
            Assert.Empty(Engine.Exceptions);
        }

        // A piece whose angle is a hair off a quarter turn still counts as upright once turned there.
        [Fact]
        public void PieceAHairOffAQuarterTurn_TurnedUpright_CountsAsPlaced()
        {
            var pieces = new List<Piece>();
            var box = LoadBox(pieces);
            // One click leaves this piece 0.0001° off 0, and it must still read as placed.
            pieces[1].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90.0001f));

            Turn(pieces[1]);
            Assert.Contains(1, box.PieceValue);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
