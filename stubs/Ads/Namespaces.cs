// Stand-in for Unity Ads and the game's ad wrapper network (Elvevan.HM2.Ads): only their namespaces, which the
// game imports and does not call.
namespace UnityEngine.Advertisements
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Elvevan.HM2.Ads
{
    internal static class NamespacePlaceholder
    {
    }
}
