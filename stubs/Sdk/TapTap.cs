// Stand-in for the TapTap SDK (TapTap.Common, TapTap.AntiAddiction.AntiAddictionUIKit): not TapTap's code, a
// plain stand-in written from the game's calls. The game calls LeaveGame only to exit (SDKManager.exitGame): the
// player leaves the game, which quits through Application.Quit. No anti-addiction check is called by the game,
// so there is nothing for the stand-in to refuse.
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
            UnityEngine.Application.Quit();
        }
    }
}
