/*
 * Supplies header data: the create-account page URL taken from a start page property, and the
 * visitor name to show, shortened and HTML-encoded.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Services;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Core;

using Mediachase.Commerce.Customers;
using EPiServer.Business.WineStore.Controllers;
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
	public partial class HeaderCommands : ControlBase
    {
        #region Protected Properties

        protected string CreateAccountURL
        {
            get
            {
                // Read from the start page each time, so every page links to the same
                // create-account page.
                PageReference createAccountPageLink = StartPageData["CreateAccountPageLink"] as PageReference;
                return createAccountPageLink.GetFriendlyPageLink();
            }
        }

        public bool ShowLogin { get; set; }

        /// <summary>
        /// Gets the current cart name contact.
        /// </summary>
        /// <value>The current cart name contact.</value>
        public string ContactName
        {
            get
            {
                string contactName = string.Empty;
                string currentContactName = CustomerContext.Current.CurrentContactName;

                // Uses the customer contact name when present, otherwise the request identity's
                // name; either one is shortened with a limit of 10 and then HTML-encoded so it can
                // be written straight into the page.
                if (!string.IsNullOrEmpty(currentContactName))
                {
                    contactName = currentContactName.ToShorten(10, false);
                }
                else
                {   //Is Anonymous
                    contactName = HttpContext.Current.User.Identity.Name.ToShorten(10, false);
                }

                return contactName.ToHtmlEncoded();
            }
        }

        #endregion

	}
}
