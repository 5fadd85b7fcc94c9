/*
 * Two checks on scene effects. In the first, snow at intensity 0.8 runs in an absOutdoor scene,
 * with wind, the "Mid0" sorting layer and active explosion and mist systems. Creating another
 * SceneObj then moves the fall system to sorting order -100 and turns the other two off. In the
 * second, each camera effect is chosen in turn; it enables only the matching filter component, and
 * its number is written to the save.
 */
using DigitalRuby.WeatherMaker;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C11 Weather and effects: snow set by a stage falls as the scene's surroundings allow; the camera filters switch.
    public class WeatherTests : HostTest
    {
        [Fact]
        public void Snow_FallsOutdoorsWithWind_AndMovesBehindTheSceneIndoors()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("WeatherTest", true);
            Engine.Load<UnityEngine.EventSystems.EventSystem>();
            var main = Engine.Load<MainManager>();
            var weather = Engine.Load<WeatherManager>();
            // The scene and its absOutdoor vibe are set before the first tick, and the outdoor
            // expectations below rest on them.
            main.Scene = new GameObject("Scene_1_1", typeof(SceneObj));
            main.Scene.GetComponent<SceneObj>()._sceneVibe = SceneObj.SceneVibe.absOutdoor;
            Engine.Tick();

            weather.changeWeather(WeatherManager.weatherType.snow, 0.8f);   // as the stage command weather$1$0.8 does
            Engine.Tick(250);

            var snow = weather.weatherMaker.Snow.transform;
            // Compared to three decimal places, so small float drift in the stored intensity still
            // passes.
            Assert.Equal(0.8f, snow.GetComponent<WeatherMakerFallingParticleScript2D>().Intensity, 3);
            Assert.True(weather.weatherMaker.WindEnabled);
            Assert.Equal("Mid0", snow.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingLayerName);
            Assert.True(snow.Find("SnowExplosionParticleSystem").gameObject.activeSelf);
            Assert.True(snow.Find("SnowMistParticleSystem").gameObject.activeSelf);

            // This object is never assigned to main.Scene and its vibe is left at the default.
            // Creating it plus one tick is enough to trigger the indoor layout checked below.
            var room = new GameObject("Scene_1_2", typeof(SceneObj));   // a new indoor scene shows the weather its way
            Engine.Tick();
            Assert.Equal(-100, snow.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingOrder);
            Assert.False(snow.Find("SnowExplosionParticleSystem").gameObject.activeSelf);
            Assert.False(snow.Find("SnowMistParticleSystem").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CameraEffect_OnlyTheChosenFilterIsOn_AndTheSaveKeepsIt()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("CamEffectTest", true);
            var effects = Engine.Load<CameraEffectsManager>(m =>
            {
                m.gameObject.AddComponent<CameraFilterPack_TV_Old_Movie>();
                m.gameObject.AddComponent<CameraFilterPack_AAA_BloodOnScreen>();
                m.gameObject.AddComponent<CameraFilterPack_Drawing_Paper3>();
            });
            Engine.Tick();
            // The array order sets the mapping: index i belongs to enum value i + 1.
            Behaviour[] filters = { effects.GetComponent<CameraFilterPack_TV_Old_Movie>(), effects.GetComponent<CameraFilterPack_AAA_BloodOnScreen>(),
                effects.GetComponent<CameraFilterPack_Drawing_Paper3>() };

            // none comes last, after the three filters, so the loop also checks that leaving a
            // filter on clears it.
            foreach (var effect in new[] { ConstPara.cameraEffects.bossKilling, ConstPara.cameraEffects.oldMovie, ConstPara.cameraEffects.shanHui, ConstPara.cameraEffects.none })
            {
                effects.changeEffect(effect);
                for (int i = 0; i < filters.Length; i++)
                    Assert.Equal((int)effect == i + 1, filters[i].enabled);
                // The save keeps the effect's integer as a string after every change, so the
                // choice survives saving.
                Assert.Equal(((int)effect).ToString(), DataManager.Instance.save.camEffect);
            }
        }
    }
}
