// Stand-in for TextMesh Pro (TMPro): src only imports the namespace (`using TMPro;`) and calls
// nothing in it, so the namespace holds just this internal marker.
namespace TMPro
{
    internal static class NamespaceMarker
    {
    }
}
