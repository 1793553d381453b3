// Stand-in for UIEffects (Coffee): only the namespace, which the game imports and does not call.
namespace Coffee.UIEffects
{
    internal static class NamespacePlaceholder
    {
    }
}
