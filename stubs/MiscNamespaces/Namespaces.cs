// Stand-in for outside packages the game imports but does not call (Fenvovia popup template, FendaNix toolkit,
// AssetPackage): only their namespaces.
namespace Com.Fenvovia.Templates.Common.Popup
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace FendaNix.Toolkit
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace AssetPackage
{
    internal static class NamespacePlaceholder
    {
    }
}
