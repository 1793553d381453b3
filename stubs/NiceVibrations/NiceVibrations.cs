// Stand-in for Nice Vibrations (More Mountains): only the namespace, which the game imports and does not call.
namespace MoreMountains.NiceVibrations
{
    internal static class NamespacePlaceholder
    {
    }
}
