/*
 * Drives a purchase test screen: two buy buttons build pay requests, an input field sends gift
 * codes, and a text shows the coins earned. Start replaces the shared interface's OnPayResult and
 * OnRedeemResult handlers, so results of any purchase or redemption update this panel. Start
 * therefore requires GarlaDexManager._garlaDexInterface to be set before the panel starts. The
 * count lives only in the private CoinCount field, which starts at zero and is zeroed again by the
 * reset button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarlaDex
{
    public class PayPanel : MonoBehaviour
    {
        public Button Btn_Back;
        public Button BtnBuyCoin1;
        public Button BtnBuyCoin2;
        public Button ResertButton;
        public InputField GetGiftInputField;
        public Button ExchangeButton;
        public Text CoinSum;
        private int CoinCount;

        // Start is called before the first frame update
        void Start()
        {
            CoinSum.text = CoinCount.ToString();
            Btn_Back.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
            // Assigning with = discards any pay handler set elsewhere. On code 0, coins are
            // granted before SetPropDeliveredComplete is sent, so delivery is confirmed only after
            // the count is updated.
            GarlaDexManager._garlaDexInterface.OnPayResult = delegate (int code, string productId, string orderId)
            {
                if (code == 0) //支付成功
                {
                    PayResults(productId);
                    Debug.Log("支付成功");
                    Debug.Log("Payment successful");
                    GarlaDexManager.Instance.SetPropDeliveredComplete(orderId);//告诉服务器道具已经下发
                }
                else if (code == 1) //支付失败
                {
                    Debug.Log("支付失败");
                    Debug.Log("Payment failed");
                }
            };
            GarlaDexManager._garlaDexInterface.OnRedeemResult = delegate (int propNumber,string propType,string msg)
            {
                // Only a msg of exactly "success" counts. Within that case only propType "golds"
                // changes the count, adding propNumber; other types log success but change
                // nothing.
                if (msg == "success")
                {
                    Debug.Log("道具下放成功");
                    switch (propType)
                    {
                        case "golds":
                            CoinCount += propNumber;
                            CoinSum.text = CoinCount.ToString();
                            break;
                    }
                }
                else
                {
                    Debug.Log("道具下放失败");
                }
            };
            BtnBuyCoin1.onClick.AddListener(() =>
            {
                MARPayParamsBuilder builder = new MARPayParamsBuilder();
                builder.price = 1;
                builder.productId = "Coin1";
                builder.productName = "1金币";
                builder.productDesc = "获得1金币";
                // extension is set only when isSingleGame returns false; otherwise it keeps
                // whatever value the builder starts with.
                if (GarlaDexManager.Instance.isSingleGame())
                {
                    Debug.Log("单机游戏开始支付");
                }
                else
                {
                    Debug.Log("网游开始支付");
                    builder.extension = "123456789";
                }
                GarlaDexManager.Instance.Pay(builder.builder());
            });
            BtnBuyCoin2.onClick.AddListener(() =>
            {
                MARPayParamsBuilder builder = new MARPayParamsBuilder();
                builder.price = 8;
                builder.productId = "Coin8";
                builder.productName = "8金币";
                builder.productDesc = "获得8金币";
                if (GarlaDexManager.Instance.isSingleGame())
                {
                    Debug.Log("单机游戏开始支付");
                }
                else
                {
                    Debug.Log("网游开始支付");
                    builder.extension = "123456789";
                }
                GarlaDexManager.Instance.Pay(builder.builder());
            });
            ResertButton.onClick.AddListener(() =>
            {
                CoinCount = 0;
                CoinSum.text = CoinCount.ToString();
            });
            ExchangeButton.onClick.AddListener(() =>
            {
                // Empty input is rejected here and never reaches GetGift.
                if (!string.IsNullOrEmpty(GetGiftInputField.text))
                {
                    GarlaDexManager.Instance.GetGift(GetGiftInputField.text);
                }
                else
                {
                    Debug.Log("请输入兑换码！");
                }
                
            });

        }
        /// <summary>
        /// Grants coins by product id: "Coin1" adds 5 and "Coin5" adds 10, so from 0 one Coin1
        /// purchase shows 5. Any other id leaves the count and text unchanged.
        /// </summary>
        public void PayResults(string productId)
        {
            switch (productId)
            {
                case "Coin1":
                    CoinCount += 5;
                    CoinSum.text = CoinCount.ToString();
                    break;
                case "Coin5":
                    CoinCount += 10;
                    CoinSum.text = CoinCount.ToString();
                    break;
            }
        }
    }
}
