// Stand-in for the CMS host library (EPiServer): base classes of template pages and user controls.
using System;
using System.Web;
using EPiServer.Core;

namespace EPiServer
{
    public class PageBase : System.Web.UI.Page
    {
        private PageData _currentPage;

        /// <summary>
        /// The page being rendered: the one whose id is in the request query ("id"), else the start page, in the
        /// language of the query value "epslanguage" when the page has it. A missing page ends the request with 404.
        /// </summary>
        public PageData CurrentPage
        {
            get
            {
                if (_currentPage == null)
                {
                    _currentPage = LoadRequestedPage(Context);
                }
                return _currentPage;
            }
        }

        public string Translate(string key)
        {
            return LanguageManager.Instance.Translate(key);
        }

        /// <summary>Texts of the request come in its content language (see ContentLanguage).</summary>
        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            System.Threading.Thread.CurrentThread.CurrentUICulture = EPiServer.Globalization.ContentLanguage.PreferredCulture;
        }

        internal static PageData LoadRequestedPage(HttpContext context)
        {
            var pageLink = RequestedPageLink(context);
            var page = DataFactory.Instance.GetPage(pageLink);
            if (page == null)
            {
                throw new HttpException(404, "The page " + pageLink + " was not found.");
            }
            return page;
        }

        internal static PageReference RequestedPageLink(HttpContext context)
        {
            PageReference pageLink;
            var id = context == null ? null : context.Request.QueryString["id"];
            if (!string.IsNullOrEmpty(id) && PageReference.TryParse(id, out pageLink))
            {
                return pageLink;
            }
            return PageReference.StartPage;
        }
    }

    public class UserControlBase : System.Web.UI.UserControl
    {
        /// <summary>The page rendered by the hosting PageBase (or the one requested, if the control sits on another page).</summary>
        public PageData CurrentPage
        {
            get
            {
                var page = Page as PageBase;
                if (page != null)
                {
                    return page.CurrentPage;
                }
                return PageBase.LoadRequestedPage(Context);
            }
        }

        public string Translate(string key)
        {
            return LanguageManager.Instance.Translate(key);
        }

        public PageData GetPage(PageReference pageLink)
        {
            return DataFactory.Instance.GetPage(pageLink);
        }

        public PageDataCollection GetChildren(PageReference pageLink)
        {
            return DataFactory.Instance.GetChildren(pageLink);
        }
    }
}
