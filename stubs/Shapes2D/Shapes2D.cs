// Stand-in for Shapes2D: src only imports the namespace (`using Shapes2D;`) and calls
// nothing in it, so the namespace holds just this internal marker.
namespace Shapes2D
{
    internal static class NamespaceMarker
    {
    }
}
