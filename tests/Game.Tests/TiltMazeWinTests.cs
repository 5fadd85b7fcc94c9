using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // M12 Tilt maze: the board is tilted by dragging until the ball rolls into the hole to the lower board,
    // then the other way until it rolls into the end; a ball rolled off the board is put back and plays again.
    public class TiltMazeWinTests : HostTest
    {
        /// <summary>
        /// Builds a box-collider child of the given parent at a local position and size; trigger
        /// boxes are zones the ball passes into rather than rests on.
        /// </summary>
        static GameObject Box(string name, Transform parent, Vector3 at, Vector3 size, bool trigger = false)
        {
            var go = new GameObject(name, typeof(BoxCollider));
            go.transform.SetParent(parent);
            go.transform.localPosition = at;
            go.GetComponent<BoxCollider>().size = size;
            go.GetComponent<BoxCollider>().isTrigger = trigger;
            return go;
        }

        // Holds the left button down with the mouse dx pixels right of where it was pressed, for the given frames.
        static void Drag(float dx, int frames)
        {
            HostInput.Mouse(960, 540);
            HostInput.MouseButton(0, true);
            // One frame with the button down before the mouse moves, so the drag is measured from
            // 960,540 and not from the moved position.
            Engine.Tick();
            HostInput.Mouse(960 + dx, 540);
            Engine.Tick(frames);
            HostInput.MouseButton(0, false);
            // Released for a frame, so the next drag starts with a fresh press.
            Engine.Tick();
        }

        [Fact]
        public void BallRolledThroughBothBoardsIntoTheEnd_FinishesTheGame()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("mazeTest", true);
            Engine.Load<EventSystem>();
            // the maze's prefab: the ball on the upper board, whose hole ("Next") drops it to the lower board's end
            var prefab = new GameObject("Maze");
            var ball = new GameObject("Ballance", typeof(SphereCollider), typeof(Rigidbody), typeof(CollisionManager));
            ball.transform.SetParent(prefab.transform);
            // Resting height: upper board at y 2 plus half its 0.5 thickness is 2.25, plus the
            // sphere's 0.5 radius gives 2.75. The reset check compares against this exact value.
            ball.transform.localPosition = new Vector3(-3, 2.75f, 0);
            var box = new GameObject("Box").transform;
            box.SetParent(prefab.transform);
            new GameObject("LuoShuang").transform.SetParent(box);
            var boards = new GameObject("Migong").transform;
            boards.SetParent(prefab.transform);
            // Upper is created before Lower, which fixes their order among the boards' children.
            var upper = Box("Upper", boards, new Vector3(0, 2, 0), new Vector3(10, 0.5f, 10));
            Box("Next", upper.transform, new Vector3(3, 0.75f, 0), new Vector3(1, 1, 4), true);
            var lower = Box("Lower", boards, new Vector3(0, -0.25f, 0), new Vector3(10, 0.5f, 10));
            // The wall spans x 4.5 to 5 at the lower board's right edge. It stops the ball, which
            // drops while the board tilts right, from rolling off that side.
            Box("Wall", lower.transform, new Vector3(4.75f, 1.25f, 0), new Vector3(0.5f, 2, 10));
            // The end lies at x -3, opposite the hole, so only a left tilt reaches it.
            Box("End", lower.transform, new Vector3(-3, 0.75f, 0), new Vector3(1, 1, 4), true);
            Engine.Load<MainManager>(m => m.smallGameScenePrefab = new List<GameObject> { prefab });
            Engine.Load<StageManager>();
            Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(m => m.sounds = new[] { "moveBall", "dropBall", "openLock" }
                .Select(n => (AudioClip)Engine.Placeholder(null, n, typeof(AudioClip))).ToArray());
            Engine.Load<GameManager>();
            Engine.Load<TutorialsManager>();
            Engine.Load<WeatherManager>();
            // Tagged MainCamera so that Camera.main finds it.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var game = Engine.Load<BallanceManager>(m => m.firstPersonScene.sgid = ConstPara.smallGame.ballance);
            Object.DestroyImmediate(prefab);   // an asset, not part of the scene
            Engine.Tick(160);                  // the camera moves over the maze

            Drag(-800, 120);                   // tilt left: the ball rolls off the board, is put back at its start, the maze levelled
            Engine.Tick(100);
            // The ball is put back at exactly its prefab position, not merely near it.
            Assert.Equal(new Vector3(-3, 2.75f, 0), game.Ballance.transform.localPosition);
            Assert.Equal(Vector3.zero, game.Maze.transform.localRotation.eulerAngles);
            Drag(800, 200);                    // tilt right: the ball rolls into the hole
            Engine.Tick(100);
            Assert.False(game.MazeBedded.GetChild(0).gameObject.activeSelf);
            // The lower board's top is at y 0, so a ball resting on it sits near 0.5. The bound of
            // 1 separates it from the upper board's 2.75.
            Assert.True(game.Ballance.transform.localPosition.y < 1f);   // fallen onto the lower board
            Drag(-800, 250);                   // tilt left: the ball rolls into the end
            Engine.Tick(60);

            Assert.False(game.Ballance.activeSelf);
            Assert.False(game.MazeBedded.GetChild(1).gameObject.activeSelf);
            Assert.Equal(new Vector3(0, 270, 90), game.BoxCover.localRotation.eulerAngles);
            Assert.False(game.enabled);
            // Finished games are stored as the enum's integer value in text.
            Assert.Contains(((int)ConstPara.smallGame.ballance).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["202"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
