// Stand-in for the CMS host library (EPiServer.Web.WebControls): the page list control and the CMS search data source.
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Core;

namespace EPiServer.Web.WebControls
{
    /// <summary>Lists pages: the children of PageLink, or the pages in DataSource.</summary>
    public class PageList : WebControl
    {
        public PageReference PageLink { get; set; }

        public object DataSource { get; set; }
    }

    /// <summary>Full-text search over CMS pages below PageLink.</summary>
    public class SearchDataSource : DataSourceControl
    {
        public string SearchQuery { get; set; }

        public PageReference PageLink { get; set; }

        /// <summary>Comma-separated language branch codes.</summary>
        public string LanguageBranches { get; set; }

        /// <summary>Comma-separated names of virtual path providers to search as well.</summary>
        public string SearchLocations { get; set; }

        /// <summary>Runs the search; the result is a PageDataCollection.</summary>
        public IEnumerable Select(DataSourceSelectArguments arguments)
        {
            throw new NotImplementedException();
        }

        protected override DataSourceView GetView(string viewName)
        {
            throw new NotImplementedException();
        }
    }
}
