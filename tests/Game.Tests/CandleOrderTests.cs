/*
 * Builds the candle mini-game with three candles under the manager's Candles root, each holding a
 * hidden CandlePower child and a Button whose click calls LightCandle. The candles are then
 * clicked in the order LightOrder holds. The test checks what the manager records and shows: the
 * recorded order, every flame on, every collider off, the hint line, the hidden skip button, the
 * saved progress and the next command of interact point 60.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M11 Candle order: the candles lit in the order the scene holds finish the game.
    public class CandleOrderTests : HostTest
    {
        [Fact]
        public void CandlesLitInTheRightOrder_FinishTheGame()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("candleTest", true);
            Engine.Load<EventSystem>();
            Engine.Load<MainManager>();
            Engine.Load<StageManager>();
            var canvas = Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(a => a.sounds = new[] { (AudioClip)Engine.Placeholder(null, "FireUp", typeof(AudioClip)) });
            Engine.Load<GameManager>();
            Engine.Load<TutorialsManager>();
            var candles = new List<GameObject>();
            var game = Engine.Load<LightCandleManager>(m =>
            {
                // The game id set here is the one looked for in finishedSmallGame below.
                m.firstPersonScene.sgid = ConstPara.smallGame.dianLaZhu_2F;
                // Entries are indexes into the candles as created: 2, then 0, then 1.
                m.LightOrder = new List<int> { 2, 0, 1 };
                for (int i = 0; i < 3; i++)
                {
                    var candle = new GameObject("Candle" + i, typeof(Candle), typeof(BoxCollider2D), typeof(Image), typeof(Button));
                    new GameObject("CandlePower", typeof(Animator)).transform.SetParent(candle.transform);
                    // Created inactive, so the later assert shows that lighting switched each
                    // flame on.
                    candle.transform.Find("CandlePower").gameObject.SetActive(false);
                    candle.transform.SetParent(m.Candles);
                    // candle is declared inside the loop, so each listener lights its own candle.
                    candle.GetComponent<Button>().onClick.AddListener(() => m.LightCandle(candle));   // the candle's click as the scene wires it
                    candles.Add(candle);
                }
            });
            Engine.Tick();

            // Clicks follow LightOrder exactly; LightPlayer must end up equal to it.
            HostInput.Click(candles[2]);
            HostInput.Click(candles[0]);
            HostInput.Click(candles[1]);
            Engine.Tick();

            Assert.Equal(new List<int> { 2, 0, 1 }, game.LightPlayer);
            Assert.All(candles, c => Assert.True(c.transform.Find("CandlePower").gameObject.activeSelf));
            // Every collider is off once the order is complete.
            Assert.All(candles, c => Assert.False(c.GetComponent<BoxCollider2D>().enabled));
            Assert.Equal(DataManager.Instance.languageModles["638"].getContent(DataManager.Instance.language), canvas.HintLine.text);
            Assert.False(game.SkipBut.gameObject.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.dianLaZhu_2F).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["60"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
