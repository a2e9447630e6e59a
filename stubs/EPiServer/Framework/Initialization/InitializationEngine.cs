// Stand-in for the CMS host library (EPiServer.Framework.Initialization): the engine that runs initialization modules.
namespace EPiServer.Framework.Initialization
{
    public enum HostType
    {
        WebApplication
    }

    public class InitializationEngine
    {
        /// <summary>Kind of process the modules run in.</summary>
        public HostType HostType { get; set; }
    }
}
