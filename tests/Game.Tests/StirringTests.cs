/*
 * Uses tool 28 on pot point 160 to open the stirring game. It then holds the mouse and sweeps it
 * to and fro ten times between x = 400 and x = 1040, four steps per sweep. It expects the game to
 * be finished, point 160 to be on talk$0 and the return button to be shown.
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M23 Stirring: the chopsticks used on the pot start the game; the mouse swept to and fro stirs it ten rounds.
    public class StirringTests : MiniGameTest
    {
        [Fact]
        public void ChopsticksSweptTenRounds_FinishTheGame()
        {
            LoadScene("jiaoShui");
            Engine.Load<BackPackManager>();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var game = Engine.Load<StirManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.Stir;
                m.w = 1; m.h = 0.5f;
            });
            var pot = Piece("Pot", game.transform, 0, 0, typeof(BoxCollider2D), typeof(InteractPoint));
            pot.GetComponent<InteractPoint>().iid = "160";
            Engine.Tick();
            // The stirring object stays hidden until the chopsticks are used on the pot.
            Assert.False(game.Stir.gameObject.activeSelf);

            MainManager.instance().UseItem("28", "160", pot);
            Assert.True(game.Stir.gameObject.activeSelf);
            HostInput.Mouse(400, 500);
            HostInput.MouseButton(0, true);
            Engine.Tick();
            for (int sweep = 0; sweep < 10; sweep++)
                for (int step = 1; step <= 4; step++)
                {
                    // Even sweeps go right, 560, 720, 880, 1040. Odd sweeps go back, 880, 720,
                    // 560, 400. Each sweep ends where the next one begins.
                    HostInput.Mouse(sweep % 2 == 0 ? 400 + 160 * step : 1040 - 160 * step, 500);
                    Engine.Tick();
                }
            HostInput.MouseButton(0, false);
            Engine.Tick();

            Assert.True(Finished(ConstPara.smallGame.Stir));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["160"].currentCmd);
            Assert.True(game.ReturnBut.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
