/*
 * Sends a rewarded-video request on Android with no ad available and follows it end to end: the
 * wait panel opens, the SDK is asked whether position 27200 is valid, the load fails with no fill
 * and is logged, and once the wait times out the panel closes with no coins paid.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // S1 Ads: on Android a rewarded video goes through AdvertisingManager to the AdUnion stand-in, which has no ad.
    public class AdvertisingTests : HostTest
    {
        [Fact]
        public void RewardedVideoOnAndroid_EndsAtNoFillAndPaysNothing()
        {
            HostSettings.Platform = RuntimePlatform.Android;
            Engine.Load<Canvas_Main>();
            var wait = Engine.Load<ADWaitPanel>();
            var ads = Engine.Load<AdvertisingManager>();
            // A save must exist before the coin balance can be read as the baseline.
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("x", true);
            Engine.Tick();
            float coins = DataManager.Instance.save.daoCurrency.getValue();

            // What the shop's "watch an ad for coins" button (MarketManager.LookAddMoney) asks for.
            ads.OnClickRewardVideoAD(new List<object> { ConstPara.adAwardType.coin });
            Assert.True(wait.panle.activeSelf);
            // Two frames are enough for the load request and its failure to be recorded.
            Engine.Tick(2);

            Assert.Contains(HostAndroid.Calls, c => c.ToString() == "com.mob4399.adunion.AdUnionSDK.isValidPositionID(27200)");
            Assert.Equal(new[] { "reward 27200 load", "reward 27200 failed: " + HostAds.NoFill }, HostAds.Events);
            Assert.Contains(Engine.Log, l => l.Contains("播放激励视屏失败:" + HostAds.NoFill));
            // Twenty one-second frames run the wait panel past its timeout.
            Engine.Tick(20, 1f);
            Assert.False(wait.panle.activeSelf);
            Assert.Contains(Engine.Log, l => l.Contains("等待激励视频超时，没有奖励"));
            Assert.Equal(coins, DataManager.Instance.save.daoCurrency.getValue());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
