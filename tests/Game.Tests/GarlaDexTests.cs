using GarlaDex;
using StandIn;
using Xunit;

namespace Game.Tests
{
    // S2 GarlaDex SDK: on desktop the manager speaks through the Default interface; a purchase stays unpaid.
    public class GarlaDexTests : HostTest
    {
        [Fact]
        public void Login_ReachesOnLoginSuccessThroughTheDefaultInterface()
        {
            var sdk = GarlaDexManager.Instance;
            Assert.IsType<GarlaDexInterfaceDefault>(GarlaDexManager._garlaDexInterface);
            bool loggedIn = false;
            GarlaDexManager._garlaDexInterface.OnLoginSuccess = msg => loggedIn = true;

            sdk.Login();

            Assert.True(loggedIn);
            Assert.True(sdk.IsLogin);
        }

        [Fact]
        public void Pay_StaysUnpaid()
        {
            var sdk = GarlaDexManager.Instance;
            sdk.Login();
            var order = new MARPayParamsBuilder { price = 6, productId = "Coin1", productName = "1金币", productDesc = "获得1金币" };
            bool paid = false;

            sdk.PayCall(order.builder(), p => paid = true, p => { });
            Engine.Tick(5);

            Assert.False(paid);
            Assert.Contains(Engine.Log, l => l.Contains("Coin1"));
        }
    }
}
