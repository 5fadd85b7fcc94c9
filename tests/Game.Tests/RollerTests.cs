using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M36 Rolling drum maze: dragging rolls the ball along the drum; a hole drops it to its point, the A2 hole wins.
    public class RollerTests : HostTest
    {
        static void Drag(float dx)
        {
            // Press at (300,300), move by dx and release; the sign of dx picks the roll direction.
            HostInput.Mouse(300, 300); HostInput.MouseButton(0, true); Engine.Tick();
            HostInput.Mouse(300 + dx, 300); Engine.Tick(25);
            HostInput.MouseButton(0, false); Engine.Tick();
        }

        static Transform Child(Transform parent, string name, Vector3 at)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent);
            t.localPosition = at;
            return t;
        }

        /// <summary>
        /// The holes are trigger colliders, so the ball enters them instead of being stopped by
        /// them.
        /// </summary>
        static void Hole(Transform parent, string name, Vector3 at) =>
            Child(parent, name, at).gameObject.AddComponent<BoxCollider>().isTrigger = true;

        [Fact]
        public void RollingIntoTheA2Hole_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("x");
            var drum = Resources.Load<GameObject>("Roller");   // MainManager's third mini-game prefab: the drum
            var gunTon = Child(drum.transform, "GunTon", Vector3.zero);
            // The ball, the holes and point A1 all sit at y 10, so only x decides what the ball
            // reaches.
            var ball = Child(gunTon, "GunTonSphere", new Vector3(0, 10, 0));
            ball.gameObject.AddComponent<SphereCollider>();
            ball.gameObject.AddComponent<Rigidbody>().isKinematic = true;   // the drum's surface holds it (no contacts in the stand-in)
            ball.gameObject.AddComponent<RollerBall>();
            // Point A1 is at x 4, under a child named Points.
            Child(Child(gunTon, "Points", Vector3.zero), "A1", new Vector3(4, 10, 0)).gameObject.AddComponent<RollerGunTonRot>();
            // Hole A1 lies left of the ball at x -3, and hole A2 lies right at x 7.
            Hole(gunTon, "A1", new Vector3(-3, 10, 0));
            Hole(gunTon, "A2", new Vector3(7, 10, 0));
            // The drum must be entry 2; the two null entries are not reached in this test.
            MainManager.instance().smallGameScenePrefab = new List<GameObject> { null, null, drum };
            var game = Engine.Load<RollerManager>(m =>
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.gunTongMaze;
                Child(m.transform, "Scene", Vector3.zero).SetSiblingIndex(0);   // the drum's holder
            });
            Engine.Tick();
            // The manager clones the drum into the holder, which is child 0 because of
            // SetSiblingIndex above.
            var rolling = game.transform.GetChild(0).Find("Roller(Clone)/GunTon/GunTonSphere");

            Drag(-100);   // into hole A1: the ball drops to point A1 and stays there
            Engine.Tick(45);
            // The position is checked again after more ticks, so a ball that only passes x 4 would
            // fail.
            Assert.Equal(4f, rolling.position.x, 3);
            Engine.Tick(65);
            Assert.Equal(4f, rolling.position.x, 3);
            // From point A1 at x 4, a right drag reaches hole A2 at x 7.
            Drag(100);

            Assert.True(game.isEnd);
            Assert.Contains(((int)ConstPara.smallGame.gunTongMaze).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("461"));   // FinishGame starts point 461
            Assert.Empty(Engine.Exceptions);
        }
    }
}
