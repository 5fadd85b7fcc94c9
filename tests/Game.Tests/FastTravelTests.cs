using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // C17 Fast-travel map: only the lit waypoints can be chosen; travelling loads the area and sets the player on its arrival point.
    public class FastTravelTests : HostTest
    {
        [Fact]
        public void Map_LightsTheFoundWaypoints_AndTravelsToTheChosenArea()
        {
            // Two frames let the title menu come up before its New Game button is clicked.
            Program.Boot(new string[0]);
            Engine.Tick(2);
            HostInput.Click(Canvas_Main.instance().NewGameBut.gameObject);
            Engine.Tick(5);
            var main = MainManager.instance();
            // The arrival point is moved on the loaded prefab, so the clone made on travel should
            // carry the same position.
            var area = Resources.Load<SceneObj>("Scene_2_5").gameObject;   // two of the chapter bundle's scene prefabs
            area.transform.Find("OriginPos_Trans").position = new Vector3(7, 0.8f, 0);   // its fast-travel arrival point
            main.Scenes.AddRange(new[] { Resources.Load<SceneObj>("Scene_1_1").gameObject, area });
            var map = YYSMapManager.instance();
            foreach (var id in new[] { "1_1", "2_5" })   // the map's waypoint buttons, each with its light
            {
                // The buttons are parented in id order, so child 0 is "1_1" and child 1 is "2_5".
                // The asserts below index them that way.
                var button = new GameObject(id, typeof(Image), typeof(Button));
                button.transform.SetParent(map.btnRoot);
                new GameObject("Light").transform.SetParent(button.transform);
            }
            Engine.Load<BackPackManager>();   // the bag panel the canvas holds
            // Only "2_5" is marked found, so the "1_1" button should stay not interactable.
            DataManager.Instance.save.activeTransformPoint.Add("2_5");
            main.InitScene(true);   // the opening cartoon's end enters the save's first scene
            Engine.Tick();

            map.Open();
            Assert.True(map.content.activeSelf);
            Assert.False(map.btnRoot.GetChild(0).GetComponent<Button>().interactable);
            Assert.True(map.btnRoot.GetChild(1).Find("Light").gameObject.activeSelf);
            map.TransformToOtherAear("2_5");   // the lit button's handler
            // Thirty frames for the area to load and the player to be set on it before anything is
            // read.
            Engine.Tick(30);

            Assert.False(map.content.activeSelf);
            Assert.Equal("2_5", DataManager.Instance.save.sceneID);
            Assert.Equal("Scene_2_5(Clone)", main.Scene.name);
            // This is the position set on the prefab's OriginPos_Trans above.
            Assert.Equal(new Vector3(7, 0.8f, 0), PlayerManager.Instance.transform.position);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
