using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // C13 Game time: in chapter 3 the play timer moves the game clock a minute a second; holding the watch's
    // fast-forward runs time 20 times faster at two minutes a step, and the watch shows the hour.
    public class GameTimeTests : HostTest
    {
        [Fact]
        public void GameClock_RunsAMinuteASecond_AndFastForwardsWhileTheWatchIsHeld()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("GameTimeTest", true);
            var save = DataManager.Instance.save;
            // The game clock only runs in chapter 3.
            save.chacpter = "3";
            // 600 minutes shows as 10:00.
            save.virtuallyGameTimeMinite.setValue(600);
            // The tag lets Camera.main find this camera. At z -10 it looks onto the z = 0 plane
            // where the watch's collider sits.
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.GetComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            Engine.Load<EventSystem>();
            Engine.Load<Canvas_Main>();
            Engine.Load<DifficultyManager>();
            var main = Engine.Load<MainManager>();
            // Expedite's 2D collider is the fast-forward button that the press below hits.
            var watch = Engine.Load<TimeTrackManager>(t => new GameObject("Expedite", typeof(BoxCollider2D)).transform.SetParent(t.transform));
            Engine.Tick();

            main.Init(true, true);   // as MainManager.trueLoadAB does once the chapter's bundle is in
            Engine.Tick(10, 1f);     // ten seconds
            // Ten seconds add 10 to timeInt but only 9 minutes: 600 + 9 = 609.
            Assert.Equal(609, save.virtuallyGameTimeMinite.getValue());
            Assert.Equal(10, save.timeInt);

            HostInput.Mouse(960, 540);   // the watch's fast-forward button, under the pointer
            HostInput.MouseButton(0, true);
            // 20 ticks of 0.05 s make one real second.
            Engine.Tick(20, 0.05f);      // one second: the first frame still at 1x, then 19 game seconds
            Assert.Equal(20f, Time.timeScale);
            HostInput.MouseButton(0, false);
            Engine.Tick();

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, main.cvTimeSpeed);
            // 609 + 38 = 647, and timeInt goes 10 + 19 = 29.
            Assert.Equal(609 + 19 * 2, save.virtuallyGameTimeMinite.getValue());   // 19 whole game seconds went by
            Assert.Equal(29, save.timeInt);
            // 647 minutes is 10 h 47 min.
            Assert.Equal("10:47", watch.TimeText.text);
            // At 0.25° a minute the dial turns once per 1440 minutes. 647 × 0.25 = 161.75, and 360
            // − 161.75 = 198.25.
            Assert.Equal(360f - 647 * 0.25f, watch.WatchClock.localRotation.eulerAngles.z, 2);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
