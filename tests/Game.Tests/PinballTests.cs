using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M6 Pinball: pull the rod on the gun and let go; the ball scores the slot it drops into, and in chapter 3 the
    // third ball ends the game. The stand-in has no pins to bounce off, so every ball runs straight into the middle slot.
    public class PinballTests : HostTest
    {
        static GameObject Part(string name, Transform parent, Vector3 at, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent);
            go.transform.localPosition = at;
            return go;
        }

        [Fact]
        public void ThreeBallsInChapterThree_ScoreTheirSlotsAndFinishTheGame()
        {
            FirstScene.BootWithNewSave("pinball");
            DataManager.Instance.save.chacpter = "3";
            Engine.Tick(5);
            // the table prefab (kept out of play under an inactive holder): ball, gun, slots
            var assets = new GameObject("Assets");
            // The holder is inactive, so the table's components do not run until the game
            // instantiates it.
            assets.SetActive(false);
            var table = Part("Table", assets.transform, Vector3.zero);
            var ball = Part("Sphere", table.transform, Vector3.zero, typeof(Rigidbody), typeof(SphereCollider), typeof(Hoodle));
            ball.GetComponent<Rigidbody>().useGravity = false;   // the table holds it up
            ball.GetComponent<Rigidbody>().mass = 220;
            ball.GetComponent<SphereCollider>().radius = 0.1f;
            // This trigger is the gun under the ball's resting place. The rod is clicked inside
            // it.
            var gun = Part("Gun", table.transform, new Vector3(0, -0.25f, -0.15f), typeof(BoxCollider)).GetComponent<BoxCollider>();
            gun.size = new Vector3(0.6f, 0.4f, 0.2f);
            gun.isTrigger = true;
            Part("ZB", table.transform, Vector3.zero);
            var slots = Part("EndGame", table.transform, Vector3.zero);
            for (int i = 0; i < 3; i++)
            {
                // Slots sit at x -1, 0 and 1. The middle one is Slot1, which scores Scores[1] =
                // 20.
                var slot = Part("Slot" + i, slots.transform, new Vector3(i - 1, 0, 0.9f), typeof(BoxCollider)).GetComponent<BoxCollider>();
                slot.size = new Vector3(0.8f, 1, 1.2f);
                slot.isTrigger = true;
            }
            // The game takes its table from index 1 of this list.
            MainManager.instance().smallGameScenePrefab = new List<GameObject> { null, table };
            var game = Engine.Load<BouncyBallManager>(m =>
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.tanQiu;
                Part("Desk", m.transform, Vector3.zero).transform.SetAsFirstSibling();
                // Scores are given in slot order.
                m.Scores = new[] { 10, 20, 50 };
            });
            Engine.Tick(30);
            Assert.True(game.isGame);   // the ball rests on the gun

            // A point inside the gun's trigger, on screen.
            var rod = Camera.main.WorldToScreenPoint(new Vector3(0, -0.3f, 0));
            for (int i = 0; i < 3; i++)
            {
                HostInput.Mouse(rod.x, rod.y);
                HostInput.MouseButton(0, true);
                // Holding the button for 20 frames pulls the rod, and releasing it shoots. The 60
                // frames that follow let the ball reach its slot.
                Engine.Tick(20);
                HostInput.MouseButton(0, false);
                Engine.Tick(60);
            }

            // 3 balls * 20 in the middle slot = 60.
            Assert.Equal(60, game.PlayerScore);
            // The score is paid into oldDianCurrency.
            Assert.Equal(60, DataManager.Instance.save.oldDianCurrency.getValue());
            Assert.True(game.BackBut.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.tanQiu).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Contains(Object.FindObjectsOfType<InteractPoint>(), ip => ip.iid == "443");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
