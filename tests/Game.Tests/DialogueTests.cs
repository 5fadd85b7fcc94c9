using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C6 Dialogue: a point's stage opens an NPC's dialogue after the fade; Chat lists the NPC's topics, a topic runs its
    // point's talk on the typewriter board (a click completes the text, the next closes it) and comes back marked
    // talked; Show offers the bag's tools, a tool shown ends on the NPC's line back in the show panel; Quit closes it and gives the player back control.
    public class DialogueTests : HostTest
    {
        [Fact]
        public void NpcDialogue_ChatATopic_ShowATool_ThenQuit()
        {
            var mm = ExploringTests.NewGameIn(2, m =>
            {
                // Point 960's only command, npc$7, opens NPC 7's dialogue.
                DataManager.Instance.interacts["960"] = new InteractiveModle(new JSONObject(
                    "{\"id\":\"960\",\"type\":0,\"terms\":[{\"term\":\"none\"}],\"cmds\":[{\"cmd\":\"npc$7\"}]}"));
                // The trigger collider and the InteractPoint tag let the player overlap the point.
                // The player is moved to the origin so that it stands inside it.
                var ip = new GameObject("ip960", typeof(BoxCollider2D), typeof(InteractPoint)) { tag = "InteractPoint" };
                ip.transform.SetParent(m.Scenes[0].transform);
                ip.GetComponent<BoxCollider2D>().isTrigger = true;
                ip.GetComponent<InteractPoint>().iid = "960";
            }, "Scene_1_1");
            var dialogue = DialogueManager.instance();
            var board = Canvas_Main.instance().TalkingBoard;
            mm.Player.transform.position = Vector3.zero;
            // Tool 1 in the bag is the first tool the Show panel offers later.
            DataManager.Instance.player.hasTools.Add("1");
            Engine.Tick();

            // Z is pressed and released on separate ticks. The 30 ticks after that cover the fade
            // before the dialogue shows.
            HostInput.Key(KeyCode.Z, true);
            Engine.Tick();
            HostInput.Key(KeyCode.Z, false);
            Engine.Tick(30);
            Assert.True(dialogue.isChatShow);
            Assert.True(dialogue.DialoguePanel.activeSelf && dialogue.NPCbk.activeSelf);
            Assert.True(dialogue.Hint.activeSelf);
            // The stage is cleared once it has handed over to the dialogue.
            Assert.Null(StageManager.instance().stage);

            HostInput.Click(dialogue.ChatBut.gameObject);
            Engine.Tick();
            var topic = dialogue.ChatPanel.GetComponent<DialogueChat>().dialogueParten.GetChild(0);
            Assert.Equal("打听一下", topic.GetComponentInChildren<Text>().text);
            // The RawImage mark stays hidden until the topic has been talked.
            Assert.False(topic.Find("RawImage").gameObject.activeSelf);

            HostInput.Click(topic.gameObject);
            Engine.Tick(5);
            Assert.False(dialogue.ChatPanel.activeSelf);
            Assert.True(board.gameObject.activeSelf);
            // After 5 ticks the typewriter is still writing, so the first click has to complete
            // the text.
            Assert.NotEqual("这里好像没什么特别的。", board.TalkContent.text);
            HostInput.Click(board.gameObject);
            // There is no tick between the click and this check: completing the text is immediate.
            Assert.Equal("这里好像没什么特别的。", board.TalkContent.text);
            Assert.True(board.subscript.activeSelf);
            HostInput.Click(board.gameObject);
            Engine.Tick();
            // The second click closes the board and goes back to the chat panel, which now marks
            // the topic talked.
            Assert.False(board.gameObject.activeSelf);
            Assert.True(dialogue.ChatPanel.activeSelf);
            Assert.True(dialogue.NPC.isTalked("打听一下"));

            HostInput.Click(dialogue.ChatPanel.GetComponent<DialogueChat>().ReturnBut.gameObject);
            // Leaving the chat panel hides the Hint.
            Assert.False(dialogue.Hint.activeSelf);
            HostInput.Click(dialogue.ShowBut.gameObject);
            Engine.Tick(10);
            var show = dialogue.ShowPanel.GetComponent<DialogueShow>();
            Assert.Equal("1", show.Tid);
            Assert.Equal("打火机", show.Tname.text);
            HostInput.Click(show.ShowPropsBut.gameObject);
            Assert.True(board.gameObject.activeSelf);
            Assert.False(dialogue.ShowPanel.activeSelf);
            HostInput.Click(board.gameObject);      // NPC 7 has no answer for the lighter: its common line ends the show
            // This click closes the board and goes back to the show panel.
            HostInput.Click(board.gameObject);
            Assert.True(dialogue.ShowPanel.activeSelf);
            HostInput.Click(show.ReturnBut.gameObject);
            Assert.True(dialogue.DialoguePanel.activeSelf);

            HostInput.Click(dialogue.QuitBut.gameObject);
            Assert.False(dialogue.isChatShow);
            Assert.Null(dialogue.NPC);
            Assert.False(dialogue.NPCbk.activeSelf);
        }
    }
}
