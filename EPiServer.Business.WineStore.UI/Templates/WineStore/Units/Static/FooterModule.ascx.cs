using System;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class FooterModule : ControlBase
    {
        #region Protected Methods

        /// <summary>
        /// Has no logic of its own; the child blocks render the footer.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion

    }

	


	
}
