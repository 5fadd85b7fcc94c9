/*
 * Creates the operate demo's eight named buttons, loads the demo, and clicks login and then
 * recharge. Each click gets two ticks so its callback can post a toast. The test then checks for a
 * successful login, an unsuccessful recharge, and exactly one recharge recorded by the host.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // S4 4399 SDK demo scenes: the demo's buttons sign in a guest and a recharge stays unpaid.
    public class SdkDemoTests : HostTest
    {
        [Fact]
        public void OperateDemo_LogsInAGuestAndRechargeStaysUnpaid()
        {
            foreach (var n in new[] { "BtnLogin", "BtnSwitchAccount", "BtnSetServer", "BtnLogout", "BtnGetCurrentAccount", "BtnIsLogin", "BtnRecharge", "BtnGetVersion" })
                new GameObject(n, typeof(RectTransform), typeof(Button));
            Engine.Load<OperateUnityDemo>();
            Engine.Tick();

            HostInput.Click(GameObject.Find("BtnLogin"));
            Engine.Tick(2);
            HostInput.Click(GameObject.Find("BtnRecharge"));
            Engine.Tick(2);

            Assert.Contains(HostOperate.Toasts, t => t.Contains("OnLoginFinished success:True"));
            Assert.Contains(HostOperate.Toasts, t => t.Contains("OnRechargeFinished success:False"));
            Assert.Single(HostOperate.Recharges);
        }
    }
}
