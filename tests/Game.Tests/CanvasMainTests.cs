/*
 * Two tests of the main canvas. The first loads the candle game with two candles and lights them
 * against LightOrder by calling LightCandle directly, then checks that the hint line shows the
 * English text and hides again after 150 ticks. The second boots the whole program, checks the
 * start screen, presses New Game and then picks the story difficulty, checking the save name, the
 * loaded bundle name, the play panel and the difficulty stored in the save.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C5 Notes and hints and C1 Start-up: the main canvas shows what the jobs report and begins a game.
    public class CanvasMainTests : HostTest
    {
        /// <summary>
        /// A placeholder clip under the given name.
        /// </summary>
        static AudioClip Clip(string name) => (AudioClip)Engine.Placeholder(null, name, typeof(AudioClip));

        [Fact]
        public void CandleGame_WrongOrder_ShowsTheHintLineInTheCurrentLanguage()
        {
            var canvas = Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(a => a.sounds = new[] { Clip("FireUp") });
            DataManager.Instance.InitGameData();
            // Language 1 is switched before the save loads; the hint asserted below is the English
            // sentence.
            DataManager.Instance.exchangeLanguage(1);
            DataManager.Instance.LoadPlayerData("hintTest", true);
            var game = Engine.Load<LightCandleManager>(m =>
            {
                // The scene object is deactivated, and the candles are lit by direct calls rather
                // than clicks.
                m.firstPersonScene.gameObject.SetActive(false);
                m.LightOrder = new List<int> { 1, 0 };
                for (int i = 0; i < 2; i++)
                {
                    var candle = new GameObject("Candle" + i, typeof(Candle), typeof(BoxCollider2D));
                    new GameObject("CandlePower", typeof(Animator)).transform.SetParent(candle.transform);
                    candle.transform.Find("CandlePower").gameObject.SetActive(false);
                    candle.transform.SetParent(m.Candles);
                }
            });
            Engine.Tick();

            // Lighting candle 0 first goes against LightOrder, which begins with 1.
            game.LightCandle(game.Candles.GetChild(0).gameObject);
            game.LightCandle(game.Candles.GetChild(1).gameObject);
            Engine.Tick();

            Assert.True(canvas.HintLine.gameObject.activeSelf);
            Assert.Equal("That's the wrong order.", canvas.HintLine.text);
            // After 150 ticks the hint line has hidden itself.
            Engine.Tick(150);
            Assert.False(canvas.HintLine.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NewGame_FromTheStartScreen_BeginsThroughDataManagerAndMainManager()
        {
            // Boots with no arguments and waits two ticks for the start screen.
            Program.Boot(new string[0]);
            Engine.Tick(2);
            var canvas = Canvas_Main.instance();
            Assert.NotEmpty(DataManager.Instance.languageModles);
            Assert.True(SDKManager.instance().InitedSDK);
            Assert.True(canvas.loginPanle.StartGame.activeInHierarchy);
            // A fresh boot shows no Continue button.
            Assert.False(canvas.ContinueBut.gameObject.activeSelf);

            HostInput.Click(canvas.NewGameBut.gameObject);
            Engine.Tick(5);

            Assert.Equal("PlayerData", DataManager.Instance.LastLoadSaveName);
            Assert.True(DataManager.Instance.isLoadedAbRes);
            // The bundle name is compared exactly as the game spells it.
            Assert.Equal("chacpter_1", MainManager.instance().lastLoadedAbName);
            Assert.False(canvas.isHome);
            Assert.True(canvas.playPanle.gameObject.activeSelf);
            var difficulty = DifficultyManager.instance();
            Assert.True(difficulty.TypePanle.activeSelf);
            // The JuQing button stores juqing as the save's difficulty.
            HostInput.Click(difficulty.JuQingBut.gameObject);
            Assert.Equal(ConstPara.difficultyMode.juqing, DataManager.Instance.save.difficulty);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
