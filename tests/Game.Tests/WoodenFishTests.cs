using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M19 Wooden fish: the fish is struck while each passing note lies on the board; five hits show the items' places.
    public class WoodenFishTests : MiniGameTest
    {
        // The wooden fish panel over the music board, with one interact point in the scene, opened by its button.
        MuYuPanle OpenPanel(out GameObject point)
        {
            LoadScene("MuYuYin", "click_addtive", "click_passive");
            // Mode and tool 23 are set before GameUIUpdate at the end of setup, which reads them.
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            DataManager.Instance.player.gainedTools.Add("23");
            var canvas = Canvas_Main.instance();
            var panel = canvas.MuYuPanle;
            // Notes start at x -4 and end at x 4, so each crosses the board at x 0.
            panel.MutePrefab.transform.localPosition = new Vector3(-4, 0, 0);
            panel.MutePrefab.AddComponent<BoxCollider2D>();
            panel.MutePrefab.tag = "UI";
            panel.endPos.localPosition = new Vector3(4, 0, 0);
            var board = Piece("MusicBoard", panel.transform, 0, 0, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(MuYuMusicBoard));
            // Trigger and kinematic, so the board detects notes passing without physics pushing
            // them.
            board.GetComponent<BoxCollider2D>().isTrigger = true;
            board.GetComponent<Rigidbody2D>().isKinematic = true;
            board.GetComponent<MuYuMusicBoard>().panle = panel;
            // Items are expected to appear at this point's position (5,5).
            point = Piece("InteractPoint", null, 5, 5, typeof(BoxCollider2D), typeof(InteractPoint));
            canvas.GameUIUpdate(false);
            Engine.Tick();

            HostInput.Click(canvas.MuYuBtn.btn.gameObject);
            return panel;
        }

        // The fish struck on each note while it lies on the board (the first `skip` notes let pass), until the cool-down starts.
        static void StrikeNotes(MuYuPanle panel, int skip)
        {
            GameObject seen = null;
            int notes = 0;
            // Stops when the cool-down starts or after 1500 frames, so a game that never succeeds
            // cannot hang the test.
            for (int frame = 0; frame < 1500 && DataManager.Instance.save.MuYuCD.getValue() == 0; frame++)
            {
                // Tracking the last note seen means a note lingering on the board is struck only
                // once.
                if (panel.isInAear && panel.clickMute != null && panel.clickMute != seen)
                {
                    seen = panel.clickMute;
                    // Skipped notes still count, so with skip 3 the strikes fall on notes 4 to 8.
                    if (++notes > skip) HostInput.Click(panel.muyuAtr.gameObject);
                }
                Engine.Tick();
            }
        }

        [Fact]
        public void FishStruckOnFiveNotes_ShowsTheItemsAndStartsTheCoolDown()
        {
            var panel = OpenPanel(out var point);
            var canvas = Canvas_Main.instance();
            StrikeNotes(panel, 0);

            Assert.Equal(5, DataManager.Instance.save.MuYuCD.getValue());
            Assert.False(panel.content.activeSelf);
            // Item clones must sit exactly at the interact point.
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == panel.ItemInsPrefab.name + "(Clone)" && t.position == point.transform.position);
            Assert.Equal(DataManager.Instance.languageModles["1606"].getContent(DataManager.Instance.language), canvas.HintLine.text);
            Assert.Empty(Engine.Exceptions);
        }

        // A round spawns eight notes: the last one can still be struck, so five hits on notes 4 to 8 succeed.
        [Fact]
        public void FirstThreeNotesLetPass_TheLastFiveStruck_Succeeds()
        {
            var panel = OpenPanel(out _);
            StrikeNotes(panel, 3);

            Assert.Equal(5, DataManager.Instance.save.MuYuCD.getValue());
            Assert.Equal(DataManager.Instance.languageModles["1606"].getContent(DataManager.Instance.language), Canvas_Main.instance().HintLine.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
