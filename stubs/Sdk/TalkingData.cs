// Stand-in for the TalkingData analytics SDK's Unity class TalkingDataSDK: not TalkingData's code, a plain
// stand-in written from the game's calls. Nothing is sent anywhere: the session settings and every event are
// recorded in StandIn.HostTalkingData for the host to read.
using System.Collections.Generic;
using StandIn;

public static class TalkingDataSDK
{
    public static void BackgroundSessionEnabled() => HostTalkingData.BackgroundSession = true;

    public static void Init(string appId, string channelId, string custom)
    {
        HostTalkingData.AppId = appId;
        HostTalkingData.ChannelId = channelId;
        HostTalkingData.Custom = custom;
        HostTalkingData.Initialized = true;
    }

    public static void OnEvent(string eventId, Dictionary<string, object> parameters) =>
        HostTalkingData.Events.Add(new HostTalkingData.Event(eventId,
            parameters == null ? new Dictionary<string, object>() : new Dictionary<string, object>(parameters)));
}

namespace StandIn
{
    /// <summary>Host side of the TalkingData stand-in (not SDK API): what the game reported.</summary>
    public static class HostTalkingData
    {
        public sealed class Event
        {
            public readonly string Id;
            public readonly IReadOnlyDictionary<string, object> Parameters;
            public Event(string id, IReadOnlyDictionary<string, object> parameters) { Id = id; Parameters = parameters; }
            public override string ToString() => Id + " {" + string.Join(", ", System.Linq.Enumerable.Select(Parameters, p => p.Key + "=" + p.Value)) + "}";
        }

        public static bool Initialized, BackgroundSession;
        public static string AppId, ChannelId, Custom;
        /// <summary>Every OnEvent call, in order (parameters copied at the call).</summary>
        public static readonly List<Event> Events = new List<Event>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () =>
        {
            Initialized = BackgroundSession = false;
            AppId = ChannelId = Custom = null;
            Events.Clear();
        };
    }
}
