using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C19 Mini-game finish and skip: in story difficulty the skip button finishes the game through GameManager.FinishGame,
    // which records it and starts the interaction point that follows; otherwise the skip waits on a rewarded ad.
    public class GameSkipTests : HostTest
    {
        static HuarongRoadManager NewGameWithHuarongRoad(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
        {
            // The platform reaches the boot as a command-line argument, Windows unless stated.
            Program.Boot(new[] { "--platform", platform.ToString() });
            Engine.Tick(2);
            HostInput.Click(Canvas_Main.instance().NewGameBut.gameObject);
            Engine.Tick(5);
            // The sgid is set in the load callback, before the game starts. Skipping records it as
            // its int written as a string.
            var game = Engine.Load<HuarongRoadManager>(m => m.firstPersonScene.sgid = ConstPara.smallGame.huarongRoad);
            Engine.Tick();
            return game;
        }

        [Fact]
        public void SkipInStoryDifficulty_FinishesTheGame_AndStartsTheNextPoint()
        {
            var game = NewGameWithHuarongRoad();
            HostInput.Click(DifficultyManager.instance().JuQingBut.gameObject);

            HostInput.Click(game.SkipBut.gameObject);

            // Exactly one entry: the skip records the game once.
            Assert.Equal(new[] { ((int)ConstPara.smallGame.huarongRoad).ToString() }, DataManager.Instance.player.finishedSmallGame);
            // Interaction point "52" is the one that follows this game, and it becomes the current
            // stage.
            Assert.Same(DataManager.Instance.interacts["52"], StageManager.instance().stage);
            Assert.False(game.SkipBut.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Theory]
        [InlineData(RuntimePlatform.WindowsPlayer)]   // normal difficulty has no free skip
        [InlineData(RuntimePlatform.Android)]         // the skip is a rewarded ad, and none fills
        public void SkipOutsideStoryDifficulty_FinishesNothing(RuntimePlatform platform)
        {
            var game = NewGameWithHuarongRoad(platform);
            // On Android no difficulty is chosen, so the skip goes down the rewarded-ad path.
            if (platform == RuntimePlatform.WindowsPlayer) HostInput.Click(DifficultyManager.instance().NormalBut.gameObject);

            HostInput.Click(game.SkipBut.gameObject);
            // 20 ticks of 1 second, 20 seconds of game time.
            Engine.Tick(20, 1f);   // long enough for the ad wait panel to give up

            Assert.Empty(DataManager.Instance.player.finishedSmallGame);
            Assert.Null(StageManager.instance().stage);
            Assert.True(game.SkipBut.gameObject.activeSelf);
            if (platform == RuntimePlatform.Android)
                Assert.Equal(new[] { "reward 27200 load", "reward 27200 failed: " + HostAds.NoFill }, HostAds.Events);
        }
    }
}
