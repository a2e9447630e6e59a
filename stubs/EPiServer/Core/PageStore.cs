// Stand-in for the CMS host library (EPiServer.Core): the page store behind DataFactory, read once per process from App_Data/Pages.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Linq;
using EPiServer.Business.Commerce.Providers;

namespace EPiServer.Core
{
    internal sealed class PageTypeRecord
    {
        public int Id;
        public string Name;

        /// <summary>Application-relative path ("~/...") of the template, or null for container pages.</summary>
        public string Template;
    }

    internal sealed class PropertyRecord
    {
        public string Name;
        public string Type;
        public object Value;
    }

    /// <summary>A language version of a page other than the master language: its name and overriding properties.</summary>
    internal sealed class BranchRecord
    {
        public string Language;
        public string Name;
        public DateTime Changed;
        public string ChangedBy;
        public readonly List<PropertyRecord> Properties = new List<PropertyRecord>();
    }

    internal sealed class PageRecord
    {
        public int Id;
        public PageRecord Parent;
        public PageTypeRecord Type;
        public string Name;
        public bool VisibleInMenu;
        public DateTime Changed;
        public string ChangedBy;
        public Guid Guid;
        public readonly List<PropertyRecord> Properties = new List<PropertyRecord>();
        public readonly List<BranchRecord> Branches = new List<BranchRecord>();
        public readonly List<PageRecord> Children = new List<PageRecord>();
    }

    internal sealed class PageStore
    {
        private const string LanguageQueryKey = "epslanguage";

        private static readonly Lazy<PageStore> _current = new Lazy<PageStore>(() => Load(DataFile));

        private readonly Dictionary<int, PageRecord> _pages = new Dictionary<int, PageRecord>();
        private readonly Dictionary<int, PageTypeRecord> _types = new Dictionary<int, PageTypeRecord>();
        private readonly List<PageRecord> _treeOrder = new List<PageRecord>();

        public static PageStore Current
        {
            get { return _current.Value; }
        }

        public static string DataFile
        {
            get { return Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Pages.xml"); }
        }

        public PageReference StartPage { get; private set; }
        public PageReference RootPage { get; private set; }
        public PageReference WasteBasket { get; private set; }
        public string MasterLanguage { get; private set; }

        /// <summary>The enabled content languages, master language first.</summary>
        public IList<string> Languages { get; private set; }

        public string SiteDisplayName { get; private set; }

        /// <summary>The catalog page provider, or null when the data defines none.</summary>
        public CatalogPageProvider CatalogProvider { get; private set; }

        public DateTime DefaultChanged { get; private set; }
        public string DefaultChangedBy { get; private set; }

        #region Loading

        private static PageStore Load(string file)
        {
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("The page data file of the site is missing.", file);
            }
            var document = XDocument.Load(file);
            var root = document.Root;
            var store = new PageStore();
            store.MasterLanguage = (string)root.Attribute("masterLanguage");
            store.Languages = ((string)root.Attribute("languages") ?? store.MasterLanguage)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim())
                .OrderBy(l => string.Equals(l, store.MasterLanguage, StringComparison.OrdinalIgnoreCase) ? 0 : 1).ToList();
            store.SiteDisplayName = (string)root.Attribute("siteDisplayName");
            store.DefaultChanged = ParseDate((string)root.Attribute("changed")) ?? DateTime.MinValue;
            store.DefaultChangedBy = (string)root.Attribute("changedBy");

            foreach (var element in root.Elements("pageType"))
            {
                var type = new PageTypeRecord
                {
                    Id = (int)element.Attribute("id"),
                    Name = (string)element.Attribute("name"),
                    Template = (string)element.Attribute("template")
                };
                store._types.Add(type.Id, type);
            }
            foreach (var element in root.Elements("page"))
            {
                store.LoadPage(element, null);
            }

            store.StartPage = store.ExistingPage((string)root.Attribute("startPage"));
            store.RootPage = store.ExistingPage((string)root.Attribute("rootPage"));
            store.WasteBasket = store.ExistingPage((string)root.Attribute("wasteBasket"));

            var provider = root.Element("pageProvider");
            if (provider != null)
            {
                store.CatalogProvider = new CatalogPageProvider(
                    (string)provider.Attribute("name"),
                    store.ExistingPage((string)provider.Attribute("entryPoint")),
                    store.PageTypeById((int)provider.Attribute("entryPageType")),
                    store.PageTypeById((int)provider.Attribute("nodePageType")));
            }
            return store;
        }

