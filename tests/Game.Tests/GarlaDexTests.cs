/*
 * Tests GarlaDexManager on desktop, where Instance chooses GarlaDexInterfaceDefault. Login answers
 * at once through OnLoginSuccess, and a pay call with all its fields is logged but gets no reply,
 * while one with price 0 logs a failure.
 */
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
            // Login calls this before it returns, so no tick is needed before the assertion.
            GarlaDexManager._garlaDexInterface.OnLoginSuccess = msg => loggedIn = true;

            sdk.Login();

            Assert.True(loggedIn);
            Assert.True(sdk.IsLogin);
        }

        [Fact]
        public void Pay_TheDefaultInterfaceLogsTheOrderAndNeverAnswers_AnIncompleteOrderIsReported()
        {
            var sdk = GarlaDexManager.Instance;
            sdk.Login();
            var order = new MARPayParamsBuilder { price = 6, productId = "Coin1", productName = "1金币", productDesc = "获得1金币" };
            bool answered = false;

            // Both callbacks set answered, so it stays false only if neither success nor failure
            // came.
            sdk.PayCall(order.builder(), p => answered = true, p => answered = true);
            Engine.Tick(5);

            Assert.False(answered);
            Assert.NotNull(GarlaDexManager._garlaDexInterface.OnPayResult);
            Assert.Contains(Engine.Log, l => l.Contains("支付/Pay==价格/Price:6  产品Id/ProductId:Coin1  产品名称/ProductName:1金币  产品描述/ProductDesc：获得1金币"));
            Assert.DoesNotContain(Engine.Log, l => l.Contains("支付失败"));

            // With price 0 the order is rejected, and the failure text checked below is logged.
            sdk.PayCall(new MARPayParamsBuilder { price = 0, productId = "Coin1", productName = "1金币", productDesc = "获得1金币" }.builder());
            Assert.Contains(Engine.Log, l => l.Contains("支付失败，必传参数出现错误"));
        }
    }
}
