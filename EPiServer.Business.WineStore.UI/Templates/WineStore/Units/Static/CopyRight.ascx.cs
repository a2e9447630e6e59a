using EPiServer.Core;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    /// <summary>
    /// Class that represents CopyRight control.
    /// </summary>
    public partial class CopyRight : ControlBase
    {
        #region Constants

        private const string CopyRightProperty = "CopyRight";

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the copy right text.
        /// </summary>
        /// <value>The copy right text.</value>
        protected string CopyRightText
        {
            get
            {
                string copyRightText = CurrentPage[CopyRightProperty] as string;

                if (string.IsNullOrEmpty(copyRightText))
                {
                    var startPage = GetPage(PageReference.StartPage);
                    if (startPage != null)
                    {
                        copyRightText = startPage[CopyRightProperty] as string;
                    }
                }

                // Gives an empty string when neither page has text or the start page cannot be
                // loaded.
                return string.IsNullOrEmpty(copyRightText) ? string.Empty : copyRightText;
            }
        }
        #endregion
    }
}
