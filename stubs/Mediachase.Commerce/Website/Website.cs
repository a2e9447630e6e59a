// Stand-in for the commerce host library (Mediachase.Commerce.Website): site context, payment option controls, errors, compare list and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Orders;

namespace Mediachase.Commerce.Website
{
    /// <summary>The storefront's current site, language and currency.</summary>
    public class SiteContext
    {
        private static readonly SiteContext _current = new SiteContext();

        /// <summary>The storefront's context; currency and language are the visitor's own.</summary>
        public static SiteContext Current
        {
            get { return _current; }
        }

        public Guid SiteId
        {
            get { return Core.AppContext.Current.ApplicationId; }
        }

        /// <summary>The visitor's language: the request's UI culture.</summary>
        public string LanguageName
        {
            get
            {
                var name = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                return string.IsNullOrEmpty(name) ? "en" : name;
            }
        }

        /// <summary>The visitor's currency, kept in the session; until one is chosen, the default currency of the site's catalog.</summary>
        public string CurrencyCode
        {
            get { return HostState.Get<string>("SiteContext.CurrencyCode") ?? Catalog.CatalogStore.Current.DefaultCurrency(SiteId); }
            set { HostState.Set("SiteContext.CurrencyCode", value); }
        }
    }

    /// <summary>A payment method's checkout control.</summary>
    public interface IPaymentOption
    {
        bool ValidateData();

        /// <summary>The payment to add to the form, or null.</summary>
        Payment PreProcess(OrderForm form);

        bool PostProcess(OrderForm form);
    }

    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

    /// <summary>Per-request hub through which controls report errors to each other.</summary>
    public class ErrorManager
    {
        private static readonly object ItemKey = new object();
        private static readonly ErrorManager NoRequestInstance = new ErrorManager();

        public event ErrorEventHandler Error;

