/*
 * Runs the TV mini game through its knob. MainManager gets two placeholder video clips, "snow"
 * then "programme", and TVManager gets a knob piece tagged "TVCtroller". Each press at the knob's
 * coordinates, followed by 60 frames, moves the displayed channel on by one from "1". The finish
 * is recorded only after a further 60 frames, and by then the clip is back to "snow" and the
 * button object is active.
 */
using StandIn;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    // M27 TV channels: each click turns the knob one channel on; channel nine plays its programme, which ends the game.
    public class TvChannelsTests : MiniGameTest
    {
        [Fact]
        public void KnobTurnedToChannelNine_PlaysTheProgrammeAndFinishesTheGame()
        {
            LoadScene("trunButton");
            var clips = new[] { "snow", "programme" };
            MainManager.instance().clips = System.Array.ConvertAll(clips, n => (VideoClip)Engine.Placeholder(null, n, typeof(VideoClip)));
            var game = Engine.Load<TVManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.changeTV;
                Piece("Knob", m.transform, 2, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TVControlSwitch)).tag = "TVCtroller";
            });
            Engine.Tick();
            Assert.Equal("1", game.Channeltext.text);

            // Eight presses, one for each of channels 2 to 9, starting from the "1" asserted
            // above.
            for (int channel = 2; channel <= 9; channel++)
            {
                Press(new Vector3(2, 0, 0));
                Engine.Tick(60);
            }
            Assert.Equal("9", game.Channeltext.text);
            Assert.Equal("programme", game.videoPlayer.clip.name);
            Assert.False(Finished(ConstPara.smallGame.changeTV));
            // Reaching channel nine alone does not finish the game; these extra 60 frames are what
            // the finish check below depends on.
            Engine.Tick(60);

            Assert.True(Finished(ConstPara.smallGame.changeTV));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["75"].currentCmd);
            Assert.Equal("snow", game.videoPlayer.clip.name);
            Assert.True(game.ButObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
