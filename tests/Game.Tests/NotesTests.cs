using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C5 Notes: a point's stage gives a note page (this platform's, this language's image) that goes into the notebook
    // before its blank last page, with the new-note tip; opening the notebook clears the tip and holds the player;
    // the talk read there is kept in the thoughts log that Recall lists.
    public class NotesTests : HostTest
    {
        static Sprite Page(string name) => (Sprite)Engine.Placeholder(null, name, typeof(Sprite));

        [Fact]
        public void NoteFromAStage_IntoTheNotebook_AndTheTalkIntoTheThoughtsLog()
        {
            var mm = ExploringTests.NewGameIn(2, m =>
            {
                // Point 970 is passive (type 1) and runs once. Its commands give note 0 of stage
                // 1, then a talk.
                DataManager.Instance.interacts["970"] = new InteractiveModle(new JSONObject(
                    "{\"id\":\"970\",\"type\":1,\"terms\":[{\"term\":\"times*1\"}],\"cmds\":[{\"cmd\":\"note$0$1%talk$0\"}]}"));
                var ip = new GameObject("ip970", typeof(BoxCollider2D), typeof(InteractPoint)) { tag = "InteractPoint" };
                ip.transform.SetParent(m.Scenes[0].transform);
                ip.transform.position = new Vector3(-1, 0, 0);
                ip.GetComponent<BoxCollider2D>().isTrigger = true;
                ip.GetComponent<InteractPoint>().iid = "970";
                // Only win_ch is expected in the notebook, so the en page beside it checks that
                // the language is used in the choice.
                m.noteImage.AddRange(new[] { Page("UINote_0_win_en"), Page("UINote_0_win_ch") });
                // The blank last page, which the new note must land before.
                Canvas_Main.instance().notebook.bookPages.Add(Page("UINote_default"));
            }, "Scene_1_1");
            var canvas = Canvas_Main.instance();
            var data = DataManager.Instance;

            HostInput.Key(KeyCode.D, true);      // a passive point: walking in starts it
            Engine.Tick(60);
            HostInput.Key(KeyCode.D, false);
            Engine.Tick();
            // The new page goes before UINote_default, which stays last.
            Assert.Equal(new[] { "UINote_0_win_ch", "UINote_default" }, canvas.notebook.bookPages.ConvertAll(p => p.name));
            // The gained-page record drops the language suffix.
            Assert.Contains("UINote_0_win", data.player.gainedNotePages);
            Assert.True(canvas.GainNoteTips.activeSelf && data.save.isHaveNewNote);
            // Two clicks read the talk through, and the stage then ends.
            HostInput.Click(canvas.TalkingBoard.gameObject);
            HostInput.Click(canvas.TalkingBoard.gameObject);
            Assert.Null(StageManager.instance().stage);

            HostInput.Click(canvas.NoteBookBut.gameObject);
            Assert.True(canvas.BookPanel.gameObject.activeSelf);
            Assert.False(data.save.isHaveNewNote);
            var x = mm.Player.transform.position.x;
            HostInput.Key(KeyCode.D, true);
            Engine.Tick(10);
            HostInput.Key(KeyCode.D, false);
            // The player does not move while the notebook is open.
            Assert.Equal(x, mm.Player.transform.position.x);
            HostInput.Click(canvas.BookPanel.gameObject);
            Assert.False(canvas.BookPanel.gameObject.activeSelf);

            var recall = Engine.Load<Recall>(r =>       // the thoughts panel: a button closing it, its scroll bar
            {
                r.gameObject.AddComponent<Button>();
                r.ScrollRect.verticalScrollbar = r.ScrollRect.gameObject.AddComponent<Scrollbar>();
            });
            recall.InitRecall();
            Engine.Tick(2);
            // The talk read at the point is the first line of the thoughts log.
            Assert.Equal("这里好像没什么特别的。", recall.RecallTransform.GetChild(0).GetComponent<Text>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
