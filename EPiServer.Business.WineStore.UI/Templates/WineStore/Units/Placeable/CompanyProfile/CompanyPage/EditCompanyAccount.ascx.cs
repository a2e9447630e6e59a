using System;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage
{
    /// <summary>
    /// Form to change the company's name and business category. Saving stores them on the current
    /// contact's organization and raises SaveSettings; cancelling raises CancelSettings.
    /// </summary>
    public partial class EditCompanyAccount : CompanyProfileControlBase
    {
        public event EventHandler SaveSettings;

        public event EventHandler CancelSettings;

        protected override void OnInit(EventArgs e)
        {
            // Hooked in OnInit so the handlers are in place before postback events are raised.
            SaveButton.Click += SaveButton_Click;
            CancelButton.Click += CancelButton_Click;
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The form is usually hidden at first; the values set here are kept in view state
            // until the page shows it.
            if (!IsPostBack)
            {
                CompanyNameText.Text = CompanyName;
                BusinessCategoryText.Text = BusinessCategory;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            string companyName = CompanyNameText.Text.Trim();
            if (string.IsNullOrEmpty(companyName))
            {
                ErrorMessage.Text = Translate("/WineStore/validation/required");
                return;
            }

            Organization organization = CurrentCustomerContact.ContactOrganization;
            organization.Name = companyName;
            organization.BusinessCategory = BusinessCategoryText.Text.Trim();
            organization.SaveChanges();

            if (SaveSettings != null)
            {
                SaveSettings(this, e);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (CancelSettings != null)
            {
                CancelSettings(this, e);
            }
        }
    }
}
