// Stand-in for Stan's Assets and Google Play Games namespaces that the game imports without calling into them.
namespace SA.Android.App
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SA.Android.GMS.Common
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SA.Common.Pattern.Examples
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace SA.Common.Models
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    internal static class NamespacePlaceholder
    {
    }
}
