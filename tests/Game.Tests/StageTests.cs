/*
 * Runs one stage option through StageManager and checks its effects as time passes. The option's
 * command string chains commands with "%": move role old to x = 3 with a walk animation, wait one
 * second, show door, hide lamp, use tool 0, play video EndVideo, and show hint 3000. The test
 * builds the objects those commands name under mm.Scene and adds tool 0 to the player's tools. It
 * then starts the stage and ticks in batches. Finally it checks that endStage delivered "900" and
 * 0, and that the stage was cleared.
 */
using System.Collections.Generic;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // C7 Story stages: StageManager runs one option of an interact point, command by command, to its end.
    public class StageTests : HostTest
    {
        // Stands for the scene prefab that holds an actor (a Spine skeleton).
        class ActorHolder : MonoBehaviour { public SkeletonAnimation old; }

        [Fact]
        public void StageRunsItsCommandsInOrderToTheEnd()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("StageTest", true);
            Engine.Load<EventSystem>();
            var mm = Engine.Load<MainManager>();
            var stages = Engine.Load<StageManager>();
            var canvas = Engine.Load<Canvas_Main>();
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            mm.Scene = new GameObject("Scene_t");
            var door = new GameObject("door"); door.transform.SetParent(mm.Scene.transform); door.SetActive(false);
            var lamp = new GameObject("lamp"); lamp.transform.SetParent(mm.Scene.transform);
            var actor = Engine.Load<ActorHolder>().old;
            actor.gameObject.AddComponent<SpineAnimator>();
            var role = actor.gameObject.AddComponent<RoleManager>();
            role.rName = "old";
            // The role starts facing left, so walking right to x = 3 must turn it; the FlipX
            // assert below checks that turn.
            role.curentFaceDir = RoleManager.faceDir.left;
            var video = Engine.Load<ProVersionEnding>(v => v.name = "EndVideo");
            video.transform.SetParent(mm.Scene.transform);
            video.gameObject.SetActive(false);
            var modle = new InteractiveModle(new JSONObject(
                "{\"id\":\"900\",\"type\":0,\"terms\":[{\"term\":\"none\"}],\"cmds\":[{\"cmd\":" +
                "\"role$old$move$3$old_walk$2%wait$1%show$door%hide$lamp%useTool$0%video$EndVideo%hint$3000\"}]}"));
            var ip = new GameObject("ip900").AddComponent<InteractPoint>();
            ip.iid = "900";
            // Tool 0 is added first so that useTool$0 has it to use; it is later expected in
            // usedTools.
            DataManager.Instance.player.hasTools.Add("0");
            var ended = new List<object>();
            // Collects whatever endStage passes, so the ending can be checked once it fires.
            stages.endStage += p => ended.AddRange(p);

            stages.startStagePlay(ip, modle, 0);

            // Right after starting, the move has been issued without blocking, and the stage is
            // already waiting on wait$1.
            Assert.Equal("wait$1", ip.currentCmd);
            Engine.Tick(40);
            // After 40 ticks the one-second wait is not yet over, so the door is still hidden.
            Assert.False(door.activeSelf);
            Assert.True(actor.skeleton.FlipX);
            Engine.Tick(15);
            Assert.True(door.activeSelf);
            Assert.False(lamp.activeSelf);
            Assert.Contains("0", DataManager.Instance.player.usedTools);
            // The stage has stopped on the video command, and ended is still empty because the
            // stage has not finished.
            Assert.Equal("video$EndVideo", ip.currentCmd);
            Assert.Empty(ended);

            Engine.Tick(80);
            // The comparison uses 3 decimal places, so the walk must land at x = 3 to that
            // precision.
            Assert.Equal(3f, role.transform.position.x, 3);
            Assert.Null(stages.stage);
            Assert.Equal(new List<object> { "900", 0 }, ended);
            Assert.Equal(DataManager.Instance.getTextByLanguage("3000"), canvas.HintLine.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
