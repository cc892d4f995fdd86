// Stand-in for More Effective Coroutines (MovementEffects): src only imports the namespace
// (`using MovementEffects;`) and calls nothing in it, so the namespace holds just this internal marker.
namespace MovementEffects
{
    internal static class NamespaceMarker
    {
    }
}
