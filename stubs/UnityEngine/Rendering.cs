// Stand-in for Unity's UnityEngine.Rendering namespace: the game names it in a using only (MoneyShopManager).
namespace UnityEngine.Rendering
{
    internal static class NamespaceHolder { }
}
