// Stand-in for the CMS host library (EPiServer.Web.WebControls): the page list control and the CMS search data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Core.Html;
using EPiServer.Globalization;

namespace EPiServer.Web.WebControls
{
    /// <summary>
    /// Lists pages: the pages in DataSource, else the children of PageLink that are visible in menus. DataBind
    /// instantiates HeaderTemplate, then ItemTemplate per page (SeparatorTemplate between), then FooterTemplate;
    /// templates bind against a PageTemplateContainer (Container.CurrentPage). Renders only its items. Keeps PageLink
    /// in view state and binds itself before it renders when nothing bound it.
    /// </summary>
    public class PageList : WebControl, INamingContainer
    {
        private bool _bound;

        public PageReference PageLink
        {
            get { return (PageReference)ViewState["PageLink"]; }
            set { ViewState["PageLink"] = value; }
        }

        public object DataSource { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(PageTemplateContainer))]
        public ITemplate HeaderTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(PageTemplateContainer))]
        public ITemplate ItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(PageTemplateContainer))]
        public ITemplate SeparatorTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(PageTemplateContainer))]
        public ITemplate FooterTemplate { get; set; }

        public override void DataBind()
        {
            _bound = true;
            OnDataBinding(EventArgs.Empty);
            Controls.Clear();
            var pages = DataSource != null
                ? ((IEnumerable)DataSource).OfType<PageData>().ToList()
                : DataFactory.Instance.GetChildren(PageLink).Where(p => p.VisibleInMenu).ToList();
            AddContainer(HeaderTemplate, null);
            for (var index = 0; index < pages.Count; index++)
            {
                if (index > 0)
                {
                    AddContainer(SeparatorTemplate, null);
                }
                AddContainer(ItemTemplate, pages[index]);
            }
            AddContainer(FooterTemplate, null);
            ChildControlsCreated = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!_bound)
            {
                DataBind();
            }
        }

        private void AddContainer(ITemplate template, PageData page)
        {
            if (template == null)
            {
                return;
            }
            var container = new PageTemplateContainer(page);
            template.InstantiateIn(container);
            Controls.Add(container);
            container.DataBind();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            RenderChildren(writer);
        }
    }

    /// <summary>Binding container of a PageList template: the page of the item (null in header, separator and footer).</summary>
    public class PageTemplateContainer : Control, INamingContainer
    {
        public PageTemplateContainer(PageData page)
        {
            CurrentPage = page;
        }

        public PageData CurrentPage { get; private set; }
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

        /// <summary>
        /// Runs the search; the result is a PageDataCollection of the pages below PageLink (in tree order, for each
        /// language branch asked for, default the content language) that are visible on the site and whose name
        /// and text properties (markup removed) hold every word of SearchQuery, ignoring case. Files of the
        /// SearchLocations are not searched: the stand-in has no virtual path providers.
        /// </summary>
        public IEnumerable Select(DataSourceSelectArguments arguments)
        {
            var words = Regex.Split(SearchQuery ?? string.Empty, @"\s+").Where(w => w.Length > 0).ToArray();
            var languages = (LanguageBranches ?? string.Empty).Split(',').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            if (languages.Count == 0)
            {
                languages.Add(ContentLanguage.PreferredCulture.Name);
            }
            var store = PageStore.Current;
            var hits = new List<PageData>();
            if (words.Length > 0)
            {
                foreach (var language in languages.Select(store.ResolveLanguage).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    hits.AddRange(store.GetDescendantsInLanguage(PageLink ?? PageReference.StartPage, language)
                        .Where(page => page.IsVisibleOnSite && words.All(word => TextOf(page).IndexOf(word, StringComparison.CurrentCultureIgnoreCase) >= 0)));
                }
            }
            return new PageDataCollection(hits);
        }

        private static string TextOf(PageData page)
        {
            return string.Join(" ", page.Property
                .Where(p => p.Value is string && !p.Name.Equals("PageLinkURL", StringComparison.OrdinalIgnoreCase) && !p.Name.StartsWith("PageLanguage", StringComparison.OrdinalIgnoreCase) && !p.Name.Equals("PageChangedBy", StringComparison.OrdinalIgnoreCase))
                .Select(p => TextIndexer.StripHtml((string)p.Value, 0)));
        }

        protected override DataSourceView GetView(string viewName)
        {
            return new SearchView(this, viewName);
        }

        private sealed class SearchView : DataSourceView
        {
            private readonly SearchDataSource _owner;

            public SearchView(SearchDataSource owner, string viewName)
                : base(owner, viewName)
            {
                _owner = owner;
            }

            protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
            {
                return _owner.Select(arguments);
            }
        }
    }
}
