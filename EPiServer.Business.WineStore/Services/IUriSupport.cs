namespace EPiServer.Business.WineStore.Services
{
    /// <summary>
    /// Support URL resolving logic
    /// </summary>
    public interface IUriSupport
    {
        /// <summary>
        /// Resolve the URL out of configured settings : startDomain, EPiServerSettings.conf, and the virtual path provider
        /// </summary>
        string ResolveUrlBySettings(string path);

        /// <summary>
        /// Resolve the absolute URL out of configured settings : startDomain, EPiServerSettings.conf, and the virtual path provider
        /// </summary>
        string AbsoluteUrlBySettings(string path);
    }
}
