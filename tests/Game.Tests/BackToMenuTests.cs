using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C2 Save and load, in play: walking into a checkpoint autosaves; the game-over screen's Return goes back to the
    // menu (the game's scene, player and data gone, the home screen shown); Continue resumes at the autosaved spot.
    public class BackToMenuTests : HostTest
    {
        [Fact]
        public void CheckpointAutosave_BackToMenu_ThenContinue()
        {
            var mm = ExploringTests.NewGameIn(2, m =>
            {
                var point = new GameObject("CheckPoint", typeof(BoxCollider2D), typeof(CheckPoint)) { tag = "CheckPoint" };
                point.transform.SetParent(m.Scenes[0].transform);
                // The checkpoint lies to the right of the player, so holding D walks into it.
                point.transform.position = new Vector3(-1, 0, 0);
                point.GetComponent<BoxCollider2D>().isTrigger = true;
                point.GetComponent<CheckPoint>().checkPointID = "1_1";
            }, "Scene_1_1");
            var canvas = Canvas_Main.instance();
            var file = Path.Combine(Application.persistentDataPath, "PlayerData.json");
            var newGameSave = File.ReadAllText(file);     // a new game writes its save at once

            HostInput.Key(KeyCode.D, true);
            Engine.Tick(60);
            HostInput.Key(KeyCode.D, false);
            Engine.Tick();
            // The position is stored as parts joined by '*', with x first. Invariant culture keeps
            // '.' as the decimal point on any locale.
            var saved = float.Parse(DataManager.Instance.save.pos.Split('*')[0], System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(saved, -2.01f, -1.5f);     // where the player stepped into the checkpoint
            // A changed file shows that the checkpoint wrote a new save over the new game's one.
            Assert.NotEqual(newGameSave, File.ReadAllText(file));
            Assert.True(canvas.SaveTips.activeSelf);
            Assert.Equal("1_1", DataManager.Instance.save.checkPointID);

            // The player walks on past the checkpoint. Continue must bring it back to the saved x,
            // not to where it stopped.
            HostInput.Key(KeyCode.D, true);
            Engine.Tick(50);
            HostInput.Key(KeyCode.D, false);
            var over = GameOverManager.instance();
            over.Buttons.SetActive(true);       // the game-over screen
            HostInput.Click(over.returnBut.gameObject);
            Engine.Tick();
            Assert.True(canvas.isHome);
            Assert.True(canvas.loginPanle.StartGame.activeSelf);
            Assert.False(canvas.playPanle.gameObject.activeSelf);
            Assert.False(over.Buttons.activeSelf);
            // Back at the menu the save data is dropped.
            Assert.Null(DataManager.Instance.save);
            Assert.True(mm.Scene == null && mm.Player == null);
            Assert.Null(Camera.main.transform.Find("BGM"));

            canvas.ContinueGame();
            Engine.Tick(5);
            Assert.False(canvas.isHome);
            // The saved scene is instantiated again, so it carries Unity's clone suffix.
            Assert.Equal("Scene_1_1(Clone)", mm.Scene.name);
            // Compared to 3 decimal places.
            Assert.Equal(saved, mm.Player.transform.position.x, 3);
            Assert.Equal("1_1", DataManager.Instance.save.checkPointID);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
