using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // M8 River crossing: three monks and three demons are ferried across, never fewer monks than demons on a bank.
    public class RiverCrossingTests : HostTest
    {
        Camera cam;
        RiverCrossingManager game;
        readonly Dictionary<string, Chess> pieces = new Dictionary<string, Chess>();

        // A press and release of the left button over a world point.
        void Click(Vector3 world)
        {
            var p = cam.WorldToScreenPoint(world);
            HostInput.Mouse(p.x, p.y);
            HostInput.MouseButton(0, true);
            Engine.Tick();
            HostInput.MouseButton(0, false);
            Engine.Tick();
        }

        // The named pieces board from the bank the ship lies at; the ship is clicked (right of the seats) and crosses.
        void Sail(params string[] names)
        {
            foreach (var name in names) Click(pieces[name].transform.position);
            Click(game.Ship.position + new Vector3(1.2f, 0, 0));
            Engine.Tick(80);
        }

        [Fact]
        public void AllPiecesFerriedSafelyToTheRightBank_FinishTheGame()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("riverTest", true);
            Engine.Load<EventSystem>();
            Engine.Load<MainManager>();
            Engine.Load<StageManager>();
            Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(m => m.sounds = new[] { "dropStone", "OpenStoneBoard" }
                .Select(n => (AudioClip)Engine.Placeholder(null, n, typeof(AudioClip))).ToArray());
            Engine.Load<GameManager>();
            Engine.Load<TutorialsManager>();
            cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            cam.orthographic = true;
            cam.transform.position = new Vector3(0, 0, -10);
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
                    piece.GetComponent<Chess>().chessType = name[0] == 'M' ? ConstPara.ChessType.heShang : ConstPara.ChessType.yaoGuai;
                    piece.transform.SetParent(m.LeftBank);
                    pieces[name] = piece.GetComponent<Chess>();
                }
            });
            Engine.Tick();

            Sail("D1", "D2"); Sail("D1"); Sail("D1", "D3"); Sail("D1");
            Sail("M1", "M2"); Sail("M1", "D2"); Sail("M1", "M3");
            Sail("D3"); Sail("D1", "D2"); Sail("D1"); Sail("D1", "D3");

            Assert.Equal(6, game.RightBank.childCount);
            Assert.Contains(((int)ConstPara.smallGame.riverCrossing).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["120"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
