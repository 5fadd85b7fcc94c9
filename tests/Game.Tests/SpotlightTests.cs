/*
 * Plays the coloured-spotlight mini-game by using three lenses on lamp point 313 and aiming each
 * beam at an eye. The loader builds a column collider turned to face the camera, fills the colour,
 * sprite and material arrays, gives every colour the same three eye positions, and sets EndPos as
 * the expected result. For each lens, the test turns the target eye's spot on the column into a
 * screen point, holds the mouse there for 160 ticks, then releases. The end checks compare
 * PlayerPos with EndPos and read each eye's material.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M4 Coloured spotlights: each coloured lens used on the lamp (MainManager.UseItem on point 313), then the beam held on its eye for three seconds;
    // all three colours on their eyes win.
    public class SpotlightTests : HostTest
    {
        [Fact]
        public void HoldingEachColourOnItsEye_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("spot");
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var lamp = new GameObject("Lamp").AddComponent<InteractPoint>();
            lamp.iid = "313";
            Engine.Tick(5);
            var eyes = new List<Vector3> { new Vector3(-2, 0, 2), new Vector3(0, 0, 2), new Vector3(2, 0, 2) };
            var game = Engine.Load<GetInstantResultsManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.hanhunShu;
                var column = new GameObject("Column", typeof(BoxCollider));   // its top faces the camera
                column.transform.localEulerAngles = new Vector3(-90, 0, 0);
                column.GetComponent<BoxCollider>().size = new Vector3(10, 1, 10);
                m.Column = column.transform;
                m.LightColors = new[] { Color.white, Color.red, Color.green, Color.yellow };
                m.LightSprites = Enumerable.Range(0, 4).Select(i => (Sprite)Engine.Placeholder(null, "light" + i, typeof(Sprite))).ToArray();
                m.EyeColors = Enumerable.Range(0, 4).Select(i => (Material)Engine.Placeholder(null, "eye" + i, typeof(Material))).ToArray();
                m.Eyes = Enumerable.Range(0, 3).Select(i => new GameObject("Eye" + i, typeof(MeshRenderer))).ToArray();
                // All colours share one list of positions, so any colour can be aimed at any eye.
                // EndPos wants eye 2 for the first colour, eye 0 for the second and eye 1 for the
                // third.
                m.redSpotLightPos = m.greenSpotLightPos = m.yellowSpotLightPos = eyes;
                // PlayerPos starts as three zero vectors, one slot per colour, and is compared
                // with EndPos at the end.
                m.PlayerPos = new List<Vector3>(new Vector3[3]);
                m.EndPos = new List<Vector3> { eyes[2], eyes[0], eyes[1] };
            });
            Engine.Tick();

            // Each pair is a lens id and the index of the eye it must be held on, in the same
            // order as EndPos.
            foreach (var (lens, eye) in new[] { ("74", 2), ("76", 0), ("75", 1) })
            {
                MainManager.instance().UseItem(lens, "313", lamp.gameObject);
                // The collider is 1 unit thick, so local y = 0.5 is its top face; TransformPoint
                // puts the eye's x and z there in world space before projecting to the screen.
                var at = Camera.main.WorldToScreenPoint(game.Column.TransformPoint(new Vector3(eyes[eye].x, 0.5f, eyes[eye].z)));
                HostInput.Mouse(at.x, at.y);
                HostInput.MouseButton(0, true);
                // The button stays held across 160 ticks, long enough for the three-second hold to
                // complete.
                Engine.Tick(160);
                HostInput.MouseButton(0, false);
                Engine.Tick();
            }

            Assert.Equal(game.EndPos, game.PlayerPos);
            // Lens 74 on eye 2 gives eye1, 76 on eye 0 gives eye2, and 75 on eye 1 gives eye3.
            // Unity appends " (Instance)" to the names of per-renderer material copies, so it is
            // stripped before comparing.
            Assert.Equal(new[] { "eye2", "eye3", "eye1" }, game.Eyes.Select(e => e.GetComponent<MeshRenderer>().material.name.Replace(" (Instance)", "")));
            Assert.False(game.SkipBut.gameObject.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.hanhunShu).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("313"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
