// Stand-in for the CMS host library (EPiServer.Web): a site map provider over the page tree (for asp:SiteMapDataSource).
using System;
using System.Linq;
using System.Web;
using EPiServer.Core;

namespace EPiServer.Web
{
    /// <summary>
    /// Site map of the local pages below the start page (the root node): node key = page id, title = page name,
    /// URL = the page's link, in the request's content language. The current node is the requested page ("id").
    /// Register in web.config: &lt;siteMap defaultProvider="Pages"&gt;&lt;providers&gt;&lt;add name="Pages"
    /// type="EPiServer.Web.PageSiteMapProvider, EPiServer" /&gt;.
    /// </summary>
    public class PageSiteMapProvider : SiteMapProvider
    {
        public override SiteMapNode FindSiteMapNode(HttpContext context)
        {
            return NodeOf(DataFactory.Instance.GetPage(PageBase.RequestedPageLink(context)));
        }

        public override SiteMapNode FindSiteMapNode(string rawUrl)
        {
            if (string.IsNullOrEmpty(rawUrl))
            {
                return null;
            }
            var query = rawUrl.IndexOf('?');
            var id = query < 0 ? null : HttpUtility.ParseQueryString(rawUrl.Substring(query + 1))["id"];
            PageReference pageLink;
            return id != null && PageReference.TryParse(id, out pageLink) ? NodeOf(DataFactory.Instance.GetPage(pageLink)) : null;
        }

        public override SiteMapNodeCollection GetChildNodes(SiteMapNode node)
        {
            var nodes = new SiteMapNodeCollection();
            foreach (var child in DataFactory.Instance.GetChildren(LinkOf(node)))
            {
                nodes.Add(NewNode(child));
            }
            return nodes;
        }

        public override SiteMapNode GetParentNode(SiteMapNode node)
        {
            var pageLink = LinkOf(node);
            if (pageLink == PageReference.StartPage)
            {
                return null;
            }
            var page = DataFactory.Instance.GetPage(pageLink);
            return page == null ? null : NodeOf(DataFactory.Instance.GetPage(page.ParentLink));
        }

        protected override SiteMapNode GetRootNodeCore()
        {
            return NewNode(DataFactory.Instance.GetPage(PageReference.StartPage));
        }

        /// <summary>The node of a local page at or below the start page, else null.</summary>
        private SiteMapNode NodeOf(PageData page)
        {
            if (page == null || page.PageLink.IsRemote())
            {
                return null;
            }
            var below = page.PageLink == PageReference.StartPage || DataFactory.Instance.GetParents(page.PageLink).Contains(PageReference.StartPage);
            return below ? NewNode(page) : null;
        }

        private SiteMapNode NewNode(PageData page)
        {
            return new SiteMapNode(this, page.PageLink.ToString(), page.LinkURL, page.PageName);
        }

        private static PageReference LinkOf(SiteMapNode node)
        {
            PageReference pageLink;
            if (node == null || !PageReference.TryParse(node.Key, out pageLink))
            {
                throw new ArgumentException("The node is not a page of this site map.", "node");
            }
            return pageLink;
        }
    }
}
