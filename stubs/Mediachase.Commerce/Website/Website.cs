// Stand-in for the commerce host library (Mediachase.Commerce.Website): site context, payment option controls, errors, compare list and resources.
using System;
using System.Collections.Generic;
using System.Web;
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

        /// <summary>The visitor's currency, kept in the session.</summary>
        public string CurrencyCode
        {
            get { return HostState.Get<string>("SiteContext.CurrencyCode"); }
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
        /// <summary>Adds a product to the compare cookie of a meta class; returns the count.</summary>
        public static int SetCompareCookie(string productId, string metaClass)
        {
            throw new NotImplementedException();
        }

        /// <summary>Removes a product from the compare cookie of a meta class; returns the count left.</summary>
        public static int RemoveProductFromCookie(string productId, string metaClass)
        {
            throw new NotImplementedException();
        }

        public static void ClearCompareCookie()
        {
            throw new NotImplementedException();
        }

        public static string[] GetCompareMetaClasses()
        {
            throw new NotImplementedException();
        }

        public static Entries GetCompareProducts(string metaClass)
        {
            throw new NotImplementedException();
        }

        public static int GetCompareProductsAmount(string metaClass)
        {
            throw new NotImplementedException();
        }

        public static IList<int> GetCompareProductsIds(string metaClass)
        {
            throw new NotImplementedException();
        }

        /// <summary>A stored (UTC) time in the current user's time zone.</summary>
        public static DateTime GetUserDateTime(DateTime dateTime)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>The store's shared text resources.</summary>
    public class StoreResourceManager
    {
        public string GetString(string name)
        {
            throw new NotImplementedException();
        }
    }
}
