/*
 * Lists the contacts of the current user's organization in a repeater, sorted by full name. The
 * link properties read page links from the start page and ProfileServiceUrl resolves the profile
 * service address, all for use by the markup. Binding runs in OnLoad on every request.
 */
using EPiServer.Security;
using Mediachase.Commerce.Customers;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.Business.WineStore.Extensions;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile
{
    /// <summary>
    /// Lists the members of the current user's company, ordered by full name.
    /// </summary>
    public class MembersList : CompanyAuthorizedPageBase
    {
        protected Repeater MemberListRepeater;

        /// <summary>
        /// Each read looks up the start page property again, as no value is cached.
        /// </summary>
        protected string EditContactPageLink
        {
            get
            {
                return this.GetPageLinkValueFromStartPage("EditMemberPage");
            }
        }

        protected string CompanyPage
        {
            get
            {
                return this.GetPageLinkValueFromStartPage("CompanyPage");
            }
        }

        protected string CreateMemberPageLink
        {
            get
            {
                return this.GetPageLinkValueFromStartPage("CreateMemberPage");
            }
        }

        protected string ProfileServiceUrl
        {
            get
            {
                return EPiServer.UriSupport.ResolveUrlBySettings("~/Services/ProfileService.svc/");
            }
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var currentContact = CustomerContext.Current.CurrentContact;
            var organization = currentContact.ContactOrganization;
            // When there is no organization or no contacts, the repeater stays unbound and renders
            // nothing.
            if (organization != null && organization.Contacts != null)
            {
                // OrderBy is deferred, so the sort only runs when DataBind enumerates the source.
                MemberListRepeater.DataSource = organization.Contacts.OrderBy(c => c.FullName);
                // Binding is not guarded by IsPostBack, so the list is refreshed on postbacks too.
                MemberListRepeater.DataBind();
            }
        }
    }
}
