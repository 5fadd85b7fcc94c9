// Stand-in for LeanCloud's bundled Json.NET (namespace LC.Newtonsoft.Json, shipped with the TapTap SDK): not
// LeanCloud's or Newtonsoft's code. The game names the namespace in a using only and calls nothing in it, so
// the stand-in is only a holder that makes the namespace exist.
namespace LC.Newtonsoft.Json
{
    internal static class NamespaceHolder
    {
    }
}
