using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // C5 Notes and hints and C1 Start-up: the main canvas shows what the jobs report and begins a game.
    public class CanvasMainTests : HostTest
    {
        static AudioClip Clip(string name) => (AudioClip)Engine.Placeholder(null, name, typeof(AudioClip));

        [Fact]
        public void CandleGame_WrongOrder_ShowsTheHintLineInTheCurrentLanguage()
        {
            var canvas = Engine.Load<Canvas_Main>();
            Engine.Load<AudioManager>(a => a.sounds = new[] { Clip("FireUp") });
            DataManager.Instance.InitGameData();
            DataManager.Instance.exchangeLanguage(1);
            DataManager.Instance.LoadPlayerData("hintTest", true);
            var game = Engine.Load<LightCandleManager>(m =>
            {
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

            game.LightCandle(game.Candles.GetChild(0).gameObject);
            game.LightCandle(game.Candles.GetChild(1).gameObject);
            Engine.Tick();

            Assert.True(canvas.HintLine.gameObject.activeSelf);
            Assert.Equal("That's the wrong order.", canvas.HintLine.text);
            Engine.Tick(150);
            Assert.False(canvas.HintLine.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MainStartAndStartGame_NewGameBeginsThroughDataManagerAndMainManager()
        {
            var title = new GameObject("StartGame", typeof(Animator));
            title.SetActive(false);
            var made = Engine.Load(c =>
            {
                ((Canvas_Main)c[0]).loginPanle.StartGame = title;
                ((AudioManager)c[4]).sounds = new[] { Clip("click_addtive") };
            }, typeof(Canvas_Main), typeof(MainManager), typeof(Loading), typeof(DifficultyManager), typeof(AudioManager), typeof(EventSystem));
            var canvas = (Canvas_Main)made[0];
            var difficulty = (DifficultyManager)made[3];
            Engine.Tick(2);
            PlayerPrefs.DeleteAll();
            DataManager.Instance.InitGameData();

            canvas.MainStart();
            Assert.True(canvas.isHome);
            canvas.StartGame(true);
            Assert.True(title.activeSelf);
            Assert.False(canvas.ContinueBut.gameObject.activeSelf);

            HostInput.Click(canvas.NewGameBut.gameObject);
            Engine.Tick(5);

            Assert.Equal("PlayerData", DataManager.Instance.LastLoadSaveName);
            Assert.True(DataManager.Instance.isLoadedAbRes);
            Assert.Equal("chacpter_1", MainManager.instance().lastLoadedAbName);
            Assert.False(canvas.isHome);
            Assert.True(canvas.playPanle.gameObject.activeSelf);
            Assert.True(difficulty.TypePanle.activeSelf);
            HostInput.Click(difficulty.JuQingBut.gameObject);
            Assert.Equal(ConstPara.difficultyMode.juqing, DataManager.Instance.save.difficulty);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
