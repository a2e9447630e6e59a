/*
 * Base class for the store's services that gates state-changing actions behind an anti-forgery
 * token. The two-argument overload reads the token from the request's "tokenKey" cookie. The
 * three-argument overload validates it, runs the action only on a valid token, and can then issue
 * a new key. Every path returns the helper's current key, or an empty string when there is no HTTP
 * context, cookie or action.
 */
using System;
using System.Globalization;
using System.Web;
using EPiServer.Business.WineStore.Helpers;
using log4net;

namespace EPiServer.Business.WineStore.Services
{
    public abstract class ServiceBase
    {
        private readonly ILog _logger;
        private readonly AntiForgeryHelper _antiForgeryHelper;

        protected ServiceBase()
            : this(AntiForgeryHelper.Instance)
        {
        }

        protected ServiceBase(AntiForgeryHelper antiForgeryHelper)
        {
            // GetType gives a logger named after the concrete service, not ServiceBase.
            _logger = LogManager.GetLogger(GetType());
            _antiForgeryHelper = antiForgeryHelper;
        }


        protected virtual string ExecuteWithAntiForgery(System.Action serviceMethod)
        {
            // Regenerating the key after each action is the default.
            return ExecuteWithAntiForgery(serviceMethod, true);
        }

        protected virtual string ExecuteWithAntiForgery(Action serviceMethod, bool generateNewTokenKey)
        {
            // Without an HTTP context or a "tokenKey" cookie the action is not run and an empty
            // key is returned.
            if (HttpContext.Current == null)
            {
                return string.Empty;
            }

            HttpCookie cookie = HttpContext.Current.Request.Cookies["tokenKey"];
            if (cookie == null)
            {
                return string.Empty;
            }

            return ExecuteWithAntiForgery(serviceMethod, generateNewTokenKey, cookie.Value);
        }

        protected virtual string ExecuteWithAntiForgery(Action serviceMethod, bool generateNewTokenKey, string tokenKey)
        {
            if (serviceMethod == null)
            {
                return string.Empty;
            }

            // An invalid token is logged and the action skipped, but the current key is still
            // returned so the client can retry with it.
            if (!_antiForgeryHelper.IsValid(tokenKey))
            {
                _logger.Error(string.Format(CultureInfo.InvariantCulture, "Cannot execute with anti-forgery: TokenKey {0} is invalid", tokenKey));
                return _antiForgeryHelper.CurrentTokenKey;
            }

            serviceMethod.Invoke();

            // The key is replaced only after the action succeeds without throwing, so the caller
            // receives the new key.
            if (generateNewTokenKey)
            {
                _antiForgeryHelper.GenerateTokenKey();
            }
            
            return _antiForgeryHelper.CurrentTokenKey;
        }
    }
}
