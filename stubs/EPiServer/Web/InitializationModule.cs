// Stand-in for the CMS host library (EPiServer.Web): the host's own initialization module, which starts the others.
using System.Linq;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;

namespace EPiServer.Web
{
    /// <summary>
    /// The host's web initialization; other modules declare a dependency on it. Registered as an HTTP module,
    /// it runs the initialization modules of the web application's assemblies once, on the first request.
    /// </summary>
    public class InitializationModule : IInitializableModule, System.Web.IHttpModule
    {
        private static readonly object _lock = new object();
        private static bool _initialized;
        private System.Web.Profile.ProfileModule _profileModule;

        public void Init(System.Web.HttpApplication application)
        {
            application.BeginRequest += (sender, e) =>
            {
                lock (_lock)
                {
                    if (_initialized)
                    {
                        return;
                    }
                    _initialized = true;
                    new InitializationEngine { HostType = HostType.WebApplication }.Initialize(
                        System.Web.Compilation.BuildManager.GetReferencedAssemblies().Cast<System.Reflection.Assembly>());
                }
            };
            // Friendly page URLs (see UrlRewriteProvider) are served by their pages' templates.
            application.BeginRequest += (sender, e) => Global.UrlRewriteProvider.ConvertToInternal(((System.Web.HttpApplication)sender).Context);
            // Mono runs each module's Init before the application's module list is filled, so the modules after this one
            // would find no ProfileModule there to hook MigrateAnonymous: this one runs it (web.config removes the
            // inherited one) and lists it. Mono's ProfileModule migrates only an anonymous-ID cookie with a future expiry,
            // which no browser sends, and Mono gives signed-in visitors new anonymous IDs; as on .NET, a signed-in
            // visitor's anonymous cookie is migrated (ProfileModule then expires it) and no new one is issued.
            _profileModule = new System.Web.Profile.ProfileModule();
            _profileModule.Init(application);
            typeof(System.Web.HttpModuleCollection).GetMethod("AddModule", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(application.Modules, new object[] { "Profile", _profileModule });
            application.PostAuthenticateRequest += (sender, e) =>
            {
                var app = (System.Web.HttpApplication)sender;
                if (!System.Web.Security.AnonymousIdentificationModule.Enabled || !app.Request.IsAuthenticated) return;
                var name = ((System.Web.Configuration.AnonymousIdentificationSection)System.Web.Configuration.WebConfigurationManager.GetSection("system.web/anonymousIdentification")).CookieName;
                if (app.Response.Cookies.AllKeys.Contains(name)) app.Response.Cookies.Remove(name);
                else if (app.Request.Cookies[name] != null && !string.IsNullOrEmpty(app.Request.AnonymousID)) app.Request.Cookies[name].Expires = System.DateTime.Now.AddMinutes(1);
            };
        }

        public void Dispose()
        {
            if (_profileModule != null) _profileModule.Dispose();
        }

        public void Initialize(InitializationEngine context)
        {
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }
    }
}