        public static ErrorManager Instance
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null) return NoRequestInstance;
                var instance = context.Items[ItemKey] as ErrorManager;
                if (instance == null)
                {
                    instance = new ErrorManager();
                    context.Items[ItemKey] = instance;
                }
                return instance;
            }
        }

        public static void GenerateError(string message)
        {
            var instance = Instance;
            var handler = instance.Error;
            if (handler != null) handler(instance, new ErrorEventArgs(message));
        }
    }

    /// <summary>The product compare list (kept in a cookie) and user time.</summary>
    public static class CommonHelper
    {
        /// <summary>The compare list's cookie: "MetaClass=id,id;MetaClass=id", meta classes in the order first added.</summary>
        private const string CompareCookieName = "CompareProducts";

        /// <summary>Adds a product to the compare cookie of a meta class; returns the count.</summary>
        public static int SetCompareCookie(string productId, string metaClass)
        {
            var lists = ReadCompareLists();
            List<string> ids;
            if (!lists.TryGetValue(metaClass ?? string.Empty, out ids))
            {
                ids = new List<string>();
                lists.Add(metaClass ?? string.Empty, ids);
            }
            if (!ids.Contains(productId))
            {
                ids.Add(productId);
            }
            WriteCompareLists(lists);
            return ids.Count;
        }

        /// <summary>Removes a product from the compare cookie of a meta class; returns the count left.</summary>
        public static int RemoveProductFromCookie(string productId, string metaClass)
        {
            var lists = ReadCompareLists();
            List<string> ids;
            if (!lists.TryGetValue(metaClass ?? string.Empty, out ids))
            {
                return 0;
            }
            ids.Remove(productId);
            if (ids.Count == 0)
            {
                lists.Remove(metaClass ?? string.Empty);
            }
            WriteCompareLists(lists);
            return ids.Count;
        }

        public static void ClearCompareCookie()
        {
            WriteCompareLists(new Dictionary<string, List<string>>());
        }

        /// <summary>The meta classes that have products in the compare list.</summary>
        public static string[] GetCompareMetaClasses()
        {
            return ReadCompareLists().Keys.ToArray();
        }

        /// <summary>The compared entries of a meta class that still exist; Entry is null when there are none.</summary>
        public static Entries GetCompareProducts(string metaClass)
        {
            var catalog = Catalog.CatalogContext.Current;
            var entries = GetCompareProductsIds(metaClass).Select(catalog.GetCatalogEntry).Where(e => e != null).ToArray();
            return new Entries { Entry = entries.Length == 0 ? null : entries, TotalResults = entries.Length };
        }

        public static int GetCompareProductsAmount(string metaClass)
        {
            return GetCompareProductsIds(metaClass).Count;
        }

        public static IList<int> GetCompareProductsIds(string metaClass)
        {
            List<string> ids;
            var result = new List<int>();
            if (ReadCompareLists().TryGetValue(metaClass ?? string.Empty, out ids))
            {
                foreach (var id in ids)
                {
                    int value;
                    if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    {
                        result.Add(value);
                    }
                }
            }
            return result;
        }

        private static Dictionary<string, List<string>> ReadCompareLists()
        {
            var lists = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var context = HttpContext.Current;
            string text;
            if (context == null)
            {
                text = HostState.Get<string>(CompareCookieName);
            }
            else
            {
                var cookie = context.Response.Cookies.AllKeys.Contains(CompareCookieName) ? context.Response.Cookies[CompareCookieName] : context.Request.Cookies[CompareCookieName];
                text = cookie == null ? null : HttpUtility.UrlDecode(cookie.Value);
            }
            foreach (var part in (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = part.Split('=');
                if (pair.Length == 2 && !lists.ContainsKey(pair[0]))
                {
                    lists.Add(pair[0], pair[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList());
                }
            }
            return lists;
        }

        private static void WriteCompareLists(Dictionary<string, List<string>> lists)
        {
            var text = string.Join(";", lists.Where(l => l.Value.Count > 0).Select(l => l.Key + "=" + string.Join(",", l.Value)));
            var context = HttpContext.Current;
            if (context == null)
            {
                HostState.Set(CompareCookieName, text);
                return;
            }
            var cookie = new HttpCookie(CompareCookieName, HttpUtility.UrlEncode(text)) { Path = "/", HttpOnly = false };
            if (text.Length == 0)
            {
                cookie.Expires = DateTime.UtcNow.AddDays(-1);
            }
            context.Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// A stored time (UTC; an unspecified kind is taken as UTC) in the user's time zone. Users have no time
        /// zone of their own here, so it is the site's (the server's) local time.
        /// </summary>
        public static DateTime GetUserDateTime(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Local) return dateTime;
            if (dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue) return dateTime;
            return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime();
        }
    }

    /// <summary>
    /// The store's shared text resources, read from App_Data/StoreResources.xml (String elements with Name, an
    /// optional Language and the text): the string of the current UI culture, else of its neutral culture, else
    /// the one without a language.
    /// </summary>
    public class StoreResourceManager
    {
        private const string RelativePath = "App_Data/StoreResources.xml";
        private static readonly object Sync = new object();
        private static XDocument _document;
        private static DateTime _readWriteTime;

        /// <summary>The text of the resource; null when there is none.</summary>
        public string GetString(string name)
        {
            var document = Read();
            if (document == null || string.IsNullOrEmpty(name)) return null;
            var strings = document.Root.Elements("String").Where(e => string.Equals((string)e.Attribute("Name"), name, StringComparison.Ordinal)).ToArray();
            var culture = CultureInfo.CurrentUICulture;
            var match = strings.FirstOrDefault(e => string.Equals((string)e.Attribute("Language"), culture.Name, StringComparison.OrdinalIgnoreCase))
                ?? strings.FirstOrDefault(e => string.Equals((string)e.Attribute("Language"), culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                ?? strings.FirstOrDefault(e => string.IsNullOrEmpty((string)e.Attribute("Language")));
            return match == null ? null : match.Value;
        }

        private static XDocument Read()
        {
            var path = HostState.MapPath(RelativePath);
            if (!File.Exists(path)) return null;
            var writeTime = File.GetLastWriteTimeUtc(path);
            lock (Sync)
            {
                if (_document == null || writeTime != _readWriteTime)
                {
                    _document = XDocument.Load(path);
                    _readWriteTime = writeTime;
                }
                return _document;
            }
        }
    }
}
