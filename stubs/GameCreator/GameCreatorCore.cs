// Stand-in for Game Creator (GameCreator.Core): src only imports the namespace (`using GameCreator.Core;`)
// and calls nothing in it, so the namespace holds just this internal marker.
namespace GameCreator.Core
{
    internal static class NamespaceMarker
    {
    }
}
