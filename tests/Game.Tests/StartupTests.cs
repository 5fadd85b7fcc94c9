/*
 * Checks two start-up steps. First, once StartGameChange's video is prepared, its second texture
 * becomes both the video's target and the RawImage's texture. Second, LoginStart.LoginEnd shows
 * the StartGame object, plays its show state and hides the login object.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C1 Start-up: the start screen's video shows on its render texture once prepared.
    public class StartupTests : HostTest
    {
        [Fact]
        public void StartGameChange_ShowsTheVideoWhenPrepared()
        {
            var first = (Texture)Engine.Placeholder(null, "still", typeof(RenderTexture));
            var movie = (RenderTexture)Engine.Placeholder(null, "movie", typeof(RenderTexture));
            // textures[1], the movie, is the one expected on the video; textures[0] is only a
            // still.
            var start = Engine.Load<StartGameChange>(s => s.textures = new[] { first, movie });

            Engine.Tick(2);

            Assert.Same(movie, start.Video.targetTexture);
            Assert.Same(movie, start.Video.GetComponent<RawImage>().texture);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LoginEnd_ShowsTheStartScreenAndHidesTheLogin()
        {
            var login = Engine.Load<LoginStart>(l => { l.StartGame = new GameObject("StartGame", typeof(Animator)); l.StartGame.SetActive(false); });
            Engine.Tick();

            // The trigger-to-state entry is set before LoginEnd, so the show trigger lands on a
            // state named show.
            HostMedia.TriggerStates["show"] = "show";
            login.LoginEnd();
            Engine.Tick();

            Assert.True(login.StartGame.activeSelf);
            Assert.True(login.StartGame.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("show"));
            Assert.False(login.gameObject.activeSelf);
        }
    }
}
