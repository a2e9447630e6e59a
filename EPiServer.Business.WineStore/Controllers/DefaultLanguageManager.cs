using EPiServer.Business.WineStore.Services;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// EPiServer implementation of <see cref="ILanguageManager"/>
    /// </summary>
    /// <seealso cref="EPiServer.Business.WineStore.Services.ILanguageManager" />
    internal class DefaultLanguageManager : ILanguageManager
    {
        /// <summary>
        /// Translates the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>translated string if exist</returns>
        public string Translate(string key)
        {
            // Returns whatever the EPiServer language manager gives for the key, including when no
            // translation exists.
            return LanguageManager.Instance.Translate(key);
        }
    }
}
