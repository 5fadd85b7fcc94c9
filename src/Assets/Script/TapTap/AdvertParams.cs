/*
 * Plain data holder for the ad configuration. LitJson fills the public fields by matching their
 * names to JSON keys, so renaming a field or a nested member stops it from being filled. Each
 * nested class mirrors one nested JSON object stored in the matching field. Keys absent from the
 * JSON leave a field at its C# default, so a missing object leaves its reference null and callers
 * must check it before reading the values inside.
 */
namespace GarlaDex
{
    /// <summary>
    /// 小游戏SDK后台下发的广告配置(getAdConfigToApp 返回的 data)，由 MggControl.analysisMggControlData 用 LitJson 解析
    /// </summary>
    public class AdvertParams
    {
        public bool advertSwitch;                                   //广告总开关
        public AdSwitch adSwitch;                                   //各类广告开关
        public AdBannerControl adBannerControl;                     //横幅控制
        public AdIntersControl adIntersControl;                     //插屏控制
        public AdCombineControl adCombineControl;                   //插屏组合比例
        public AdCombineDelayed adCombineDelayed;                   //插屏延迟弹出
        public AdIncentiveVideoControl adIncentiveVideoControl;     //激励视频控制
        public AdvertIdMini advertIdMini;                           //广告位id，多个用;分隔

        /// <summary>
        /// Per-format on/off flags. advertSwitch above is a separate master flag, and nothing in
        /// this class combines the two.
        /// </summary>
        public class AdSwitch
        {
            public bool customSwitch;
            public bool splashSwitch;
            public bool nativeSplashSwitch;
            public bool bannerSwitch;
            public bool nativeBannerSwitch;
            public bool intersSwitch;
            public bool intersVideoSwitch;
            public bool nativeIntersSwitch;
            public bool nativeBigSwitch;
            public bool videoSwitch;
            public bool floatSwitch;
            public bool nativeLucencyAdvertSwitch;
        }

        public class AdBannerControl
        {
            public int refreshRate;
            public int loadIntervalTime;
            public string priority;
            public int maxCloseNum;
        }

        public class AdIntersControl
        {
            public int startNum;
            public int intervalNum;
            public int intervalTime;
        }

        /// <summary>
        /// The ratios are plain integers, and this class does not normalise them or check that they
        /// add up to anything.
        /// </summary>
        public class AdCombineControl
        {
            public bool enableSwitch;
            public int intersRatio;
            public int nativeIntersRatio;
            public int intersVideoRatio;
            public int incentiveVideoRatio;
            public int splashAdvertRatio;
        }

        public class AdCombineDelayed
        {
            public bool delayedSwitch;
            public int ejectionTime;
            public int ejectionEndTime;
            public int ejectionInterval;
        }

        public class AdIncentiveVideoControl
        {
            public bool enableSwitch;
            public int startNum;
            public int limitNum;
            public int intervalTime;
        }

        /// <summary>
        /// Each id field may hold several ids separated by ';', so split it before use. A key
        /// missing from the JSON leaves the field null.
        /// </summary>
        public class AdvertIdMini
        {
            public string bannerAdvertId;
            public string intersAdvertId;
            public string incentiveVideoAdvertId;
            public string nativeBannerAdvertId;
            public string nativeIntersAdvertId;
            public string nativeBigPictureAdvertId;
            public string floatIconAdvertId;
        }
    }
}
