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
        }

        public void Dispose()
        {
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
