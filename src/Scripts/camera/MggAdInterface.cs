/*
 * Base class for the loader of one ad kind. Subclasses implement load and hide and report back
 * through OnLoad, OnShow and OnClose, which keep the loaded flag and a failure count. Init records
 * the kind, takes the ID arrays from MggControl.Instance and starts loading. loadAD rotates
 * through that kind's IDs while nothing is loaded and fewer than 10 failures have built up since
 * the last success, show or close. Closing an ad clears the state and loads the next one at once.
 * AdCallback and RewardCallBack forward events to the GarlaDexManager result handlers and to
 * analytics.
 */
using UnityEngine;
using GarlaDex;

namespace GarlaDex
{
    public abstract class MggAdInterface
    {
        public string TAG = "GARLADEX-Mini-AD:";

        /// <summary>
        /// Array references taken from MggControl in Init; later parsing gives MggControl new
        /// arrays, so these keep the ones present when Init ran.
        /// </summary>
        public string[] bannerAdvertId;

        public string[] intersAdvertId;

        public string[] incentiveVideoAdvertId;

        public string[] nativeBannerAdvertId;

        public string[] nativeIntersAdvertId;

        public string[] nativeBigPictureAdvertId;

        public string[] floatIconAdvertId;

        /// <summary>
        /// ID most recently passed to load.
        /// </summary>
        public string adid = "";

        /// <summary>
        /// Set by OnLoad and cleared by OnClose; while true, loadAD does nothing.
        /// </summary>
        private bool isload = false;

        private bool isShow = false;

        /// <summary>
        /// Advances on every loadAD call that passes its guard, so successive loads walk through
        /// the ID list.
        /// </summary>
        private int nextnum = 0;

        /// <summary>
        /// Failed loads since the last reset; at 10, loadAD stops until a successful OnLoad, OnShow
        /// or OnClose sets it back to 0.
        /// </summary>
        private int failnum = 0;

        /// <summary>
        /// One of the MggAdType constants, set by Init and used by OnClose to reload the same kind.
        /// </summary>
        public int adtype;

        /// <summary>
        /// Subclasses request the ad for the given ID here; isLoad turns true only when OnLoad is
        /// called with true.
        /// </summary>
        public abstract void load(string adid);

        /// <summary>
        /// The show overloads do nothing by default; MggControl uses the plain, message and
        /// position forms for different kinds.
        /// </summary>
        public virtual void show() { }

        public virtual void show(string msg) { }

        public virtual void show(float posx, float posy) { }

        public abstract void hide();

        public virtual void OnLoad(bool loads, string msg)
        {
            isload = loads;
            if (loads)
            {
                failnum = 0;
            }
            else
            {
                failnum++;
            }

        }

        /// <summary>
        /// Records the show state and resets the failure count whether the show succeeded or not.
        /// </summary>
        public virtual void OnShow(bool show, string msg)
        {
            isShow = show;
            failnum = 0;
        }

        /// <summary>
        /// After a close the ad is no longer loaded, so loadAD requests the next ID right away.
        /// </summary>
        public virtual void OnClose()
        {
            failnum = 0;
            isload = false;
            isShow = false;
            loadAD(adtype);
        }

        public virtual void OnClick() { }

        public virtual bool isLoad()
        {
            return isload;
        }

        /// <summary>
        /// Called from MggControl.Init once the IDs are parsed; loads immediately and also
        /// schedules loadAD through HttpRequest.setDelayTime with a 5 second delay and -1 as the
        /// second argument.
        /// </summary>
        public void Init(int type)
        {
            adtype = type;
            bannerAdvertId = MggControl.Instance.bannerAdvertId;
            intersAdvertId = MggControl.Instance.intersAdvertId;
            incentiveVideoAdvertId = MggControl.Instance.incentiveVideoAdvertId;
            nativeBannerAdvertId = MggControl.Instance.nativeBannerAdvertId;
            nativeIntersAdvertId = MggControl.Instance.nativeIntersAdvertId;
            nativeBigPictureAdvertId = MggControl.Instance.nativeBigPictureAdvertId;
            floatIconAdvertId = MggControl.Instance.floatIconAdvertId;
            this.loadAD(type);
            HttpRequest.Instance.setDelayTime(5, -1, delegate
            {
                loadAD(type);
            });
        }

