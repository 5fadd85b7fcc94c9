// Stand-in for Steamworks.NET (Steamworks.SteamFriends) and its SteamManager script: not Valve's or
// Steamworks.NET's code, a plain stand-in written from the game's calls. Steam is not running unless the host
// says so (StandIn.HostSteam.Initialized, default false); like the real API, a Steam call made while Steam is
// not initialized throws.
using System;
using StandIn;

/// <summary>
/// Only the host flag sets this; the real script's Awake initializes Steam.
/// </summary>
public class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized => HostSteam.Initialized;
}

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            if (!HostSteam.Initialized) throw new InvalidOperationException("Steamworks is not initialized.");
            return HostSteam.PersonaName ?? "";
        }
    }
}

namespace StandIn
{
    /// <summary>Host side of the Steam stand-in (not Steamworks API): whether Steam runs, and the signed-in name.</summary>
    public static class HostSteam
    {
        /// <summary>Whether the Steam client is running and SteamAPI initialised (default false).</summary>
        public static bool Initialized;
        /// <summary>The signed-in Steam user's persona name.</summary>
        public static string PersonaName;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () => { Initialized = false; PersonaName = null; };
    }
}
