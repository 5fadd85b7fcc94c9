/*
 * Runs a game client's login, payment and attribution flows against a backend through HttpRequest,
 * and handles every reply in a callback. login stores the session in MiniSDKConfig and then,
 * depending on configuration, fetches the ad/compliance config, recovers unfinished orders and
 * starts the track reports. Payment goes from pay to createOrder, whose order id the caller passes
 * to wxPay or tiktokPay, and for offline games payQuery confirms the state. Pending orders persist
 * in PlayerPrefs as a JSON array of OrderInfo: saveOrder adds to it, removeOrder takes from it,
 * and queryLocal polls it. Track reporting chains ascribeTrackLink, ascribeTrackActive and
 * reportUserAscribeTrack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


namespace GarlaDex
{
    public class GarlaDexMiniManager
    {
        /// <summary>
        /// Prefix on every log line from this class, so its messages can be filtered together.
        /// </summary>
        private string TAG = "GARLADEX-Mini-SDK:";

        /// <summary>
        /// Backing field for Instance, created on first access, so all callers share one manager
        /// and with it the pay and polling state below.
        /// </summary>
        private static GarlaDexMiniManager instance;
        /// <summary>
        /// Params of the latest order created with status 200, with orderId filled in. payQuery,
        /// wxPay and tiktokPay pass it to AnalyticsManager.Pay when a payment is confirmed. While
        /// it is null, no analytics call is made. It holds only the most recent order.
        /// </summary>
        private MARPayParams mARPayParams;
        /// <summary>
        /// PlayerPrefs key for the cached config JSON, which is read back as a fallback when the
        /// fetch fails or returns a non-200 status.
        /// </summary>
        public string AdKey = "AdConfigData";

        public static GarlaDexMiniManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GarlaDexMiniManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Raised by createOrder with the server's data object serialized to JSON, after an order
        /// is created with status 200.
        /// </summary>
        public delegate void OrderSuccess(string json);
        public OrderSuccess OnOrderSuccess;
        /// <summary>
        /// Raised by pay or createOrder on a network error or a non-200 status. If an exception is
        /// thrown while the reply is handled, neither order delegate fires.
        /// </summary>
        public delegate void OrderFail();
        public OrderFail OnOrderFail;

        /// <summary>
        /// Posts the channel, game version and SDK version, with the caller's json as extension.
        /// IsLogin and the login callbacks are set only from the reply. If parsing throws before
        /// IsLogin is set, the exception is logged and neither OnLoginSuccess nor OnLoginFail
        /// fires.
        /// </summary>
        public void login(string json)
        {
            Debug.Log(TAG+"login------------------->" + json);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("channelId", MiniSDKConfig.channelId);
            wWWForm.AddField("extension", json);
            wWWForm.AddField("gameVersion", MiniSDKConfig.gameVersion);
            wWWForm.AddField("sdkVersionCode", MiniSDKConfig.sdkVersionCode);
            // The lambda runs when the request finishes, so every state change below happens then,
            // not when login returns.
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.loginApi, wWWForm, request =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"login------------------->error:" + request.error);
                        GarlaDexManager.Instance.IsLogin = false;
                        GarlaDexManager._garlaDexInterface?.OnLoginFail?.Invoke();
                    }
                    else
                    {
                        Debug.Log(TAG+"login------------------->result");
                        // The reply is an envelope with a numeric status and a data object. Each
                        // call in this class treats status 200 as success in the same way.
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if(int.Parse(jsonData["status"].ToString())==200)
                        {
                            JsonData data = jsonData["data"];
                            // The session fields are stored before OnLoginSuccess fires because
                            // pay, checkFailOrder and the track reports read userId, token and
                            // trackOpenId from these configs.
                            MiniSDKConfig.token = data["token"].ToString();
                            MiniSDKConfig.userId = data["userId"].ToString();
                            MiniSDKConfig.nickName = data["nickName"].ToString();
                            MiniSDKConfig.openId = data["extension"].ToString();
                            MiniTtrackConfig.trackOpenId = data["channelUserId"].ToString();
                            GarlaDexManager.Instance.IsLogin = true;
                            // Success is signalled with a null argument; the session is read from
                            // MiniSDKConfig, not from the callback.
                            GarlaDexManager._garlaDexInterface?.OnLoginSuccess?.Invoke(null);
                            AnalyticsManager.Instance.Login(data.ToString());
                            // Any gameType other than 2 fetches the ad/compliance config right
                            // after login.
                            if(MiniSDKConfig.gameType!=2)
                            {
                                //获取合规相关

                                getAdConfigToApp();
                            }
                            
                            if(!MiniSDKConfig.onlineGame)
                            {
                                // Order recovery runs only for offline games of gameType 2 or 3.
                                // An offline gameType 3 both fetches the config and recovers
                                // orders, while an offline gameType 2 only recovers orders.
                                if(MiniSDKConfig.gameType==2 || MiniSDKConfig.gameType==3)
                                {
                                    //验证是否有应补单的订单
                                    checkFailOrder();
                                }
                            }

                            if(MiniTtrackConfig.trackSwitch)
                            {
                                // Without trackParams, only the activation report runs. With
                                // trackParams, the link report runs first and calls
                                // ascribeTrackActive itself when its reply arrives, so activation
                                // happens in both cases.
                                if (string.IsNullOrEmpty(MiniTtrackConfig.trackParams))
                                {
                                   ascribeTrackActive();
                                }
                                else
                                {
                                    ascribeTrackLink();
                                }
                            }
                        }
                        else
                        {
                            // A reply with any status other than 200 counts as a failed login.
                            GarlaDexManager.Instance.IsLogin = false;
                            GarlaDexManager._garlaDexInterface?.OnLoginFail?.Invoke();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Exceptions are only logged. Callbacks that fired before the throw stay
                    // fired.
                    Debug.Log(TAG+"Exception-login:" + e.ToString());
                }
            });
        }

        //获取游戏合规接口
        public void getAdConfigToApp()
        {
            // Fetches the config with a GET query of channelId and gameVersion. In each handled
            // case MggControl receives a config string. On status 200 it gets the fresh data,
            // which is first cached under AdKey. Otherwise it gets the last cached copy, so a
            // failed fetch reuses the config from an earlier run.
            Debug.Log(TAG+"getAdConfigToApp-------------------");
            HttpRequest.Instance.HttpRequestGet(HttpRequest.Instance.adConfig + "?channelId=" + MiniSDKConfig.channelId
            .ToString() + "&gameVersion=" + MiniSDKConfig.gameVersion, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"getAdConfigToApp------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if (int.Parse(jsonData["status"].ToString()) == 200)
                        {
                            // Only the data object is kept, re-serialized to JSON, so the cache
                            // and MggControl receive the same string.
                            string gameData = JsonMapper.ToJson(jsonData["data"]);
                            PlayerPrefs.SetString(AdKey, gameData);
                            // Save writes the preference to disk now rather than when the
                            // application quits.
                            PlayerPrefs.Save();
                            MggControl.Instance.analysisMggControlData(gameData);
                        }
                        else
                        {
                            string gameData = PlayerPrefs.GetString(AdKey);
                            MggControl.Instance.analysisMggControlData(gameData);
                        }
                    }
                    else
                    {
                        Debug.Log(TAG+"getAdConfigToApp------------------->error:" + request.error);
                        string gameData = PlayerPrefs.GetString(AdKey);
                        MggControl.Instance.analysisMggControlData(gameData);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-getAdConfigToApp:" + e.ToString());
                }
            });
        }

        /// <summary>
        /// Refreshes the session by posting userId and token. On any reply without a network error
        /// it goes on to createOrder with the same params; the reply body is logged, but its status
        /// is not checked. A network error raises OnOrderFail, and no order is created.
        /// </summary>
        public void pay(MARPayParams payParams)
        {
            Debug.Log(TAG+"loginMarToken-------------------");
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("userId", MiniSDKConfig.userId);
            wWWForm.AddField("garladexToken", MiniSDKConfig.token);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.refToeknApi, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"loginMarToken------------------->result:" + request.downloadHandler.text);
                        createOrder(payParams);
                    }
                    else
                    {
                        Debug.Log(TAG+"loginMarToken------------------->error:" + request.error);
                        OnOrderFail?.Invoke();
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-loginMarToken:" + e.ToString());
                }
            });
        }
        /// <summary>
        /// Set by checkOrder the first time it registers the queryLocal callback, so later calls
        /// don't register another one.
        /// </summary>
        private bool startCheck;


        /// <summary>
        /// Builds the order form and posts it to payApi. Fixed fields identify the channel, game
        /// and product. Extension, role, server and vip fields are sent only when set, so a zero
        /// roleLevel or an empty name is left out of the form instead of being sent.
        /// </summary>
        public void createOrder(MARPayParams payParams)
        {
            Debug.Log(TAG+"createOrder------------------->" + JsonMapper.ToJson(payParams));
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("channelId", MiniSDKConfig.channelId);
            wWWForm.AddField("gameVersion", MiniSDKConfig.gameVersion);
            wWWForm.AddField("gameId", MiniSDKConfig.gameId);//小游戏
            wWWForm.AddField("sdkVersionCode", MiniSDKConfig.sdkVersionCode);
            wWWForm.AddField("productId", payParams.productId);
            wWWForm.AddField("productName", payParams.productName);
            wWWForm.AddField("productDesc", payParams.productDesc);
            // orderMoney is the price scaled by 100 and multiplied by buyNum, with buyNum 0
            // counted as one unit. A price of 6 with buyNum 2 sends 1200; a price of 6 with buyNum
            // 0 sends 600.
            if (payParams.buyNum != 0)
            {
                wWWForm.AddField("orderMoney", payParams.price * 100 * payParams.buyNum);
            }
            else
            {
                wWWForm.AddField("orderMoney", payParams.price * 100);
            }
            if (!string.IsNullOrEmpty(payParams.extension))
            {
                wWWForm.AddField("extension", payParams.extension);
            }

            if (!string.IsNullOrEmpty(payParams.roleId))
            {
                wWWForm.AddField("roleId", payParams.roleId);
            }
            if (payParams.roleLevel != 0)
            {
                wWWForm.AddField("roleLevel", payParams.roleLevel);
            }
            if (!string.IsNullOrEmpty(payParams.roleName))
            {
                wWWForm.AddField("roleName", payParams.roleName);
            }
            if (!string.IsNullOrEmpty(payParams.serverId))
            {
                wWWForm.AddField("serverId", payParams.serverId);
            }
            if (!string.IsNullOrEmpty(payParams.serverName))
            {
                wWWForm.AddField("serverName", payParams.serverName);
            }
            if (!string.IsNullOrEmpty(payParams.vip))
            {
                wWWForm.AddField("vip", payParams.vip);
            }

            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.payApi, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"createOrder------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if(int.Parse(jsonData["status"].ToString()) == 200)
                        {
                            // The data object must carry orderId and productId. If either field is
                            // missing, the code throws after OnOrderSuccess has already fired, and
                            // the exception is only logged.
                            JsonData result = jsonData["data"];

                            string data = JsonMapper.ToJson(result);

                            // Listeners receive the whole data object as JSON before
                            // payParams.orderId is filled in.
                            OnOrderSuccess?.Invoke(data);
                            payParams.orderId = result["orderId"].ToString();
                            mARPayParams = payParams;
                            // Offline games record the order locally, so queryLocal keeps polling
                            // it until it is removed. Online games skip this step.
                            if (!MiniSDKConfig.onlineGame)
                            {
                                saveOrder(result["orderId"].ToString(), result["productId"].ToString());
                            }
                        }
                        else
                        {
                            OnOrderFail?.Invoke();
                        }
                    }
                    else
                    {
                        Debug.Log(TAG+"createOrder------------------->error:" + request.error);
                        OnOrderFail?.Invoke();
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-createOrder:" + e.ToString());
                }
            });
        }

        /*
       * 获取未完成订单*/
        public void checkFailOrder()
        {
            // Asks the server for this user's unfinished orders and adds each one to the local
            // list. saveOrder skips ids that are already stored, so repeated logins don't
            // duplicate entries. checkOrder runs after any reply, including a network error or a
            // non-200 status, so orders already stored are still polled; only an exception skips
            // it.
            Debug.Log(TAG+"checkFailOrder-------------------");
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("gameId", MiniSDKConfig.gameId);
            wWWForm.AddField("gameVersion", MiniSDKConfig.gameVersion);
            wWWForm.AddField("userId", MiniSDKConfig.userId);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.checkOrder, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"checkFailOrder------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if (int.Parse(jsonData["status"].ToString()) == 200)
                        {
                            JsonData jsonDatas = jsonData["data"];
                            for (int i = 0; i < jsonDatas.Count; i++)
                            {
                                saveOrder(jsonDatas[i]["orderId"].ToString(), jsonDatas[i]["productId"].ToString());
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(TAG+"checkFailOrder------------------->error:" + request.error);
                    }
                    checkOrder();
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-checkFailOrder:" + e.ToString());
                }
            });
        }

        /*
        * 订单查询*/
        public void payQuery(string productId, string orderId)
        {
            // Queries the state of one order and reports it through OnPayResult: 0 when orderState
            // is 2 or more, and 1 for a lower state or for any status other than 200. A network
            // error reports nothing and leaves the order stored, so a later queryLocal pass asks
            // again.
            Debug.Log(TAG+"payQuery------------------->" + productId + "==" + orderId);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("userId", MiniSDKConfig.userId);
            wWWForm.AddField("channelId", MiniSDKConfig.channelId);
            wWWForm.AddField("orderId", orderId);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.payQuery, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"payQuery------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        int status = int.Parse(jsonData["status"].ToString());
                        if (status == 200)
                        {
                            JsonData jsonDatas = jsonData["data"];
                            int pollOrderNum = int.Parse(jsonDatas["pollOrderNum"].ToString());
                            int pollOrderNumLimited = int.Parse(jsonDatas["pollOrderNumLimited"].ToString());
                            // Once the server's poll count reaches its limit, the order is dropped
                            // locally, but the result of this reply is still reported. For
                            // example, pollOrderNum 5 with pollOrderNumLimited 5 removes the
                            // order, while 4 with 5 keeps it.
                            if(pollOrderNum>=pollOrderNumLimited)
                            {
                                removeOrder(orderId);
                            }
                            // A paid state doesn't remove the order here. Removal comes from
                            // orderComplete, the poll limit or status 400, so a stored paid order
                            // can be reported as paid on more than one pass.
                            if (int.Parse(jsonDatas["orderState"].ToString()) >= 2)
                            {
                                GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(0, productId, orderId);
                                if (mARPayParams != null)
                                {
                                    AnalyticsManager.Instance.Pay(mARPayParams);
                                }
                            }
                            else
                            {
                                GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                            }
                        }
                        else if(status == 400)
                        {
                            removeOrder(orderId);
                            GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                        }
                        else
                        {
                            GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                        }
                    }
                    else
                    {
                        Debug.Log(TAG+"payQuery------------------->error:" + request.error);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-payQuery:" + e.ToString());
                }
            });
        }


        /*
        * 发货后的接口调用*/
        public void orderComplete(string orderId)
        {
            // Tells the server the order was delivered and removes the order from the local list
            // right away, without waiting for the reply. Polling for that order stops even if the
            // post fails.
            Debug.Log(TAG+"orderComplete------------------->" + orderId);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("userId", MiniSDKConfig.userId);
            wWWForm.AddField("channelId", MiniSDKConfig.channelId);
            wWWForm.AddField("orderId", orderId);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.payComplete, wWWForm, request =>
            {
                // The reply is only logged; nothing reads it.
                Debug.Log(TAG+"orderComplete------------------->result:" + JsonMapper.ToJson(request));
            });
            removeOrder(orderId);
        }

        /// <summary>
        /// Posts the order id as outTradeNo and turns the reply into a pay result. On status 200,
        /// an online game is reported paid (0) directly, while an offline game defers to payQuery
        /// so the order state decides. Any other status, or a network error, reports 1.
        /// </summary>
        public void wxPay(string productId, string orderId)
        {
            Debug.Log(TAG+"wxPay------------------->" + productId + "==" + orderId);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("outTradeNo", orderId);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.wxPay, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"wxPay------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if (int.Parse(jsonData["status"].ToString()) == 200)
                        {
                            if (MiniSDKConfig.onlineGame)
                            {
                                GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(0, productId, orderId);
                                if (mARPayParams != null)
                                {
                                    AnalyticsManager.Instance.Pay(mARPayParams);
                                }
                            }
                            else
                            {
                                payQuery(productId, orderId);
                            }
                        }
                        else
                        {
                            GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                        }
                    }
                    else
                    {
                        Debug.Log(TAG+"wxPay------------------->error:" + request.error);
                        GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-wxPay:" + e.ToString());
                }
            });
        }
        /// <summary>
        /// Follows the same flow as wxPay, but posts to tiktokPay and sends the order id as
        /// customId.
        /// </summary>
        public void tiktokPay(string productId, string orderId)
        {
            Debug.Log(TAG+"tiktokPay------------------->" + productId + "==" + orderId);
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("customId", orderId);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.tiktokPay, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"tiktokPay------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if (int.Parse(jsonData["status"].ToString()) == 200)
                        {
                            if (MiniSDKConfig.onlineGame)
                            {
                                GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(0, productId, orderId);
                                if (mARPayParams != null)
                                {
                                    AnalyticsManager.Instance.Pay(mARPayParams);
                                }
                            }
                            else
                            {
                                payQuery(productId, orderId);
                            }
                        }
                        else
                        {
                            GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                        }
                    }
                    else
                    {
                        Debug.Log(TAG+"tiktokPay------------------->error:" + request.error);
                        GarlaDexManager._garlaDexInterface.OnPayResult?.Invoke(1, productId, orderId);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-tiktokPay:" + e.ToString());
                }
            });
        }


        /*
        * 小游戏补单 可补签与小游戏支付间误
        * 
        * */
        public void checkOrder()
        {

            // When IsWeiXin is true and the channel equals AndroidchannelId, each stored order is
            // retried through wxPay on every call, before the startCheck guard. The rest runs once
            // per manager and never for online games. It registers queryLocal as the callback of
            // HttpRequest.setDelayTime with 20.0f and -1, then runs queryLocal at once, so stored
            // orders are also queried whenever setDelayTime invokes that callback.
            if (SingletonMonoBehaviour<GameSetting>.Instance.IsWeiXin() && MiniSDKConfig.channelId == MiniSDKConfig.AndroidchannelId)
            {
                string localOrder = PlayerPrefs.GetString(orderKey);
                Debug.Log(TAG+"checkOrder------------------->Android微信补单==" + localOrder);
                if (!string.IsNullOrEmpty(localOrder))
                {
                    // Each retry goes through wxPay, which for an offline game ends in payQuery,
                    // so the pay endpoint's reply and then the order query decide the result.
                    List<OrderInfo> orderInfos = new List<OrderInfo>(JsonMapper.ToObject<OrderInfo[]>(localOrder));
                    for (int i = 0; i < orderInfos.Count; i++)
                    {
                        wxPay(orderInfos[i].productId, orderInfos[i].orderId);
                    }
                }
            }
            Debug.Log(TAG+"checkOrder------------------->");
            
            if (startCheck)
            {
                return;
            }
            if(MiniSDKConfig.onlineGame)
            {
                return;
            }

            HttpRequest.Instance.setDelayTime(20.0f, -1, () =>
            {
                queryLocal();
            });
            // The flag is set right after registration, so a second call, from a later login for
            // example, returns before it can register another callback.
            startCheck = true;
            Debug.Log(TAG+"checkOrder------------------->queryLocal");
            queryLocal();
        }

        /*
        * 小游戏上分(非微信小游戏使用)*/
        public void queryLocal()
        {
            // Reads the stored order list and calls payQuery for each entry; when nothing is
            // stored, it does nothing. Entries leave the list through removeOrder, so a pending
            // order is queried on every pass until then.
            string localOrder = PlayerPrefs.GetString(orderKey);
            if (!string.IsNullOrEmpty(localOrder))
            {
                Debug.Log(TAG+"queryLocal------------------->" + localOrder);
                List<OrderInfo> orderInfos = new List<OrderInfo>(JsonMapper.ToObject<OrderInfo[]>(localOrder));
                for (int i = 0; i < orderInfos.Count; i++)
                {
                    payQuery(orderInfos[i].productId, orderInfos[i].orderId);
                }
            }
        }

        /// <summary>
        /// PlayerPrefs key that holds the pending orders as a JSON array of OrderInfo. removeOrder
        /// deletes the key when the last order is removed.
        /// </summary>
        public string orderKey = "ORDER";
        /*
         * 保存订单到本地*/
        public void saveOrder(string orderId, string productId)
        {
            // Appends an order to the stored list unless its orderId is already there, then writes
            // the whole list back. With [{A,p1}] stored, saving B with p2 stores [{A,p1},{B,p2}],
            // and saving A again leaves the list unchanged. When nothing is stored, a new
            // one-element list is written.
            string localOrder = PlayerPrefs.GetString(orderKey);
            Debug.Log(TAG+"saveOrder------------------->" + localOrder+"=="+productId);
            if (string.IsNullOrEmpty(localOrder))
            {
                List<OrderInfo> orders = new List<OrderInfo>();
                OrderInfo order = new OrderInfo();
                order.orderId = orderId;
                order.productId = productId;
                orders.Add(order);
                string save = JsonMapper.ToJson(orders);
                PlayerPrefs.SetString(orderKey, save);
                PlayerPrefs.Save();
                Debug.Log(TAG+"saveOrder------------------->success:" + localOrder);
            }
            else
            {
                List<OrderInfo> orderInfos = new List<OrderInfo>(JsonMapper.ToObject<OrderInfo[]>
                (localOrder));
                bool isRepeat = false;
                for (int i = 0; i < orderInfos.Count; i++)
                {
                    // Matching is by orderId only, so a repeat with a different productId keeps
                    // the productId already stored.
                    if (orderId == orderInfos[i].orderId)
                    {
                        isRepeat = true;
                        Debug.Log(TAG+"saveOrder------------------->exist:" + localOrder);
                    }
                }

                if (!isRepeat)
                {
                    List<OrderInfo> orderss = orderInfos;
                    OrderInfo orders = new OrderInfo();
                    orders.orderId = orderId;
                    orders.productId = productId;
                    orderss.Add(orders);
                    string save = JsonMapper.ToJson(orderss);
                    PlayerPrefs.SetString(orderKey, save);
                    PlayerPrefs.Save();
                    Debug.Log(TAG+"saveOrder------------------->success:" + localOrder);
                }
            }
        }


        /*
        * 删除订单*/
        public void removeOrder(string orderID)
        {
            // Rewrites the stored list without the entry whose orderId matches. For example,
            // [{A},{B}] minus A stores [{B}], and removing B after that deletes the key. If no
            // entry matches, the list is written back unchanged.
            string localOrder = PlayerPrefs.GetString(orderKey);
            Debug.Log(TAG+"removeOrder------------------->" + orderID);
            if (!string.IsNullOrEmpty(localOrder))
            {
                List<OrderInfo> orderInfos = new List<OrderInfo>(JsonMapper.ToObject<OrderInfo[]>
                (localOrder));
                OrderInfo orders = null;
                for (int i = 0; i < orderInfos.Count; i++)
                {
                    // The loop doesn't stop at the first hit, so when ids are duplicated, the last
                    // match is the one removed.
                    if (orderID == orderInfos[i].orderId)
                    {
                        orders = orderInfos[i];
                        Debug.Log(TAG+"removeOrder------------------->exist" + orderID);
                    }
                }

                // With no match, orders is null; Remove then finds nothing and leaves the list as
                // it is.
                orderInfos.Remove(orders);
                if (orderInfos.Count > 0)
                {
                    string save = JsonMapper.ToJson(orderInfos);
                    PlayerPrefs.SetString(orderKey, save);
                    PlayerPrefs.Save();
                }
                else
                {
                    // The key is deleted instead of storing an empty array, so the empty checks in
                    // the other methods skip parsing.
                    PlayerPrefs.DeleteKey(orderKey);
                }
                Debug.Log(TAG+"removeOrder------------------->success" + orderID);
            }
            else
            {
                Debug.Log(TAG+"removeOrder------------------->faild" + orderID);
            }
        }


        /*
         * 上报用户激活注册*/
        public void ascribeTrackLink()
        {
            // Needs trackParams and the trackOpenId that login stores from channelUserId, so it is
            // called from login's success path. It posts to trackLinkApi with trackChannelId
            // appended to the path and, whatever the reply, calls ascribeTrackActive next.
            Debug.Log(TAG+"ascribeTrackLink-------------------");
            if (string.IsNullOrEmpty(MiniTtrackConfig.trackParams) || string.IsNullOrEmpty(MiniTtrackConfig.trackOpenId))
            {
                Debug.Log(TAG+"sdkConfig is null , can not do ascribeTrackLink");
                return;
            }
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("trackParams", MiniTtrackConfig.trackParams);
            wWWForm.AddField("openId", MiniTtrackConfig.trackOpenId);
            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.trackLinkApi+MiniTtrackConfig.trackChannelId, wWWForm, request =>
            {
                Debug.Log(TAG+"ascribeTrackLink------------------->result:" + JsonMapper.ToJson(request));
                ascribeTrackActive();
            });
        }

        /*
        * 上报用户访问VT*/
        public void ascribeTrackActive()
        {
            // Registers the device with the tracking endpoint. On status 200 it stores
            // deviceSource, trackDeviceId and trackToken, then calls reportUserAscribeTrack, which
            // sends those values on. Without trackChannelId or trackAppKey it returns before
            // posting.
            Debug.Log(TAG+"ascribeTrackActive-------------------");
            if (string.IsNullOrEmpty(MiniTtrackConfig.trackChannelId) || string.IsNullOrEmpty(MiniTtrackConfig.trackAppKey))
            {
                Debug.Log(TAG+"sdkConfig is null , can not do ascribeTrackActive");
                return;
            }
            WWWForm wWWForm = new WWWForm();
            string trackChannelId = MiniTtrackConfig.trackChannelId;
            int osType = 3;
            wWWForm.AddField("trackChannelId", trackChannelId);
            // gameAppId is the first four characters of trackChannelId, so 12345678 gives 1234. An
            // id shorter than four characters makes Substring throw here, outside the reply's try
            // block.
            wWWForm.AddField("gameAppId", trackChannelId.Substring(0,4));
            wWWForm.AddField("osType", osType);
            // sign is the uppercase 32-character MD5 hex of trackChannelId, then osType as text,
            // then trackAppKey, joined with no separator. For trackChannelId 12345678, the hashed
            // text begins with 123456783.
            wWWForm.AddField("sign", MarSDKMD5.EncryptMD5_32(trackChannelId+ osType.ToString()+ MiniTtrackConfig.trackAppKey));

            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.trackActivateMultiApi, wWWForm, request =>
            {
                try
                {
                    if (string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log(TAG+"ascribeTrackActive------------------->result:" + request.downloadHandler.text);
                        JsonData jsonData = JsonMapper.ToObject(new JsonReader(request.downloadHandler.text));
                        if (int.Parse(jsonData["status"].ToString()) == 200)
                        {
                            JsonData result = jsonData["data"];
                            MiniTtrackConfig.deviceSource = result["deviceSource"].ToString();
                            MiniTtrackConfig.trackDeviceId = result["trackDeviceId"].ToString();
                            MiniTtrackConfig.trackToken = result["trackToken"].ToString();
                            reportUserAscribeTrack();
                        }
                    }
                    else
                    {
                         Debug.Log(TAG+"ascribeTrackActive------------------->error:" + request.error);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(TAG+"Exception-ascribeTrackActive:" + e.ToString());
                }
            });
        }


        /*
        * 用户登录上报相关跟踪方关系*/
        public void reportUserAscribeTrack()
        {
            // Links the logged-in user to the tracked device by posting channelId, userId, and the
            // deviceSource and trackDeviceId that ascribeTrackActive stored, so it must run after
            // that call. A channelId of 0 or a missing trackAppKey stops it before posting. The
            // reply is only logged.
            Debug.Log(TAG+"reportUserAscribeTrack-------------------");
            if (MiniSDKConfig.channelId==0 || string.IsNullOrEmpty(MiniTtrackConfig.trackAppKey))
            {
                Debug.Log(TAG+"sdkConfig is null , can not do login report");
                return;
            }
            WWWForm wWWForm = new WWWForm();
            wWWForm.AddField("channelId", MiniSDKConfig.channelId);
            wWWForm.AddField("deviceSource", MiniTtrackConfig.deviceSource);
            wWWForm.AddField("trackChannelId", MiniTtrackConfig.trackChannelId);
            wWWForm.AddField("trackDeviceId", MiniTtrackConfig.trackDeviceId);
            wWWForm.AddField("userId", MiniSDKConfig.userId);

            HttpRequest.Instance.HttpRequestPost(HttpRequest.Instance.reportUser, wWWForm, request =>
            {
                Debug.Log(TAG+"reportUserAscribeTrack------------------->result:" + JsonMapper.ToJson(request));
            });
        }
    }


    /// <summary>
    /// One pending order in the PlayerPrefs list. LitJson maps its public orderId and productId
    /// fields to and from the stored JSON objects.
    /// </summary>
    [Serializable]
    public class OrderInfo
    {
        public string orderId;
        public string productId;
    }



}
