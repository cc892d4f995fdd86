// Stand-in for Easy Mobile: src only imports the namespace (`using EasyMobile;`) and calls
// nothing in it, so the namespace holds just this internal marker.
namespace EasyMobile
{
    internal static class NamespaceMarker
    {
    }
}
