// Stand-in for the commerce vendor library (EPiServer.Business.Commerce): base class of the store's template pages.
namespace EPiServer.Business.Commerce
{
    public class PageBase : global::EPiServer.PageBase
    {
    }
}
