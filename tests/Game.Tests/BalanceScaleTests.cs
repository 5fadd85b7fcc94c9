/*
 * Builds the weighing mini-game by hand and plays it through input. Open loads the game data and a
 * fresh save, an orthographic camera, the managers and the weigh scene, then configures
 * WeighGameManager with a weight prefab, two banks, two pans made by Pan, a clickable balance at
 * (2, -1) and the end plate. The first test weighs the 3 kg weight against a 2 kg one, returns
 * both, lays the heavy one on the plate and checks the cap, hint, progress and tool. The second
 * spends every weighing, lays a light weight on the plate to lose, then resets. Each step waits a
 * fixed number of ticks before its asserts.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // M15 Balance scale: of ten weights one is heavier; weighed on the scale and laid on the end plate, it opens
    // the cap and gives the tool inside.
    public class BalanceScaleTests : MiniGameTest
    {
        /// <summary>
        /// Holds the button through a 0.3-unit step away from the start point before jumping to the
        /// target, then releases at the target.
        /// </summary>
        void Drag(Vector3 from, Vector3 to) { Mouse(from, true); Mouse(from + new Vector3(0.3f, 0.3f, 0), true); Mouse(to, true); Mouse(to, false); }

        /// <summary>
        /// Returns the pan rather than its tray; SetParent with false keeps the pan's zero local
        /// position, so the pan sits exactly where the tray was placed.
        /// </summary>
        static Transform Pan(string name, Transform owner, Vector3 at)
        {
            var tray = new GameObject("Tray" + name).transform;   // the pan's tray, which the scale raises and lowers
            tray.SetParent(owner);
            tray.position = at;
            var pan = new GameObject(name, typeof(BoxCollider2D)).transform;
            // A 2 by 1 collider, so a press up to one unit either side of the pan's centre still
            // lands on it.
            pan.GetComponent<BoxCollider2D>().size = new Vector2(2, 1);
            pan.SetParent(tray, false);
            return pan;
        }

        // The weighing room loaded as its interact point loads it: ten weights on the table, the scale, the end plate.
        WeighGameManager Open()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("weighTest", true);
            Engine.Load<EventSystem>();
            // Tagged MainCamera and placed at z -10, looking at the plane z = 0 where every piece
            // here is placed.
            cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" }.GetComponent<Camera>();
            cam.orthographic = true;
            cam.transform.position = new Vector3(0, 0, -10);
            // The scene asset gets its mode and game id before MainManager is loaded with it in
            // Scenes, which is what LoadScene("weigh") later opens.
            var scene = Resources.Load<FirstPersonScene>("Scene_weigh");
            scene.mode = ConstPara.GameMode.firstPerson;
            scene.sgid = ConstPara.smallGame.Weigh;
            var main = Engine.Load<MainManager>(m =>
            {
                m.PlayerPrefab = Resources.Load<PlayerManager>("Player").gameObject;
                m.Scenes.Add(scene.gameObject);
            });
            Engine.Load<StageManager>();
            var canvas = Engine.Load<Canvas_Main>(c => Engine.Fill(c.BackPackPanle.AddComponent<BackPackManager>()));
            // Five placeholder clips, one for each sound name, built in this order.
            Engine.Load<AudioManager>(m => m.sounds = new[] { "DownTray", "DownDesk", "BalanceMove", "OpenCap", "GainTool" }
                .Select(n => (AudioClip)Engine.Placeholder(null, n, typeof(AudioClip))).ToArray());
            Engine.Load<GameManager>();
            Engine.Load<TutorialsManager>();
            Engine.Load<WeatherManager>();
            Engine.Tick();
            canvas.BackPackDown(true);    // the backpack opened and closed once on the way
            canvas.BackPackDown(false);
            main.LoadScene("weigh", ConstPara.GameMode.firstPerson);
            var game = Engine.Load<WeighGameManager>(m =>
            {
                // Four x values for EndWeight_X; the tests never read them back.
                m.EndWeight_X = new[] { 1f, 2f, 3f, 4f };
                var weight = Resources.Load<GameObject>("weight");
                // The prefab gets the weight tag, layer 11, a Weight component, a sprite and a 0.5
                // by 0.5 collider before the manager spawns copies of it.
                weight.tag = "weight";
                weight.layer = 11;
                weight.AddComponent<Weight>();
                weight.AddComponent<SpriteRenderer>();
                weight.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                m.weightProfad = weight;
                // The banks sit at x -7 and -4, the pans at (0, 2) and (4, 2), the balance at (2,
                // -1) and the plate at (6, -3), so no two colliders overlap.
                m.LeftBank.position = new Vector3(-7, -4, 0);
                m.RightBank.position = new Vector3(-4, -4, 0);
                m.BalanceLeft = Pan("BalanceLeft", m.transform, new Vector3(0, 2, 0));
                m.BalanceRight = Pan("BalanceRight", m.transform, new Vector3(4, 2, 0));
                new GameObject("Balance", typeof(BoxCollider2D)).transform.position = new Vector3(2, -1, 0);
                m.EndWeight.gameObject.AddComponent<BoxCollider2D>();
                m.EndWeight.position = new Vector3(6, -3, 0);
                // Starts hidden: the first test expects it shown once the right weight is placed,
                // the second expects it still hidden after a wrong one.
                m.EndWeightBK.gameObject.SetActive(false);
            });
            Engine.Tick(10);
            return game;
        }

        [Fact]
        public void HeavierWeightFoundAndLaidOnThePlate_OpensTheCapAndFinishesTheGame()
        {
            var game = Open();
            var canvas = Canvas_Main.instance();
            var weights = game.GetComponentsInChildren<Weight>();
            Assert.Equal(10, weights.Length);
            // Single throws unless exactly one weight weighs 3, so this also checks that only one
            // is heavier.
            var heavy = weights.Single(w => w.kg == 3);
            var light = weights.First(w => w.kg == 2);
            Drag(heavy.transform.position, game.BalanceLeft.position);
            Drag(light.transform.position, game.BalanceRight.position);
            Press(new Vector3(2, -1, 0));   // weigh
            Engine.Tick(160);
            // After 160 ticks the pointer has tilted to 5 degrees for a heavier left pan; compared
            // to two decimal places.
            Assert.Equal(5f, game.BalancePointer.localEulerAngles.z, 2);   // the left pan is heavier
            // Presses 0.8 left of each pan's centre, still inside its 2-wide collider.
            Press(game.BalanceLeft.position + new Vector3(-0.8f, 0, 0));   // the weights back to the table
            Press(game.BalanceRight.position + new Vector3(-0.8f, 0, 0));
            Drag(heavy.transform.position, game.EndWeight.position);
            Engine.Tick(250);

            Assert.Same(game.EndWeight, heavy.transform.parent);
            Assert.True(game.EndWeightBK.gameObject.activeSelf);
            // The cap has moved to (1, 2.6, 0) under EndWeightBK after the 250 ticks.
            Assert.Equal(new Vector3(1, 2.6f, 0), game.EndWeightBK.Find("EndWeight/Cap").localPosition);
            Assert.Equal(DataManager.Instance.languageModles["645"].getContent(DataManager.Instance.language), canvas.HintLine.text);
            // Finished games are kept as the game id's number in text.
            Assert.Contains(((int)ConstPara.smallGame.Weigh).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Contains("58", DataManager.Instance.player.hasTools);
            Assert.True(canvas.ExplainPanle.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EmptyPansWrongWeightOrNoWeighingsLeft_GiveTheirResults()
        {
            var game = Open();
            string Text(string id) => DataManager.Instance.languageModles[id].getContent(DataManager.Instance.language);
            var hint = Canvas_Main.instance().HintLine;
            var balance = new Vector3(2, -1, 0);
            var lights = game.GetComponentsInChildren<Weight>().Where(w => w.kg == 2).ToArray();

            // An empty weighing still counts: this is the first of three and shows hint 642.
            Press(balance);                                        // nothing on the pans: a weighing spent
            Assert.Equal(Text("642"), hint.text);
            Drag(lights[0].transform.position, game.BalanceLeft.position);
            Drag(lights[1].transform.position, game.BalanceRight.position);
            // The second and third weighings, both with a 2 kg weight on each pan.
            Press(balance);
            Press(balance);
            Engine.Tick(160);
            // Equal weights leave the pointer at 0 degrees.
            Assert.Equal(0f, game.BalancePointer.localEulerAngles.z, 2);   // two light weights: level
            // A fourth press finds no weighings left and shows hint 643.
            Press(balance);                                        // the fourth weighing: none left
            Assert.Equal(Text("643"), hint.text);

            // Laying a wrong weight ends the game at once, with no ticks between the drag and the
            // asserts.
            Drag(lights[2].transform.position, game.EndWeight.position);   // a light weight on the plate
            Assert.True(game.GameOverUI.activeSelf);
            Assert.Equal(Text("644"), game.OverText.text);
            Assert.False(game.EndWeightBK.gameObject.activeSelf);

            // After the reset the plate and pans are empty, all ten weights are back on the banks
            // with one 3 kg weight among them, and the game is not recorded as finished.
            HostInput.Click(game.ResetBut.gameObject);             // again, with new weights
            Engine.Tick(10);
            Assert.False(game.GameOverUI.activeSelf);
            Assert.Equal(0, game.EndWeight.childCount);
            Assert.Equal(0, game.BalanceLeft.childCount + game.BalanceRight.childCount);
            Assert.Equal(10, game.LeftBank.childCount + game.RightBank.childCount);
            Assert.Single(game.GetComponentsInChildren<Weight>(), w => w.kg == 3);
            Assert.DoesNotContain(((int)ConstPara.smallGame.Weigh).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
