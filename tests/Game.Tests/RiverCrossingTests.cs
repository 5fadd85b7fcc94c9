/*
 * Drives the river-crossing game through clicks. Load builds the banks, the ship positions and six
 * pieces on the left bank, and fills the shared game field and pieces map. Because Sail reads both
 * of these, every test calls Load first. One test ferries everything across; the other makes one
 * crossing that breaks the rule, then checks the game-over screen and the reset.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M8 River crossing: three monks and three demons are ferried across, never fewer monks than demons on a bank.
    public class RiverCrossingTests : MiniGameTest
    {
        RiverCrossingManager game;
        readonly Dictionary<string, Chess> pieces = new Dictionary<string, Chess>();

        // The named pieces board from the bank the ship lies at; the ship is clicked (right of the seats) and crosses.
        void Sail(params string[] names)
        {
            foreach (var name in names) Press(pieces[name].transform.position);
            // The 1.2 offset puts the click on the ship's 3-wide collider but clear of the seats
            // where boarded pieces sit.
            Press(game.Ship.position + new Vector3(1.2f, 0, 0));
            Engine.Tick(80);
        }

        void Load()
        {
            LoadSceneWithSave("riverTest", "dropStone", "OpenStoneBoard");
            game = Engine.Load<RiverCrossingManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.riverCrossing;
                m.LeftBank.position = new Vector3(-7, 2, 0);
                m.RightBank.position = new Vector3(2, 2, 0);
                m.LeftShip.position = new Vector3(-3, -2, 0);
                m.RightShip.position = new Vector3(3, -2, 0);
                m.Ship.gameObject.AddComponent<Ship>();
                m.Ship.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
                foreach (var name in new[] { "M1", "M2", "M3", "D1", "D2", "D3" })
                {
                    var piece = new GameObject(name, typeof(CircleCollider2D), typeof(Chess));
                    piece.GetComponent<CircleCollider2D>().radius = 0.4f;
                    // The piece's type comes from the name's first letter: 'M' gives heShang, and
                    // any other letter gives yaoGuai.
                    piece.GetComponent<Chess>().chessType = name[0] == 'M' ? ConstPara.ChessType.heShang : ConstPara.ChessType.yaoGuai;
                    piece.transform.SetParent(m.LeftBank);
                    pieces[name] = piece.GetComponent<Chess>();
                }
            });
            Engine.Tick();
        }

        [Fact]
        public void AllPiecesFerriedSafelyToTheRightBank_FinishTheGame()
        {
            Load();

            // The counts of monks and demons on the left bank after each crossing run 3M3D, 3M1D,
            // 3M2D, 3M0D, 3M1D, 1M1D, 2M2D, 0M2D, 0M3D, 0M1D, 0M2D, 0M0D, so neither bank ever has
            // monks outnumbered.
            Sail("D1", "D2"); Sail("D1"); Sail("D1", "D3"); Sail("D1");
            Sail("M1", "M2"); Sail("M1", "D2"); Sail("M1", "M3");
            Sail("D3"); Sail("D1", "D2"); Sail("D1"); Sail("D1", "D3");

            Assert.Equal(6, game.RightBank.childCount);
            Assert.Contains(((int)ConstPara.smallGame.riverCrossing).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["120"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MonksOutnumberedOnABank_ShowTheGameOver_AndResetPutsEveryPieceBackOnTheLeftBank()
        {
            Load();

            // This leaves one monk with three demons on the left bank.
            Sail("M1", "M2");

            Assert.True(game.GameOverUI.activeSelf);
            Assert.DoesNotContain(((int)ConstPara.smallGame.riverCrossing).ToString(), DataManager.Instance.player.finishedSmallGame);
            HostInput.Click(game.ResetBut.gameObject);
            Assert.False(game.GameOverUI.activeSelf);
            Assert.Equal(6, game.LeftBank.childCount);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
