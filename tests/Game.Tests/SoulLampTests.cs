/*
 * Tests the waypoint and the soul lamp against hand-built scenes. The first test places a
 * trigger-collider waypoint at the origin and moves a player collider onto it. It expects the
 * point's light to turn on and its area name "2_5" to be stored in the save's
 * activeTransformPoint. The second test boots the whole program, starts a new game, sets the
 * lamp's oil to 11 and builds a room holding the lamp's light, a hidden interact point and a HUD.
 * It then ticks in one-second steps, watching the oil fall to 10 (warning), then to 0 (out), and
 * stay there.
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C18 Soul lamp and waypoints: a waypoint lights and is remembered when the player passes; the soul lamp's light
    // makes hidden points usable, its oil burns a unit a second, it warns at ten and goes out at nothing.
    public class SoulLampTests : HostTest
    {
        [Fact]
        public void Waypoint_LightsAndIsRemembered_WhenThePlayerPasses()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("WaypointTest", true);
            // Camera.main finds the camera tagged MainCamera, so that tag is set on this camera.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(a => a.sounds = new[] { (AudioClip)Engine.Placeholder(a.transform, "lightUpTower", typeof(AudioClip)) });
            // A trigger collider on the point, plus a Rigidbody2D on the player, lets Unity raise
            // 2D trigger events when the two overlap.
            var point = Engine.Load<TransformPoint>(p => { p.aeraName = "2_5"; p.gameObject.AddComponent<BoxCollider2D>().isTrigger = true; });
            var player = new GameObject("Player", typeof(BoxCollider2D), typeof(Rigidbody2D)) { tag = "Player" };
            // At x = -5 the player is clear of the point at the origin, so the first tick sees no
            // contact and the light stays off.
            player.transform.position = new Vector3(-5, 0, 0);
            Engine.Tick();
            Assert.False(point.light.activeSelf);

            player.transform.position = Vector3.zero;
            // Two ticks give physics time to detect the overlap and the point time to react to it.
            Engine.Tick(2);

            Assert.True(point.light.activeSelf);
            Assert.Equal(new[] { "2_5" }, DataManager.Instance.save.activeTransformPoint);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SoulLamp_ShowsHiddenPoints_BurnsItsOil_WarnsAndGoesOut()
        {
            Program.Boot(new string[0]);
            Engine.Tick(2);
            HostInput.Click(Canvas_Main.instance().NewGameBut.gameObject);
            Engine.Tick(5);
            var main = MainManager.instance();
            // An oil level of 11 sits one unit above the warning level of ten, so a single
            // one-second tick crosses it.
            DataManager.Instance.save.shehunLightCurentPower = 11;
            // These entries pair the Warning and Off triggers with states of the same names, for
            // the Animator checks below.
            HostMedia.TriggerStates["Warning"] = "Warning";
            HostMedia.TriggerStates["Off"] = "Off";
            var lamp = Engine.Load<TouchJoystick>(j =>   // the soul-lamp room: its lamp, its light, a hidden point, its HUD
            {
                j.name = "Scene_2_20";
                j.gameObject.AddComponent<FirstPersonScene>().specialPower = FirstPersonScene.fpSceneSpecialPower.shehundeng;
                // For each path, the part after the last slash names the new object. Its parent is
                // the object at the part before the slash, or the room itself for a plain name.
                // For "HUD/EntryButton", slash is 3, the name is "EntryButton" and the parent is
                // Find("HUD"), so "HUD" must come earlier in the list.
                foreach (var path in new[] { "Light", "ip5", "HUD", "HUD/EntryButton" })
                {
                    int slash = path.LastIndexOf('/');
                    new GameObject(path.Substring(slash + 1)).transform.SetParent(slash < 0 ? j.transform : j.transform.Find(path.Substring(0, slash)));
                }
                // The light starts at x = 5, away from the hidden point at the origin.
                j.transform.Find("Light").gameObject.AddComponent<SheHunLight>().transform.position = new Vector3(5, 0, 0);
                j.transform.Find("ip5").gameObject.AddComponent<BoxCollider2D>();
                j.transform.Find("ip5").gameObject.AddComponent<InteractPoint>().iid = "5";
                j.transform.Find("ip5").tag = "InteractPoint";
            });
            var light = lamp.transform.Find("Light");
            var hidden = lamp.transform.Find("ip5").gameObject;
            hidden.GetComponent<InteractPoint>().Init();   // as MainManager.LoadScene does for the scene's points
            main.Scene = lamp.gameObject;
            Engine.Tick();
            Assert.True(main.sheHunLightIsOn);
            // While the light is away from it, the hidden point is tagged InpCanNotUse.
            Assert.Equal("InpCanNotUse", hidden.tag);

            light.position = Vector3.zero;   // the light over the hidden point
            Engine.Tick();
            Assert.Equal("InteractPoint", hidden.tag);
            // One tick of one second burns one unit: 11 becomes 10, which is the warning level.
            Engine.Tick(1, 1f);
            Assert.Equal(10, DataManager.Instance.save.shehunLightCurentPower);
            Assert.True(lamp.ControlObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Warning"));

            // Ten more one-second ticks take the oil from 10 to 0, so the lamp goes out and the
            // hidden point and the entry button are hidden.
            Engine.Tick(10, 1f);
            Assert.Equal(0, DataManager.Instance.save.shehunLightCurentPower);
            Assert.False(main.sheHunLightIsOn);
            Assert.True(lamp.ControlObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Off"));
            Assert.False(hidden.activeSelf);
            Assert.False(lamp.transform.Find("HUD/EntryButton").gameObject.activeSelf);
            // Further seconds leave the oil at 0; it does not go below zero.
            Engine.Tick(5, 1f);
            Assert.Equal(0, DataManager.Instance.save.shehunLightCurentPower);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
