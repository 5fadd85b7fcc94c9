using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C3 Exploring: a new game enters its first side-scrolling scene, the player walks on grass (footsteps) with the
    // camera following, the play timer counts, and a scene switch records where the player left the last one.
    public class ExploringTests : HostTest
    {
        // A chapter bundle's scene prefab (kept out of the live scene): walking bounds, start point, a grass strip.
        internal static GameObject ScenePrefab(Transform bundle, string name, float left, float right, float startX)
        {
            // The two "B" colliders under Board are the walking bounds. The player's LeftConfine
            // is one of them.
            var scene = new GameObject(name, typeof(SceneObj));
            scene.transform.SetParent(bundle);
            var board = new GameObject("Board").transform;
            board.SetParent(scene.transform);
            foreach (var x in new[] { left, right })
                new GameObject("B", typeof(BoxCollider2D)) { transform = { parent = board, position = new Vector3(x, 0, 0) } };
            var other = new GameObject("Other").transform;
            other.SetParent(scene.transform);
            // The player starts at OrginPos: with startX = -3 that is (-3, -1, 0).
            new GameObject("OrginPos") { transform = { parent = other, position = new Vector3(startX, -1, 0) } };
            var grass = new GameObject("Grass", typeof(BoxCollider2D), typeof(PlayerRoleWalk)) { tag = "RoleWalk" };
            grass.transform.SetParent(scene.transform);
            grass.GetComponent<BoxCollider2D>().isTrigger = true;
            // With bounds -20 and 20 the grass is 80 wide around the scene's origin, so every
            // walkable x is on grass.
            grass.GetComponent<BoxCollider2D>().size = new Vector2(2 * (right - left), 10);
            return scene;
        }

        internal static MainManager NewGameIn(params string[] scenes) => NewGameIn(2, null, scenes);

        // seed: the dice of the scene's random boss (seed 2: no boss in Scene_1_1, seed 1: the boss shows up)
        internal static MainManager NewGameIn(int seed, System.Action<MainManager> dress, params string[] scenes)
        {
            Program.Boot(new string[0]);
            var mm = MainManager.instance();
            // Unity raises trigger contacts only when a Rigidbody2D takes part. Being kinematic,
            // the rigidbody leaves the player's movement to the game.
            mm.PlayerPrefab.AddComponent<BoxCollider2D>();      // the player prefab's body
            mm.PlayerPrefab.AddComponent<Rigidbody2D>().isKinematic = true;
            Engine.Tick(2);
            var bundle = new GameObject("chacpter_1");
            // The bundle is inactive so its prefabs stay out of the live scene. The game plays
            // clones of them, named "(Clone)".
            bundle.SetActive(false);
            foreach (var s in scenes) mm.Scenes.Add(ScenePrefab(bundle.transform, s, -20, 20, -3));
            dress?.Invoke(mm);
            HostInput.Click(Canvas_Main.instance().NewGameBut.gameObject);
            Engine.Tick(5);
            HostInput.Click(DifficultyManager.instance().NormalBut.gameObject);
            // The seed is set just before InitScene, where the boss is rolled.
            UnityEngine.Random.InitState(seed);
            mm.InitScene(true);     // what the opening cartoon's end calls (CartoonsManager)
            Engine.Tick();
            return mm;
        }

        [Fact]
        public void NewGame_WalkThroughTheFirstScene_ThenSwitchScene()
        {
            var mm = NewGameIn("Scene_1_1", "Scene_1_2");
            var save = DataManager.Instance.save;
            var player = PlayerManager.Instance;
            Assert.Equal("Scene_1_1(Clone)", mm.Scene.name);
            Assert.Equal(new Vector3(-3, -1, 0), player.transform.position);
            Assert.Equal("B", player.LeftConfine.name);
            Assert.False(mm.Boss.activeSelf);

            HostInput.Key(KeyCode.D, true);
            // Holding D for 100 ticks walks from -3 to about -1. At 50 ticks a second that is 2 s,
            // which is the timeInt checked below.
            Engine.Tick(100);
            HostInput.Key(KeyCode.D, false);
            Engine.Tick();

            Assert.Equal(-1f, player.transform.position.x, 1);
            // The camera has followed the player rightward, to past -1.5.
            Assert.True(Camera.main.transform.position.x > -1.5f);
            // The roleWalk_grass child is the footstep effect while the player walks on grass.
            Assert.NotNull(player.transform.Find("roleWalk_grass"));
            Assert.Equal(2, save.timeInt);

            var first = mm.Scene;
            mm.LoadScene("1_2", ConstPara.GameMode.hor);

            Assert.Equal("1_2", save.sceneID);
            Assert.True(save.allSceneLastPos.ContainsKey("1_1"));
            Assert.Equal(-1f, save.allSceneLastPos["1_1"].x, 1);
            // Unity's bool conversion is false for a destroyed object, so this checks that the old
            // scene is gone.
            Assert.False(first);
            Assert.Equal("Scene_1_2(Clone)", mm.Scene.name);
            // The new scene puts the player at its own start x of -3.
            Assert.Equal(-3f, player.transform.position.x);
            Assert.Empty(Engine.Exceptions);
        }

        // A first-person scene asked to go to a scene that does not exist lifts the fade and stays where it is.
        [Fact]
        public void FirstPersonLoadOfAMissingScene_FadesBackWithoutError()
        {
            NewGameIn("Scene_1_1");
            // These give the fade animator the In and Out states the scene load switches between.
            HostMedia.TriggerStates["In"] = "In";
            HostMedia.TriggerStates["Out"] = "Out";
            var scene = new GameObject("fp").AddComponent<FirstPersonScene>();
            Engine.Tick();

            scene.LoadScene("nope");
            Engine.Tick(60);

            Assert.Empty(Engine.Exceptions);
            Assert.True(Canvas_Main.instance().fadeCanvasAtr.GetCurrentAnimatorStateInfo(0).IsName("Out"));
            Assert.Equal("Scene_1_1(Clone)", MainManager.instance().Scene.name);
        }

        static void PressX()
        {
            // Press and release fall on separate ticks, so the key's down and up are each seen.
            HostInput.Key(KeyCode.X, true); Engine.Tick();
            HostInput.Key(KeyCode.X, false); Engine.Tick();
        }

        [Fact]
        public void MaskTakenOff_XWhileItCoolsDown_SaysItIsStillCoolingDown()
        {
            NewGameIn("Scene_1_1");
            var player = PlayerManager.Instance;
            player.MaskSprite = new Sprite[2];
            FirstScene.GiveTools("25");   // the mask
            PressX(); Engine.Tick(60); PressX();   // worn about a second, then taken off: it cools down

            foreach (var (language, text) in new[] { (ConstPara.Language.SimplifiedChinese, "面具还在冷却，暂时不能戴。"),
                (ConstPara.Language.English, "The mask is still cooling down."), (ConstPara.Language.TraditionalChinese, "面具還在冷卻，暫時不能戴。") })
            {
                // The hint follows the current language, so each language is checked with its own
                // press.
                DataManager.Instance.exchangeLanguage((int)language);
                PressX();
                Assert.Equal(text, Canvas_Main.instance().HintLine.text);
            }
            Assert.False(player.isWearMask);
            // While maskCD is above 0, X cannot put the mask back on.
            Assert.True(player.maskCD > 0);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
