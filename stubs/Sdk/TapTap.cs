// Stand-in for the TapTap SDK (TapTap.Common, TapTap.AntiAddiction.AntiAddictionUIKit): not TapTap's code, a
// plain stand-in written from the game's calls. The game only calls LeaveGame, which in the TapTap SDK tells the
// anti-addiction service that the player has left the game (its play-time count stops); it does not close the
// app. The stand-in records it in StandIn.HostTapTap. No anti-addiction check is called by the game, so there is
// nothing for the stand-in to refuse.
using StandIn;

namespace TapTap.Common
{
    // The game names this namespace in a using only; the holder makes the namespace exist.
    internal static class NamespaceHolder
    {
    }
}

namespace TapTap.AntiAddiction
{
    public static class AntiAddictionUIKit
    {
        public static void LeaveGame()
        {
            HostTapTap.InGame = false;
            HostTapTap.LeaveGameCalls++;
        }
    }
}

namespace StandIn
{
    /// <summary>Host side of the TapTap stand-in (not SDK API).</summary>
    public static class HostTapTap
    {
        /// <summary>Whether the anti-addiction service counts play time (false once LeaveGame is called).</summary>
        public static bool InGame = true;
        public static int LeaveGameCalls;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () => { InGame = true; LeaveGameCalls = 0; };
    }
}
