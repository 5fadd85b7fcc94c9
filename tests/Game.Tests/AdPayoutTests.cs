using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // S1 Ads, its payout rule on Android and iPhone: a free ad time pays at once with no ad; without one the reward
    // waits for a rewarded video watched to the end (set here by the test's own call), which pays the mini-game skip.
    public class AdPayoutTests : HostTest
    {
        [Fact]
        public void FreeAdTimePaysAtOnce_ThenAWatchedVideoSkipsTheMiniGame()
        {
            Program.Boot(new[] { "--platform", "Android" });
            HostInput.Click(Canvas_Main.instance().NewGameBut.gameObject);
            Engine.Tick(5);
            MainManager.instance().Player = Engine.Load<PlayerManager>().gameObject;   // the player a loaded scene holds
            var save = DataManager.Instance.save;
            save.freeAdTimes = 1;
            save.MuYuCD.setValue(300);

            Engine.Load<MuYuBtn>().onClickAD();

            Assert.Equal(0, save.MuYuCD.getValue());
            Assert.Equal(0, save.freeAdTimes);
            Assert.Empty(HostAds.Events);

            var candles = Engine.Load<LightCandleManager>(m => m.firstPersonScene.sgid = ConstPara.smallGame.dianLaZhu_2F);
            Engine.Tick();
            HostAds.NextRewardResult = true;
            HostInput.Click(candles.SkipBut.gameObject);
            Assert.True(ADWaitPanel.instance().panle.activeSelf);
            Engine.Tick(5);

            Assert.Contains(((int)ConstPara.smallGame.dianLaZhu_2F).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Contains("reward 27200 completed", HostAds.Events);
            Assert.False(ADWaitPanel.instance().panle.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OnIPhoneAFreeAdTimeOpensANoteWarningPage()
        {
            Program.Boot(new[] { "--platform", "IPhonePlayer" });
            HostInput.Click(Canvas_Main.instance().NewGameBut.gameObject);
            Engine.Tick(5);
            MainManager.instance().Player = Engine.Load<PlayerManager>().gameObject;
            var save = DataManager.Instance.save;
            save.freeAdTimes = 1;
            MainManager.instance().noteIntroduction.Add((Sprite)Engine.Placeholder(null, "UINote_1_intro", typeof(Sprite)));

            AdvertisingManager.instance().leftWarningDown("UINote_1_ch");   // a warning button on an unwatched note page

            Assert.Equal(0, save.freeAdTimes);
            Assert.Contains("UINote_1_ch", save.watchedADs[ConstPara.adAwardType.noteDetail]);
            Assert.True(Canvas_Main.instance().Hint.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
