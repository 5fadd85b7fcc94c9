using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C9 Settings and sound: Esc in a game opens the settings panel (click sound); the volume slider sets the
    // listener's volume and remembers it; the voice toggles set AudioManager's voice (a locked one is refused with a
    // hint); choosing another difficulty asks to confirm and changes the save's difficulty; a UIAudio button plays
    // its clip; Close hides the panel and gives back the item drag.
    public class SettingsTests : HostTest
    {
        [Fact]
        public void SettingsPanel_Volume_Voice_Difficulty_AndClickSounds()
        {
            ExploringTests.NewGameIn(2, m =>
            {
                var panel = Canvas_Main.instance().SetPanle.GetComponent<SetManager>();
                panel.InsProfab();        // the panel's voice toggles, built by its own builder; its difficulty options
                // The difficulty confirmation panel starts hidden.
                panel.DifficultyTypePanle.SetActive(false);
                // The order sets the child indexes: child 0 is juqing and child 1 is normal, as
                // the asserts below expect.
                foreach (var mode in new[] { ConstPara.difficultyMode.juqing, ConstPara.difficultyMode.normal })
                {
                    var option = new GameObject(mode.ToString(), typeof(Toggle), typeof(DifficultyPanle));
                    option.GetComponent<DifficultyPanle>().difficultyType = mode;
                    option.transform.SetParent(panel.DifficultyTransform);
                }
            }, "Scene_1_1");
            var canvas = Canvas_Main.instance();
            var set = canvas.SetPanle.GetComponent<SetManager>();
            var save = DataManager.Instance.save;
            Engine.Tick();

            // The key is held for one tick and then released.
            HostInput.Key(KeyCode.Escape, true);
            Engine.Tick();
            HostInput.Key(KeyCode.Escape, false);
            Assert.True(canvas.SetPanle.gameObject.activeSelf);
            // The click sound is added under the canvas as click_addtive.
            Assert.NotNull(canvas.transform.Find("click_addtive"));
            Engine.Tick(2); foreach (Transform t in set.Talkingtransform) System.Console.WriteLine("DBG " + t.GetComponent<Talking>().talkingType + " " + t.GetComponent<Toggle>().isOn + " " + save.talkingAudioType);
            Assert.True(set.Talkingtransform.GetChild(2).GetComponent<Toggle>().isOn);     // the save's voice: PersonAudio
            Assert.True(set.DifficultyTransform.GetChild(1).GetComponent<Toggle>().isOn);  // the save's difficulty: normal
            Assert.False(set.DifficultyTypePanle.activeSelf);

            // A value of 0.3 shows as "30" and is stored in PlayerPrefs under ALLAudio.
            set.setAudio.value = 0.3f;
            Assert.Equal(0.3f, AudioListener.volume);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("ALLAudio"));
            Assert.Equal("30", set.AudioValue.text);

            HostInput.Click(set.Talkingtransform.GetChild(0).gameObject);
            Assert.Equal(ConstPara.TalkingAudioType.defaultAudio, save.talkingAudioType);
            Assert.False(AudioManager.instance().isdub);
            // The second voice is locked. It shows hint 346, leaves the first toggle on and does
            // not change the save.
            HostInput.Click(set.Talkingtransform.GetChild(1).gameObject);
            Assert.Equal(DataManager.Instance.getTextByLanguage("346"), canvas.HintLine.text);
            Assert.True(set.Talkingtransform.GetChild(0).GetComponent<Toggle>().isOn);
            Assert.Equal(ConstPara.TalkingAudioType.defaultAudio, save.talkingAudioType);
            Assert.Equal("0", AudioManager.instance().soundEffect);

            // Another difficulty only opens the confirmation; the save changes after VerifyBut is
            // clicked.
            HostInput.Click(set.DifficultyTransform.GetChild(0).gameObject);
            Assert.True(set.DifficultyTypePanle.activeSelf);
            HostInput.Click(set.VerifyBut.gameObject);
            Assert.Equal(ConstPara.difficultyMode.juqing, save.difficulty);
            // Confirming also records that the difficulty was changed.
            Assert.True(save.isExchangeDifficult);

            var button = new GameObject("ok", typeof(Button));
            button.AddComponent<UIAudio>().clip = AudioManager.instance().GetSound("click_passive");
            HostInput.Click(button);
            // UIAudio plays its clip from an AudioSource named after the clip, under the main
            // camera.
            Assert.True(Camera.main.transform.Find("click_passive").GetComponent<AudioSource>().isPlaying);

            HostInput.Click(set.CloseBut.gameObject);
            Assert.False(canvas.SetPanle.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
