using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C7 Story stages: the cut-scene hand slides across in its tween sequence, then hides.
    public class StoryTests : HostTest
    {
        [Fact]
        public void Hand0_SlidesAcrossThenHides()
        {
            var hand = Engine.Load<HandAnimator>(h => h.name = "hand_0");
            hand.gameObject.AddComponent<SpriteRenderer>();

            hand.handAnimator(0);
            // After 100 frames the hand is still sliding; -5.44 is its x under OutQuad at that
            // point.
            Engine.Tick(100);
            Assert.True(hand.gameObject.activeSelf);
            Assert.Equal(-5.44f, hand.transform.localPosition.x, 2); // OutQuad, DOTween's default ease

            // 151 more frames end the sequence at (-13, 5), and then the hand hides.
            Engine.Tick(151);
            Assert.False(hand.gameObject.activeSelf);
            Assert.Equal(-13f, hand.transform.localPosition.x, 3);
            Assert.Equal(5f, hand.transform.localPosition.y, 3);
        }
    }
}
