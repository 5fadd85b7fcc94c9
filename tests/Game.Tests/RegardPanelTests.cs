/*
 * Checks the about panel's platform-dependent layout and its link buttons. It loads game data, a
 * tagged main camera, the main canvas, an audio manager with two click sounds, and the panel
 * itself. It then presses the panel's buttons and compares the URLs the host records as opened, in
 * order. Closing the panel, setting the host platform to Android and re-enabling it shows that the
 * visible child is chosen again each time the panel becomes active.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C16 Links: the "about us" panel shows the platform's links and opens the studio's pages (the QQ group by language).
    public class RegardPanelTests : HostTest
    {
        [Fact]
        public void RegardPanel_ShowsThePlatformsLinks_AndOpensThePages()
        {
            DataManager.Instance.InitGameData();
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(a => a.sounds = new[] { "click_addtive", "click_passive" }
                .Select(n => (AudioClip)Engine.Placeholder(a.transform, n, typeof(AudioClip))).ToArray());
            var panel = Engine.Load<RegardPanleManager>(r => r.gameObject.AddComponent<Button>());
            Engine.Tick();
            Assert.True(panel.WindowsEditor.activeSelf);
            Assert.False(panel.Android.activeSelf);

            HostInput.Click(panel.WeiBoBut.gameObject);
            panel.qqBtnDown();                           // the QQ group button, in Chinese
            // The language switch between the two calls is why the same group button yields a
            // second, different page in the expected list.
            DataManager.Instance.exchangeLanguage(1);
            panel.qqBtnDown();                           // and in English
            Assert.Equal(new[] { "https://social.example/u/studio", "https://chat.example/group/join", "https://community.example/invite" },
                HostSettings.OpenedUrls);

            HostInput.Click(panel.CloseBtn.gameObject);
            Assert.False(panel.gameObject.activeSelf);
            HostSettings.Platform = RuntimePlatform.Android;
            panel.gameObject.SetActive(true);
            Assert.True(panel.Android.activeSelf);
            Assert.False(panel.WindowsEditor.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
