using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M34 Rotating discs: once the tool is used, each disc's scene turns its disc a sixth per click; the four
    // discs' saved turns must all match the answer.
    public class RotatingDiscTests : HostTest
    {
        [Fact]
        public void TurningEveryDiscToTheAnswer_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("x");
            // Clicks turn a disc only after this tool is used, and the id must match ToolID below.
            DataManager.Instance.player.usedTools.Add("disc tool");
            Assert.Equal(new[] { 3, 1, 4, 0 }, DataManager.Instance.save.tianmajitanSingle.Values);   // a new save's discs

            // Each click adds one sixth, wrapping at 6: 3+3 gives 0, 1+2 gives 3, 4+3 gives 1, 0+5
            // gives 5.
            int[] clicks = { 3, 2, 3, 5 };   // to ConstPara.tianmajitanAnser {0, 3, 1, 5}
            RotatingDiscManager disc = null;
            for (int i = 0; i < 4; i++)
            {
                // Only one disc's scene is kept loaded at a time.
                if (disc != null) Object.Destroy(disc.gameObject);   // one disc's scene at a time
                disc = Engine.Load<RotatingDiscManager>(m =>
                {
                    m.DiscID = i; m.ToolID = "disc tool";
                    m.firstPersonScene.sgid = ConstPara.smallGame.RotatDisc;
                });
                Engine.Tick();
                // The mouse is put over the disc's switch in screen space, so each press hits it.
                var p = Camera.main.WorldToScreenPoint(disc.DiscSwitch.position);
                HostInput.Mouse(p.x, p.y);
                for (int n = 0; n < clicks[i]; n++)
                {
                    HostInput.MouseButton(0, true); Engine.Tick();
                    // 110 ticks let each turn end before the next press.
                    HostInput.MouseButton(0, false); Engine.Tick(110);
                }
            }

            Assert.Equal(60f, disc.Disc.localEulerAngles.z, 2);
            Assert.Equal(new[] { 0, 3, 1, 5 }, DataManager.Instance.save.tianmajitanSingle.Values);
            Assert.Contains(((int)ConstPara.smallGame.RotatDisc).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("129"));   // FinishGame starts point 129
            Assert.Empty(Engine.Exceptions);
        }
    }
}
