// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Marketing.Services): imported by the store without using a type from it.
namespace EPiServer.Business.Commerce.Marketing.Services
{
    internal static class NamespacePlaceholder
    {
    }
}
