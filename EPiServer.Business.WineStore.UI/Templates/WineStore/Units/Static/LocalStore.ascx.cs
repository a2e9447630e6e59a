using EPiServer.Business.WineStore.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    /// <summary>
    /// Class that represents LocalStore control.
    /// </summary>
    public partial class LocalStore : ControlBase
    {
        #region Constants

        private const string Content = "LocalStoreContent";

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the title of local store.
        /// </summary>
        /// <value>The local store title.</value>
        protected string LocalStoreTitle
        {
            get
            {
                // Translated text rather than page data, so the title is the same on every page.
                return EPiServer.Core.LanguageManager.Instance.Translate("/WineStore/Home/LocalStore/Title");
            }
        }

        /// <summary>
        /// Gets the content of local store.
        /// </summary>
        /// <value>The local store content.</value>
        protected string LocalStoreContent
        {
            get
            {                
                // Content comes from the current page's "LocalStoreContent" XHTML property only,
                // with no fallback to the start page.
                return CurrentPage.GetXhtmlProperty(Content);
            }
        }
        #endregion
    }
}
