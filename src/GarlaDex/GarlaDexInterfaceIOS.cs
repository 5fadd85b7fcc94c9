/*
 * Implements the bridge on iOS by forwarding nearly every call to the IOSSDKManager singleton.
 * Structured arguments such as pay parameters and role data are converted to JSON with LitJson
 * first. Game archives are stored through IOSSDKManager's key-value calls keyed by the archive
 * version string, and reading one delivers the value synchronously through OnGameArchiveResult.
 * Some features answer locally instead: hidden video availability returns true, float icon and
 * lucency availability return false, checkDRM returns 0, and a few calls only log or do nothing.
 */
using LitJson;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GarlaDex
{
    public class GarlaDexInterfaceIOS : GarlaDexInterface
    {
        /// <summary>
        /// Maps valueType 1, 2 and 3 to three different IOSSDKManager mutual-push calls; any other
        /// value does nothing.
        /// </summary>
        public override void CentermutualPush(int valueType)
        {
            if (valueType == 1)
            {
                IOSSDKManager.Instance.GameCenterMutualPush();
            }
            else if (valueType == 2)
            {
                IOSSDKManager.Instance.GameOverMutualPush();
            }
            else if (valueType == 3)
            {
                IOSSDKManager.Instance.HiddenMutualPush();
            }
        }

        public override void ClearGameArchive(string gameArchiveVersion)
        {
            // Clears by writing an empty string under the same key that setGameArchive writes to,
            // rather than removing the key.
            IOSSDKManager.Instance.SetUpKeyValueICloudStoreWithKey(gameArchiveVersion, "");
        }

        public override void Exit()
        {
            IOSSDKManager.Instance.MarExitSDK();
        }

        public override bool getBigNativeFlag()
        {
            return IOSSDKManager.Instance.GetNativeFlag();
        }

        public override void getBlockedWords(string words)
        {
            IOSSDKManager.Instance.MarGetBlockedWords(words);
        }

        public override void getGameArchive(string GameArchiveVersion)
        {
            // The value is read and handed straight to OnGameArchiveResult before the method
            // returns, so that handler must be assigned first and runs on the calling thread.
            string cloudValue = IOSSDKManager.Instance.GetKeyValueICloudStoreWithKey(GameArchiveVersion);
            OnGameArchiveResult(cloudValue);
        }

        public override bool getHiddenVideoFlag()
        {
            return true;
        }

        public override bool getIntersFlag()
        {
            return IOSSDKManager.Instance.GetIntersFlag();
        }

        public override bool getVideoFlag()
        {
            return IOSSDKManager.Instance.GetRewradVideoFlag();
        }

        public override void Gift(string msg)
        {
            IOSSDKManager.Instance.exchangeGiftbag(msg);
        }

        public override void HideBanner()
        {
            IOSSDKManager.Instance.GarlaDexHiddenBanner();
        }

        public override void hideBigNative()
        {
            IOSSDKManager.Instance.HiddenBigNative();
        }

        public override void HideFloatIcon()
        {
            Debug.Log("关闭图标/Hide Float Icon");
            IOSSDKManager.Instance.GarlaDexHideFloatIcon();
        }

        public override void HideNativeLucency()
        {
            Debug.Log("关闭透明原生/Hide Native Lucency");
            IOSSDKManager.Instance.GarlaDexHideNativeLucency();
        }

        public override bool isSupportExit()
        {
            return true;
        }

        public override void Login()
        {
            IOSSDKManager.Instance.GarlaDexLogin();
        }

        public override void Logout()
        {
            IOSSDKManager.Instance.GarlaDexLogOut();
        }

        public override void Openforum()
        {
            IOSSDKManager.Instance.openforum();
        }

        public override void OpenMoreGame()
        {
            Debug.Log("ios端SDK未实现更多游戏接口");
        }

        public override void Pay(MARPayParams payParams)
        {
            // A null payParams is reported as code 1 with empty product and order ids, because
            // checkPayParams reads its fields and needs a non-null object.
            if (payParams == null)
            {
                Debug.Log("支付失败，支付的信息 MARPayParams 为空");
                OnPayResult(1, "", "");
                return;
            }
            if (checkPayParams(payParams))
            {
                // The whole MARPayParams object is serialized, so every public field reaches the
                // SDK in the JSON string.
                string json = JsonMapper.ToJson(payParams);
                IOSSDKManager.Instance.GarlaDexPay(json);
            }
            else
            {
                Debug.Log("支付失败，请检查必传参数是否正确");
                OnPayResult(1, payParams.productId, payParams.extension);
            }
        }

        public override void getGameObbRes(string version)
        {
            IOSSDKManager.Instance.getMarGameData(version);
        }

        public override int requestChannelValue()
        {
            return IOSSDKManager.Instance.MarRequestChannelValue();
        }

        public override void setGameArchive(string GameArchiveVersion, string data)
        {
            // Stores data under the archive version key; getGameArchive and ClearGameArchive use
            // the same key.
            IOSSDKManager.Instance.SetUpKeyValueICloudStoreWithKey(GameArchiveVersion, data);
        }

        public override void SetPropDeliveredComplete(string orderId)
        {
            IOSSDKManager.Instance.MarSetPropDeliveredComplete(orderId);
        }

        public override void setVibrator(long vibratorTime)
        {
            Debug.Log("ios端SDK未实现振动功能：vibratorTime" + vibratorTime);
        }

        public override void ShowBanner(string msg)
        {
            IOSSDKManager.Instance.GarlaDexShowBanner();
        }

        public override void showBigNative()
        {
            IOSSDKManager.Instance.ShowBigNative();
        }

        public override void ShowFloatIcon(float posx, float posy)
        {
            IOSSDKManager.Instance.MarShowFloatIcon(posx, posy);
        }

        public override bool getNativeLucencyFlag()
        {
            return false;
        }

        public override void ShowNativeLucency(float posx, float posy)
        {
            IOSSDKManager.Instance.MarShowNativeLucency(posx, posy);
        }

        public override void ShowHiddenVideo()
        {
            
        }

        public override void ShowInters()
        {
            IOSSDKManager.Instance.GarlaDexShowInters();
        }

        public override void ShowReward()
        {
            IOSSDKManager.Instance.GarlaDexShowVideo();
        }

        public override void ShowSplash()
        {
            IOSSDKManager.Instance.MarShowSplash();
        }

        public override void switchAccount()
        {
            IOSSDKManager.Instance.GarlaDexSwitchAccount();
        }

        public override void UmCustomEvent(string eventId, string eventData)
        {
            IOSSDKManager.Instance.reportCustomEvents(eventId, eventData);
        }

        public override void setUserProperty(string param)
        {
            Debug.Log("设置第三方统计用户属性" + param);
        }

        public override void UmRegisterEvent(string eventName)
        {
        }

        public override bool isSingleGame()
        {
            return IOSSDKManager.Instance.isSingleGame();
        }

        public override void submitExtraData(MARUserExtraData userExtraData)
        {
            // Role data is serialized with JsonMapper so the SDK receives a JSON string rather
            // than the object.
            string userExtraDataJson = JsonMapper.ToJson(userExtraData);
            IOSSDKManager.Instance.submitExtraData(userExtraDataJson);
        }

        public override bool getCustomSwitch()
        {
            return IOSSDKManager.Instance.GetCustomSwitch();
        }

        public override int checkDRM()
        {
            return 0;
        }

        public override long getNewTime()
        {
            return IOSSDKManager.Instance.getNewTime();
        }
        public override void ShowAchievementUI()
        {
            IOSSDKManager.Instance.ShowAchievementUI();
        }
        public override void SetAchievementProgress(string achievementId, float progress)
        {
            IOSSDKManager.Instance.SetAchievementProgress(achievementId, progress);
        }
        public override void HideAchievementUI()
        {
            IOSSDKManager.Instance.HideAchievementUI();
        }
        public override void ShowLeaderboards()
        {
            IOSSDKManager.Instance.ShowLeaderboards();
        }
        public override void HideLeaderboards()
        {
            IOSSDKManager.Instance.HideLeaderboards();
        }
        public override void SetLeaderboardsProgress(string achievementId, float progress)
        {
            IOSSDKManager.Instance.SetLeaderboardsProgress(achievementId, progress);
        }

        public override void showProtocol()
        {
            
        }

        public override void showUserAgreement()
        {
            
        }

        public override bool getFloatIconFlag()
        {
            return false;
        }

        public override void Rate(string appId)
        { 
            IOSSDKManager.Instance.ShowRating(appId);
        }
        public override void CopyCommentContent()
        {
            IOSSDKManager.Instance.CopyCommentContent();
        }

        public override void GameCenter()
        {
            IOSSDKManager.Instance.GameCenter();
        }

        public override void CrossPushAction(int type)
        {
            IOSSDKManager.Instance.CrossPushAction(type);
        }
    }
}
