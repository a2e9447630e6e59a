using System;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage
{
    /// <summary>
    /// Shows the company's name and business category (CompanyName, BusinessCategory of the base);
    /// the edit button raises EditSettings, on which the page opens EditCompanyAccount.
    /// </summary>
    public partial class CompanyDetails : CompanyProfileControlBase
    {
        public event EventHandler EditSettings;

        protected override void OnInit(EventArgs e)
        {
            // Hooked in OnInit so the handler is in place before postback events are raised.
            EditButton.Click += EditButton_Click;
            base.OnInit(e);
        }

        private void EditButton_Click(object sender, EventArgs e)
        {
            if (EditSettings != null)
            {
                EditSettings(this, e);
            }
        }
    }
}
