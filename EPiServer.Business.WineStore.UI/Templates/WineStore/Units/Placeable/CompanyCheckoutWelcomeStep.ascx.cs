using System;
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// First step of the company checkout: greets the signed-in member with the company's name,
    /// or asks an anonymous visitor to log in, since a company order needs a company account.
    /// </summary>
    public partial class CompanyCheckoutWelcomeStep : CheckoutControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            CustomerContact contact = IsAuthenticated ? CustomerContext.Current.CurrentContact : null;

            LoginPanel.Visible = contact == null;
            WelcomePanel.Visible = contact != null;

            if (contact == null)
            {
                LoginLink.NavigateUrl = LoginUrl;
                return;
            }

            ContactName.Text = string.Format("{0} {1}", contact.FirstName, contact.LastName).ToHtmlEncoded();
            CompanyName.Text = contact.ContactOrganization == null ? string.Empty : contact.ContactOrganization.Name.ToHtmlEncoded();
        }
    }
}