        private void LoadPage(XElement element, PageRecord parent)
        {
            var page = new PageRecord
            {
                Id = (int)element.Attribute("id"),
                Parent = parent,
                Type = PageTypeById((int)element.Attribute("type")),
                Name = (string)element.Attribute("name"),
                VisibleInMenu = (bool?)element.Attribute("visibleInMenu") ?? true,
                Changed = ParseDate((string)element.Attribute("changed")) ?? DefaultChanged,
                ChangedBy = (string)element.Attribute("changedBy") ?? DefaultChangedBy
            };
            page.Guid = element.Attribute("guid") != null ? new Guid((string)element.Attribute("guid")) : GuidOf("page:" + page.Id.ToString(CultureInfo.InvariantCulture));
            if (_pages.ContainsKey(page.Id))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Page id {0} is used twice in the page data.", page.Id));
            }
            _pages.Add(page.Id, page);
            _treeOrder.Add(page);
            if (parent != null)
            {
                parent.Children.Add(page);
            }

            page.Properties.AddRange(element.Elements("property").Select(ParseProperty));
            foreach (var language in element.Elements("language"))
            {
                var branch = new BranchRecord
                {
                    Language = (string)language.Attribute("id"),
                    Name = (string)language.Attribute("name") ?? page.Name,
                    Changed = ParseDate((string)language.Attribute("changed")) ?? page.Changed,
                    ChangedBy = (string)language.Attribute("changedBy") ?? page.ChangedBy
                };
                branch.Properties.AddRange(language.Elements("property").Select(ParseProperty));
                page.Branches.Add(branch);
            }
            foreach (var child in element.Elements("page"))
            {
                LoadPage(child, page);
            }
        }

        private static PropertyRecord ParseProperty(XElement element)
        {
            var name = (string)element.Attribute("name");
            var type = (string)element.Attribute("type") ?? "String";
            var text = element.Value;
            object value;
            switch (type)
            {
                case "String":
                case "LongString":
                    value = text;
                    break;
                case "Number":
                    value = int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                case "Boolean":
                    value = bool.Parse(text.Trim());
                    break;
                case "Date":
                    value = ParseDate(text).Value;
                    break;
                case "PageReference":
                    PageReference pageLink;
                    if (!PageReference.TryParse(text.Trim(), out pageLink))
                    {
                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Property {0}: '{1}' is not a page reference.", name, text));
                    }
                    value = pageLink;
                    break;
                default:
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Property {0} has the unknown type {1}.", name, type));
            }
            return new PropertyRecord { Name = name, Type = type, Value = value };
        }

        private static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private PageTypeRecord PageTypeById(int id)
        {
            PageTypeRecord type;
            if (!_types.TryGetValue(id, out type))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Page type {0} is not defined in the page data.", id));
            }
            return type;
        }

        private PageReference ExistingPage(string id)
        {
            PageReference pageLink;
            if (!PageReference.TryParse(id, out pageLink) || !_pages.ContainsKey(pageLink.ID))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The page data names page '{0}', which it does not hold.", id));
            }
            return pageLink;
        }

        #endregion

        #region Languages

        /// <summary>The language asked for in the current request (query "epslanguage"), or null.</summary>
        public static string RequestLanguage()
        {
            var context = HttpContext.Current;
            if (context == null)
            {
                return null;
            }
            try
            {
                // Only the query value is read here, whereas EPiServer can also take the language
                // from a URL segment or a host mapping.
                return context.Request.QueryString[LanguageQueryKey];
            }
            catch (HttpException)
            {
                // No request in this context (application start).
                return null;
            }
        }

        /// <summary>The enabled language matching the code (any case), else the master language.</summary>
        public string ResolveLanguage(string language)
        {
            var match = string.IsNullOrEmpty(language) ? null : Languages.FirstOrDefault(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            return match ?? MasterLanguage;
        }

        public bool IsMasterLanguage(string language)
        {
            return string.Equals(language, MasterLanguage, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Reading

        /// <summary>The page in the language (the master language version when it has no such branch), or null.</summary>
        public PageData GetPage(PageReference pageLink, string language)
        {
            if (PageReference.IsNullOrEmpty(pageLink))
            {
                return null;
            }
            language = ResolveLanguage(language);
            if (pageLink.IsRemote())
            {
                return CatalogProvider != null && CatalogProvider.Serves(pageLink) ? CatalogProvider.GetPage(pageLink.ID, language) : null;
            }
            PageRecord record;
            return _pages.TryGetValue(pageLink.ID, out record) ? Build(record, language) : null;
        }

        public IList<PageData> GetChildren(PageReference pageLink, string language)
        {
            var record = Find(pageLink);
            if (record == null)
            {
                return new List<PageData>();
            }
            language = ResolveLanguage(language);
            return record.Children.Select(c => Build(c, language)).ToList();
        }

        /// <summary>Ancestors of the page, nearest first, up to and including the root page.</summary>
        public PagePath GetParents(PageReference pageLink)
        {
            var path = new PagePath();
            PageRecord record;
            if (CatalogProvider != null && CatalogProvider.Serves(pageLink))
            {
                record = Find(CatalogProvider.EntryPoint);
                if (record != null)
                {
                    path.Add(ReferenceOf(record));
                }
            }
            else
            {
                record = Find(pageLink);
            }
            for (var parent = record == null ? null : record.Parent; parent != null; parent = parent.Parent)
            {
                path.Add(ReferenceOf(parent));
            }
            return path;
        }

        /// <summary>Every language version of the page, master language first.</summary>
        public IList<PageData> GetLanguageBranches(PageReference pageLink)
        {
            if (CatalogProvider != null && CatalogProvider.Serves(pageLink))
            {
                return Languages.Select(l => CatalogProvider.GetPage(pageLink.ID, l)).Where(p => p != null).ToList();
            }
            var record = Find(pageLink);
            if (record == null)
            {
                return new List<PageData>();
            }
            var languages = new[] { MasterLanguage }.Concat(record.Branches.Select(b => b.Language));
            return languages.Select(l => Build(record, l)).ToList();
        }

        /// <summary>Local pages below the page (not the page itself), in tree order, that exist in the language.</summary>
        public IList<PageData> GetDescendantsInLanguage(PageReference pageLink, string language)
        {
            var result = new List<PageData>();
            var record = Find(pageLink);
            if (record != null)
            {
                AddDescendants(record, language, result);
            }
            return result;
        }

        private void AddDescendants(PageRecord record, string language, List<PageData> result)
        {
            foreach (var child in record.Children)
            {
                if (IsMasterLanguage(language) || child.Branches.Any(b => string.Equals(b.Language, language, StringComparison.OrdinalIgnoreCase)))
                {
                    result.Add(Build(child, language));
                }
                AddDescendants(child, language, result);
            }
        }

        /// <summary>The first local page outside the waste basket (in tree order) whose property has that text value, or null.</summary>
        public PageData FindPageByProperty(string propertyName, string value, string language)
        {
            foreach (var record in _treeOrder)
            {
                var property = record.Properties.FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
                if (property != null && string.Equals(property.Value as string, value, StringComparison.OrdinalIgnoreCase) && !IsInWasteBasket(record))
                {
                    return Build(record, ResolveLanguage(language));
                }
            }
            return null;
        }

        public PageTypeRecord FindPageType(string name)
        {
            return _types.Values.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.Ordinal));
        }

        private PageRecord Find(PageReference pageLink)
        {
            PageRecord record;
            return !PageReference.IsNullOrEmpty(pageLink) && !pageLink.IsRemote() && _pages.TryGetValue(pageLink.ID, out record) ? record : null;
        }

        private static PageReference ReferenceOf(PageRecord record)
        {
            return new PageReference(record.Id);
        }

        private bool IsInWasteBasket(PageRecord record)
        {
            for (var page = record; page != null; page = page.Parent)
            {
                if (page.Id == WasteBasket.ID)
                {
                    return true;
                }
            }
            return false;
        }

        private PageData Build(PageRecord record, string language)
        {
            var branch = record.Branches.FirstOrDefault(b => string.Equals(b.Language, language, StringComparison.OrdinalIgnoreCase));
            if (branch == null)
            {
                language = MasterLanguage;
            }
            else
            {
                language = branch.Language;
            }
            var hasTemplate = !string.IsNullOrEmpty(record.Type.Template);
            var page = NewPage(
                ReferenceOf(record),
                record.Parent == null ? PageReference.EmptyReference : ReferenceOf(record.Parent),
                branch == null ? record.Name : branch.Name,
                LinkUrl(record.Type, record.Id.ToString(CultureInfo.InvariantCulture), null, language),
                record.Guid,
                record.Type,
                language,
                record.VisibleInMenu,
                hasTemplate && !IsInWasteBasket(record),
                branch == null ? record.Changed : branch.Changed,
                branch == null ? record.ChangedBy : branch.ChangedBy);

            var properties = branch == null
                ? record.Properties
                : branch.Properties.Concat(record.Properties.Where(p => !branch.Properties.Any(b => string.Equals(b.Name, p.Name, StringComparison.OrdinalIgnoreCase))));
            foreach (var property in properties)
            {
                page.Property.Add(CreateProperty(property));
            }
            return page;
        }

        #endregion

        #region Page building (shared with the catalog page provider)

        /// <summary>
        /// Site-relative URL of a page: its template with "?id=.." (unless id is null), extra query values, and the
        /// language when it is not the master language; empty for pages without a template.
        /// </summary>
        public string LinkUrl(PageTypeRecord type, string id, string extraQuery, string language)
        {
            if (type == null || string.IsNullOrEmpty(type.Template))
            {
                return string.Empty;
            }
            var root = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            if (!root.EndsWith("/", StringComparison.Ordinal))
            {
                root += "/";
            }
            var query = new List<string>();
            if (id != null)
            {
                query.Add("id=" + id);
            }
            if (!string.IsNullOrEmpty(extraQuery))
            {
                query.Add(extraQuery);
            }
            if (!IsMasterLanguage(language))
            {
                query.Add(LanguageQueryKey + "=" + Uri.EscapeDataString(language));
            }
            var url = root + type.Template.TrimStart('~', '/');
            return query.Count == 0 ? url : url + "?" + string.Join("&", query);
        }

        /// <summary>A page holding the built-in properties listed on PageData.</summary>
        public static PageData NewPage(PageReference pageLink, PageReference parentLink, string name, string linkUrl, Guid guid,
            PageTypeRecord type, string language, bool visibleInMenu, bool visibleOnSite, DateTime changed, string changedBy)
        {
            var page = new PageData();
            // Only these built-in properties are set here, whereas EPiServer pages also carry
            // others, such as PageCreated and PageStartPublish.
            page.Property.Add(new PropertyPageReference("PageLink", pageLink));
            page.Property.Add(new PropertyPageReference("PageParentLink", parentLink));
            page.Property.Add(new PropertyData("PageName", typeof(string), name));
            page.Property.Add(new PropertyData("PageLinkURL", typeof(string), linkUrl));
            page.Property.Add(new PropertyData("PageGUID", typeof(Guid), guid));
            page.Property.Add(new PropertyData("PageTypeID", typeof(int), type.Id));
            page.Property.Add(new PropertyData("PageLanguageID", typeof(string), language));
            page.Property.Add(new PropertyData("PageLanguageBranch", typeof(string), language));
            page.Property.Add(new PropertyData("PageVisibleInMenu", typeof(bool), visibleInMenu));
            page.Property.Add(new PropertyData("PageHasTemplate", typeof(bool), !string.IsNullOrEmpty(type.Template)));
            page.Property.Add(new PropertyData("PageIsVisibleOnSite", typeof(bool), visibleOnSite));
            page.Property.Add(new PropertyData("PageChanged", typeof(DateTime), changed));
            page.Property.Add(new PropertyData("PageChangedBy", typeof(string), changedBy));
            return page;
        }

        private static PropertyData CreateProperty(PropertyRecord record)
        {
            switch (record.Type)
            {
                case "LongString":
                    return new PropertyLongString(record.Name, (string)record.Value);
                case "PageReference":
                    return new PropertyPageReference(record.Name, (PageReference)record.Value);
                default:
                    return new PropertyData(record.Name, record.Value.GetType(), record.Value);
            }
        }

        /// <summary>A stable GUID for a key (same key, same GUID in every process).</summary>
        public static Guid GuidOf(string key)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(key)));
            }
        }

        #endregion
    }
}
