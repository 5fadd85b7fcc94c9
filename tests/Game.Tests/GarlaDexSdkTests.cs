/*
 * Checks how GarlaDexManager picks its SDK interface on each platform and what that interface
 * does. The constructor and Dispose null the private static _interface through reflection, so the
 * first use of GarlaDexManager.Instance in each test chooses again from that test's
 * HostSettings.Platform and channel. The desktop tests drive the UiCanvas_RewardVideo and PayPanel
 * panels by clicks. The platform test clears the choice between its Android, NoAd and iPhone
 * steps, and at each step checks which interface class was made and what it sent.
 */
using System;
using System.Reflection;
using GarlaDex;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // S2 GarlaDex SDK: the manager picks its interface by platform (kept in a static once chosen, cleared around
    // each test here); on desktop the Default interface shows its UiCanvas_* panels through EventManager.
    public class GarlaDexSdkTests : HostTest, IDisposable
    {
        /// <summary>
        /// The field is looked up by name once; if it is renamed, GetField returns null and the
        /// constructor throws on SetValue.
        /// </summary>
        static readonly FieldInfo Chosen = typeof(GarlaDexManager).GetField("_interface", BindingFlags.NonPublic | BindingFlags.Static);
        public GarlaDexSdkTests() => Chosen.SetValue(null, null);
        public void Dispose() => Chosen.SetValue(null, null);

        [Fact]
        public void Desktop_RewardVideoPanelOpensAndPaysWhenClosed()
        {
            // The Close button is found again below by the path Panel/AD/Close, so AD must stay
            // under Panel under the panel.
            var panel = Engine.Load<UiCanvas_RewardVideo>(p =>   // the prefab's pieces: a canvas group and Panel/AD/Close
            {
                p.gameObject.AddComponent<CanvasGroup>();
                var ad = new GameObject("AD", typeof(RectTransform)).transform;
                ad.SetParent(new GameObject("Panel", typeof(RectTransform)).transform);
                ad.parent.SetParent(p.transform);
                new GameObject("Close", typeof(RectTransform), typeof(Button)).transform.SetParent(ad);
            });
            // After one tick the panel has hidden itself until a reward is asked for.
            Engine.Tick();
            Assert.False(panel.gameObject.activeSelf);
            bool rewarded = false;

            // Asking for a reward opens the panel and pauses the game with timeScale 0; the
            // callback has not run yet.
            GarlaDexManager.Instance.ShowReward(() => rewarded = true);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(0, Time.timeScale);
            // Closing the ad is what pays: after the click and a tick the callback has run,
            // timeScale is 1 again and the panel is hidden.
            HostInput.Click(panel.transform.Find("Panel/AD/Close").gameObject);
            Engine.Tick();

            Assert.True(rewarded);
            Assert.Equal(1, Time.timeScale);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Desktop_PayPanelPurchase_LogsInFirstThenStaysUnpaid()
        {
            var panel = Engine.Load<PayPanel>();
            Engine.Tick();

            HostInput.Click(panel.BtnBuyCoin1.gameObject);   // not logged in yet: the first purchase logs in
            Assert.True(GarlaDexManager.Instance.IsLogin);
            // The second click, once logged in, places the order, which is only written to the
            // log.
            HostInput.Click(panel.BtnBuyCoin1.gameObject);
            Engine.Tick();

            Assert.Contains(Engine.Log, l => l.Contains("ProductId:Coin1"));
            // The Default interface never answers a payment, so CoinSum stays at "0".
            Assert.Equal("0", panel.CoinSum.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ByPlatform_AndroidBridgeHasNoFill_NoAdBuildRewardsAtOnce_IosAsksTheNativeSide()
        {
            // On Android the reward goes through the failure callback, not the reward one, within
            // two ticks.
            HostSettings.Platform = RuntimePlatform.Android;
            var toast = Engine.Load<ToastMgr>();
            var setting = Engine.Load<GameSetting>();
            bool failed = false, rewarded = false;

            GarlaDexManager.Instance.ShowReward(() => rewarded = true, () => failed = true);
            Engine.Tick(2);
            Assert.IsType<GarlaDexInterfaceAndroid>(GarlaDexManager._garlaDexInterface);
            Assert.True(failed);
            Assert.False(rewarded);
            // ToastMgr shows the toast text given here when no ad fills.
            Assert.Equal("暂时没有广告！", toast.transform.Find("toastText").GetComponent<Text>().text);

            // Login goes to the Java side; its answer comes back to the callback object as UnitySendMessage would.
            string user = null;
            // OnLoginSuccess is replaced on the chosen interface so the reply can be seen.
            GarlaDexManager._garlaDexInterface.OnLoginSuccess = msg => user = msg;
            GarlaDexManager.Instance.Login();
            // The login goes out as a ReciveMessageFromUnity call whose first argument is
            // SDKCallbackType.Login as an int.
            Assert.Contains(HostAndroid.Calls, c => c.Member == "ReciveMessageFromUnity" && (int)c.Args[0] == (int)SDKCallbackType.Login);
            // The JSON reply, with type 2 and msg guest, goes to the GarlaDexCallback on the
            // MarReceive object, and its msg reaches OnLoginSuccess.
            Engine.Send(GameObject.Find("MarReceive").GetComponent<GarlaDexCallback>(), "recieveMessageFromAndroid", "{\"type\":2,\"msg\":\"guest\"}");
            Assert.Equal("guest", user);
            Assert.True(GarlaDexManager.Instance.IsLogin);

            // With the choice cleared and the NoAd channel set, the next call picks
            // GarlaDexInterfaceNoAd even though the platform is still Android.
            Chosen.SetValue(null, null);
            setting.appChannelType = GameSetting.ChannelType.NoAd;
            // NoAd pays the reward at once: no panel opens and timeScale stays at 1.
            GarlaDexManager.Instance.ShowReward(() => rewarded = true);
            Assert.IsType<GarlaDexInterfaceNoAd>(GarlaDexManager._garlaDexInterface);
            Assert.True(rewarded);
            Assert.Equal(1, Time.timeScale);
            // IsLogin is reset first, so the assertion shows that Login itself set it again.
            GarlaDexManager.Instance.IsLogin = false;
            GarlaDexManager.Instance.Login();   // nothing listens for the login on a NoAd build
            Assert.True(GarlaDexManager.Instance.IsLogin);

            Chosen.SetValue(null, null);
            // On iPhone, Login picks GarlaDexInterfaceIOS and goes out as a GarlaDexLogin native
            // call, recorded in HostIOS.Calls.
            HostSettings.Platform = RuntimePlatform.IPhonePlayer;
            GarlaDexManager.Instance.IsLogin = false;
            GarlaDexManager.Instance.Login();
            Assert.IsType<GarlaDexInterfaceIOS>(GarlaDexManager._garlaDexInterface);
            Assert.Contains(HostIOS.Calls, c => c.Method == "GarlaDexLogin");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
