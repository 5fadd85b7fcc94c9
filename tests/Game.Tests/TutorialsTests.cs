using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C14 Tutorials: a tutorial point shown during the tutorials starts the run lesson on the key panel; once the
    // player has run it ends, is recorded as taught, and is not shown again.
    public class TutorialsTests : HostTest
    {
        [Fact]
        public void RunLesson_ShowsTheKeyPanel_ThenEndsAndIsRemembered()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("TutorialsTest", true);
            var canvas = Engine.Load<Canvas_Main>();
            // The tutorial point starts a lesson only while isTutorials is set.
            var tutorials = Engine.Load<TutorialsManager>(t => t.isTutorials = true);
            Engine.Load<TutorialsFinishedStart>(p => p.TeachContent = ConstPara.teachContent.run);
            Engine.Tick(30);   // after the fade (0.5 s)

            var panel = canvas.Tutorials.transform;
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(DataManager.Instance.getTextByLanguage("649"), panel.Find("Text").GetComponent<Text>().text);
            // The key is shown by its display name.
            Assert.Equal("Left Shift", panel.Find("Key/bk/KeyCode").GetComponent<Text>().text);
            Assert.Equal(DataManager.Instance.getTextByLanguage("648"), panel.Find("Function").GetComponent<Text>().text);
            Assert.True(panel.GetComponent<HorizontalLayoutGroup>().enabled);

            // Called directly instead of simulating the run.
            tutorials.TutorialsEnd();   // what the player's first run calls (PlayerManager.StatusChange, Left Shift)
            Assert.False(panel.gameObject.activeSelf);
            // The lesson is recorded under its enum name.
            Assert.Contains("run", DataManager.Instance.player.finishedTeach);

            // Starting a lesson already taught clears isTutorials and leaves the panel hidden.
            tutorials.TutorialsStart(ConstPara.teachContent.run);
            Assert.False(tutorials.isTutorials);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
