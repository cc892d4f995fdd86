// Stand-in for Vectrosity: src only imports the namespace (`using Vectrosity;`) and calls
// nothing in it, so the namespace holds just this internal marker.
namespace Vectrosity
{
    internal static class NamespaceMarker
    {
    }
}
