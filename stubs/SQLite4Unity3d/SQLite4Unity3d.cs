// Stand-in for SQLite4Unity3d, the Unity port of sqlite-net. The real sqlite-net (NuGet package
// sqlite-net-pcl) serves its types: Game.csproj imports the namespace SQLite globally, so this
// namespace only lets the files' `using SQLite4Unity3d;` compile. A namespace with no type in it
// is not written into the assembly, hence the one empty marker class.
namespace SQLite4Unity3d
{
    internal static class NamespaceMarker
    {
    }
}
