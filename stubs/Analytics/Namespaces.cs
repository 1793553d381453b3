// Stand-in for GameAnalytics (GA) and the game's analytics wrapper (Elvevan.HM2.Analytics): only their
// namespaces, which the game imports and does not call.
namespace GA
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Elvevan.HM2.Analytics
{
    internal static class NamespacePlaceholder
    {
    }
}
