/*
 * Sets up the shadow game with three empty models, each with one target rotation, and makes three
 * drags from the same screen point: up, left and diagonal. Each drag is held for 60 frames, and
 * the 150 frames after release let a match settle and the next model take over. The asserts find
 * the second model hidden, the third at its target, the game finished and point 348 present.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M3 Shadow models: dragging turns each of the three models until its shadow matches; the third match wins.
    public class ShadowLightTests : HostTest
    {
        [Fact]
        public void TurningEachModelToItsShadow_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("shadow");
            Engine.Tick(5);
            var game = Engine.Load<ShadowLightManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.shadowLightModle;
                m.Modles = Enumerable.Range(0, 3).Select(i => new GameObject("Modle" + i)).ToArray();
                m.EndModleRot_Ji = new List<Vector3> { new Vector3(30, 0, 0) };
                m.EndModleRot_Ya = new List<Vector3> { new Vector3(0, 0, 330) };
                m.EndModleRot_E = new List<Vector3> { new Vector3(20, 0, 20) };
            });
            Engine.Tick();

            foreach (var drag in new[] { new Vector2(0, 500), new Vector2(-500, 0), new Vector2(300, 300) })
            {
                HostInput.Mouse(960, 300);
                HostInput.MouseButton(0, true);
                Engine.Tick();
                HostInput.Mouse(960 + drag.x, 300 + drag.y);
                Engine.Tick(60);
                HostInput.MouseButton(0, false);
                Engine.Tick(150);
            }

            Assert.False(game.Modles[1].activeSelf);
            // The Euler components are compared directly, so this passes only when the angles come
            // back in the same form as the target (20, 0, 20).
            Assert.True((new Vector3(20, 0, 20) - game.Modles[2].transform.localEulerAngles).magnitude < 0.01f);
            Assert.Contains(((int)ConstPara.smallGame.shadowLightModle).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Contains(Object.FindObjectsOfType<InteractPoint>(), ip => ip.iid == "348");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
