using EpicToonFX;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C11 Weather and effects: an effect light fades out over its life and is removed.
    public class EffectsTests : HostTest
    {
        [Fact]
        public void LightFade_DimsTheLightThenRemovesIt()
        {
            var go = new GameObject("flash", typeof(Light));
            go.GetComponent<Light>().intensity = 2f;
            var fade = go.AddComponent<ETFXLightFade>();
            // At 50 ticks a second, 6 ticks are 0.12 s of a 0.2 s life: 2 × (1 − 0.6) = 0.8. The
            // range allows a tick either way.
            fade.life = 0.2f;

            Engine.Tick(6);
            Assert.InRange(go.GetComponent<Light>().intensity, 0.7f, 1.1f);

            // By 16 ticks (0.32 s) the life is past and the Light is removed.
            Engine.Tick(10);
            Assert.Null(go.GetComponent<Light>());
        }
    }
}
