// Stand-in for the namespace of Unity's "SocketIO" asset: Results.cs has `using SocketIO;` but
// uses nothing from it. A namespace with no types is not visible from another assembly, so it
// holds one internal, empty marker type; the game cannot see or use it.
namespace SocketIO
{
    internal static class NamespaceMarker
    {
    }
}
