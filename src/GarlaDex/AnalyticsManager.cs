/*
 * Forwards analytics calls (init, register, login, pay, custom events, ad events, user properties)
 * to one static AnalyticsInterface, reached through a lazily created singleton. Every method uses
 * the null-conditional call, so while that interface field is null each call returns quietly and
 * does nothing. No call order is enforced here; Init is just another forwarded call.
 */
using System;
using UnityEngine;

namespace GarlaDex
{
    public class AnalyticsManager
    {
        private static AnalyticsManager _instance;
        private static AnalyticsInterface analyticsInterface;

        /// <summary>
        /// Created on first access with no locking, so two threads racing here could each build an
        /// instance. Every instance still shares the same static interface field.
        /// </summary>
        public static AnalyticsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnalyticsManager();
                }

                return _instance;
            }
        }

        private static AnalyticsInterface _analyticsInterface
        {
            get
            {
                var ev = analyticsInterface;
                return analyticsInterface;
            }
        }

        /*
         * 初始化统计接口
         */
        public void Init()
        {
            _analyticsInterface?.Init();
        }

        /**
         * 设置渠道用户注册时间
         */
        public void setRegister(String msg)
        {
            _analyticsInterface?.setRegister(msg);
        }

        /**
         * 设置渠道用户登录事件
         */
        public void Login(String msg)
        {
            _analyticsInterface?.Login(msg);
        }


        /*
         * 设置渠道用户充值记录事件
         */
        public void Pay(MARPayParams mARPayParams)
        {
            _analyticsInterface?.Pay(mARPayParams);
        }

        /**
         * 统计自定义事件
         */
        public void setCustom(string eventId, string eventData)
        {
            _analyticsInterface?.setCustom(eventId, eventData);
        }

        public void TrackAdEvent(AdParams adParams)
        {
            _analyticsInterface?.TrackAdEvent(adParams);
        }

        /**
         * 设置基本用户信息
         */
        public void setUserProperty(string user)
        {
            _analyticsInterface?.setUserProperty(user);
        }
    }
}
