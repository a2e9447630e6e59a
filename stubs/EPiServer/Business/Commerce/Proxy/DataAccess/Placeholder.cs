// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Proxy.DataAccess): imported by the store without using a type from it.
namespace EPiServer.Business.Commerce.Proxy.DataAccess
{
    internal static class NamespacePlaceholder
    {
    }
}
