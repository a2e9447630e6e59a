// Stand-in for the community host library (EPiServer.Common.Content): imported by the store without using a type from it.
namespace EPiServer.Common.Content
{
    internal static class NamespacePlaceholder
    {
    }
}