        /// <summary>
        /// Picks an ID by nextnum modulo the list length, so 3 IDs give indices 0, 1, 2, 0 on
        /// successive calls; kinds with no case here load nothing but still advance nextnum.
        /// </summary>
        private void loadAD(int type)
        {
            if (!this.isload&&this.failnum<10)
            {
                switch (type)
                {
                    case MggAdType.Banner:
                        if (this.bannerAdvertId != null && this.bannerAdvertId.Length > 0)
                        {
                            this.adid = this.bannerAdvertId?[nextnum % this.bannerAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.Interst:
                        if (this.intersAdvertId != null && this.intersAdvertId.Length > 0)
                        {
                            this.adid = this.intersAdvertId?[nextnum % this.intersAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.Reward:
                        if (this.incentiveVideoAdvertId != null && this.incentiveVideoAdvertId.Length > 0)
                        {
                            this.adid = this.incentiveVideoAdvertId?[nextnum % this.incentiveVideoAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.HiddenVideo:
                        if (this.incentiveVideoAdvertId != null && this.incentiveVideoAdvertId.Length > 0)
                        {
                            // Offset by one so the hidden video starts on a different ID of the
                            // shared incentive list than the reward ad: with 3 IDs the reward ad
                            // tries 0, 1, 2 and the hidden video 1, 2, 0.
                            this.adid = this.incentiveVideoAdvertId?[(nextnum + 1) % this.incentiveVideoAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.NativeBig:
                        if (this.nativeBigPictureAdvertId != null && this.nativeBigPictureAdvertId.Length > 0)
                        {
                            this.adid = this.nativeBigPictureAdvertId?[nextnum % this.nativeBigPictureAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.FloatIcon:
                        if (this.floatIconAdvertId != null && this.floatIconAdvertId.Length > 0)
                        {
                            this.adid = this.floatIconAdvertId?[nextnum % this.floatIconAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.NativeBanner:
                        if (this.nativeBannerAdvertId != null && this.nativeBannerAdvertId.Length > 0)
                        {
                            this.adid = this.nativeBannerAdvertId?[nextnum % this.nativeBannerAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                    case MggAdType.NativeInterst:
                        if (this.nativeIntersAdvertId != null && this.nativeIntersAdvertId.Length > 0)
                        {
                            this.adid = this.nativeIntersAdvertId?[nextnum % this.nativeIntersAdvertId.Length];
                            this.load(this.adid);
                        }
                        break;
                }
                nextnum++;
            }
        }

        /// <summary>
        /// Wraps an ad event in AdParams, routes it by adType to the matching result handler, then
        /// sends it to analytics; adType values with no case here are only tracked.
        /// </summary>
        public void AdCallback(string id, int adStatus, int adType)
        {
            GarlaDex.AdParams adParams = new GarlaDex.AdParams();
            adParams.platform = "weixin";
            adParams.adCode = id;
            adParams.adSource = adType + "";
            adParams.adStatus = adStatus;
            adParams.adType = adType;
            adParams.error = "";
            switch (adType)
            {
                case AdParams.AD_TYPE_SPLASH:
                    GarlaDexManager._garlaDexInterface.OnSplashResult.Invoke(adParams);
                    break;
                case AdParams.AD_TYPE_BANNER:
                    // Banner closes reported here add to MggControl.bannerCloseNum, which
                    // showBnner and hideBnner compare against bannermaxCloseNum.
                    if (adStatus == AdParams.AD_CLOSE)
                    {
                        MggControl.Instance.bannerCloseNum += 1;
                    }
                    GarlaDexManager._garlaDexInterface.OnBannerResult.Invoke(adParams);
                    break;
                case AdParams.AD_TYPE_INTERSTITIAL:
                    GarlaDexManager._garlaDexInterface.OnIntersResult.Invoke(adParams);
                    break;
                case AdParams.AD_TYPE_VIDEO:
                    GarlaDexManager._garlaDexInterface.OnVideoResult.Invoke(adParams);
                    break;
                case AdParams.AD_TYPE_NATIVEBIG:
                    GarlaDexManager._garlaDexInterface.OnNativeResult.Invoke(adParams);
                    break;
                case AdParams.AD_TYPE_FLOAT_ICON:
                    GarlaDexManager._garlaDexInterface.OnFloatIconResult.Invoke(adParams);
                    break;
                case AdParams.AD_TYPE_NATIVE_LUCENCY:
                    GarlaDexManager._garlaDexInterface.OnNativeLucencyResult.Invoke(adParams);
                    break;
            }
            AnalyticsManager.Instance.TrackAdEvent(adParams);
        }

        /// <summary>
        /// Passes the reward code straight to the OnRewardVideo handler.
        /// </summary>
        public void RewardCallBack(string code)
        {
            GarlaDexManager._garlaDexInterface.OnRewardVideo.Invoke(code);
        }
    }

    /// <summary>
    /// Integer kind codes passed to MggAd and Init and matched in loadAD; they are separate from
    /// the AdParams type codes used in AdCallback.
    /// </summary>
    public class MggAdType{
        public const int Splash = 0;
        public const int Banner = 1;
        public const int Interst = 2;
        public const int Reward = 3;
        public const int HiddenVideo = 4;
        public const int NativeBig = 5;
        public const int FloatIcon = 6;
        public const int NativeLucency = 7;
        public const int NativeBanner = 8;
        public const int NativeInterst = 9;
        public const int NativeSplash = 10;
        public const int InterstVideo = 11;
    }
}
