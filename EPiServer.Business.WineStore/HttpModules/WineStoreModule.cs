/*
 * Sets the site's currency to the store's default at the start of each new ASP.NET session. Init
 * hooks PostAcquireRequestState, the point where session state is available. When the session is
 * flagged new, the handler raises the module's own SessionStart event. Init subscribes
 * HttpApplication_SessionStart to that event, and that handler writes CommonSettingsManager's
 * default currency into SiteContext.Current.
 */
using System;
using System.Web;
using Mediachase.Commerce.Core.Managers;
using Mediachase.Commerce.Website;
using log4net;

namespace EPiServer.Business.WineStore.HttpModules
{
    public class WineStoreModule : IHttpModule
    {

        private readonly ILog _logger = LogManager.GetLogger(typeof(WineStoreModule));

        public void Dispose()
        {
        }

        public void Init(HttpApplication context)
        {
            if (context == null)
            {
                return;
            }

            // Session state is only loaded by this stage of the pipeline, so earlier events could
            // not check IsNewSession.
            context.PostAcquireRequestState += HttpApplication_PostAcquireRequestState;
            SessionStart += HttpApplication_SessionStart;
        }

        private void HttpApplication_PostAcquireRequestState(object sender, EventArgs e)
        {
            // Requests without session state are skipped. IsNewSession is true only for the
            // request that created the session, so the currency is set once per session.
            if (HttpContext.Current.Session != null && HttpContext.Current.Session.IsNewSession)
            {
                _logger.Info("New session comes");
                SessionStart(sender, e);
            }
        }

        private void HttpApplication_SessionStart(object sender, EventArgs e)
        {
            SiteContext.Current.CurrencyCode = CommonSettingsManager.GetDefaultCurrency();
        }

        public event EventHandler SessionStart;

    }
}
