// Stand-in for the Unity engine's networking and purchasing namespaces (Unity cannot be had here):
// the game only names them in `using`s. A namespace with no type in it is not written into the
// assembly, hence one empty marker class each.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Purchasing
{
    internal static class NamespaceMarker
    {
    }
}
