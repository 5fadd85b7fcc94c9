// Stand-in for the 4399 AdUnion ad SDK's Unity plugin (namespace AdUnion: AdUnionContext, AdUnionBanner and its
// listener, AdUnionRewardVideo): not 4399's code, a plain stand-in written from AdvertisingManager's calls.
// No ad is ever served unless a test's own call sets one (StandIn.HostAds): a banner loads with "no fill", and a
// rewarded video reports "no fill" through the game's handlers. The plugin the game was built with reports the
// rewarded video to the game's AdvertisingManager (its onRewardVided* handlers); the stand-in sends those
// messages to the active AdvertisingManager, as UnitySendMessage would, on the next frame. The SDK's Java class
// (com.mob4399.adunion.AdUnionSDK) answers isValidPositionID: the game registers no position ids with the SDK
// (they live in the publisher's backend config), so any non-empty id is valid.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace AdUnion
{
    /// <summary>The Android context the ads are shown in (the game only holds a field of it).</summary>
    public class AdUnionContext
    {
    }

    /// <summary>The banner's view state: loaded by loadBanner, shown while visible.</summary>
    public class AdUnionBannerListener
    {
        internal bool loaded, visible;
        internal string error;
        internal readonly string posId;
        internal AdUnionBannerListener(string posId) { this.posId = posId; }

        public void setViewVisable(bool visible)
        {
            this.visible = visible;
            HostAds.Events.Add("banner " + posId + (visible ? " visible" : " hidden") + (loaded ? "" : " (not loaded)"));
        }
    }

    public class AdUnionBanner
    {
        readonly string posId;
        public AdUnionBannerListener listener;

        public AdUnionBanner(string posId)
        {
            this.posId = posId;
            listener = new AdUnionBannerListener(posId);
            HostAds.banners.Add(this);
        }

        public void loadBanner()
        {
            HostAds.Events.Add("banner " + posId + " load");
            var l = listener;
            PlatformLoop.NextFrame(() =>
            {
                l.loaded = HostAds.BannerFill;
                l.error = l.loaded ? null : HostAds.NoFill;
                HostAds.Events.Add("banner " + posId + (l.loaded ? " loaded" : " failed: " + HostAds.NoFill));
            });
        }
    }

    public class AdUnionRewardVideo
    {
        readonly string posId;
        bool loading, loaded, playing;

        // The video starts loading when it is created.
        public AdUnionRewardVideo(string posId)
        {
            this.posId = posId;
            Load();
        }

        void Load()
        {
            if (loading) return;
            loading = true;
            HostAds.Events.Add("reward " + posId + " load");
            PlatformLoop.NextFrame(() =>
            {
                loading = false;
                loaded = HostAds.NextRewardResult.HasValue;
                HostAds.Events.Add("reward " + posId + (loaded ? " loaded" : " failed: " + HostAds.NoFill));
                if (loaded) HostAds.Report("onRewardVidedLoaded", null);
                else HostAds.Report("onRewardVidedFailed", HostAds.NoFill);
            });
        }

        // Plays a loaded video (shown, then completed and closed with the reward, or closed early without it,
        // as HostAds.NextRewardResult says); a video not loaded reports "no fill" and loads again.
        public void show()
        {
            if (playing) return;
            if (!loaded)
            {
                HostAds.Events.Add("reward " + posId + " show: not loaded");
                PlatformLoop.NextFrame(() => HostAds.Report("onRewardVidedFailed", HostAds.NoFill));
                Load();
                return;
            }
            loaded = false;
            playing = true;
            bool complete = HostAds.NextRewardResult ?? false;
            HostAds.NextRewardResult = null;
            HostAds.Events.Add("reward " + posId + " show");
            PlatformLoop.NextFrame(() =>
            {
                HostAds.Report("onRewardVidedShow", null);
                PlatformLoop.NextFrame(() =>
                {
                    playing = false;
                    HostAds.Events.Add("reward " + posId + (complete ? " completed" : " closed early"));
                    if (complete) HostAds.Report("onRewardVideoAdComplete", null);
                    HostAds.Report("onRewardVidedClosed", complete);
                });
            });
        }
    }
}

namespace StandIn
{
    /// <summary>Host side of the ad stand-ins (not SDK API): whether an ad is served, and what happened.</summary>
    public static class HostAds
    {
        public const string NoFill = "no fill";
        /// <summary>The next rewarded video: null (default) = no fill; true = served and watched to the end
        /// (rewarded); false = served and closed early. Read when a video loads, used up when one is shown.</summary>
        public static bool? NextRewardResult;
        /// <summary>Whether a banner loads (default false: "no fill").</summary>
        public static bool BannerFill;
        /// <summary>What the ad SDK did, in order ("reward 27200 load", "banner 27201 failed: no fill" ...).</summary>
        public static readonly List<string> Events = new List<string>();
        /// <summary>The class the plugin reports rewarded-video results to.</summary>
        internal const string Receiver = "AdvertisingManager";
        internal static readonly List<AdUnion.AdUnionBanner> banners = new List<AdUnion.AdUnionBanner>();

        internal static void Report(string handler, object arg)
        {
            foreach (var o in Engine.Find(typeof(MonoBehaviour), false).ToList())
                if (o is MonoBehaviour mb && mb.GetType().Name == Receiver) Engine.Send(mb, handler, arg);
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            HostAndroid.Classes["com.mob4399.adunion.AdUnionSDK"] = c => c.Member == "isValidPositionID" ? !string.IsNullOrEmpty(c.Args.FirstOrDefault() as string) : null;
            Engine.ResetHooks += () => { NextRewardResult = null; BannerFill = false; Events.Clear(); banners.Clear(); };
        }
    }
}
