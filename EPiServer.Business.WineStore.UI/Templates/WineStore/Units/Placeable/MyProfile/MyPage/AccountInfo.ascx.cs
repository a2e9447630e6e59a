/*
 * Gives the My Page account-info markup the current customer contact, read from CustomerContext
 * and cached, and the settings page link taken from the start page's MySettingsPageLink.
 */
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage
{
    /// <summary>
    ///  This user control is for displaying account information on My Page page
    /// </summary>
    public class AccountInfo : ControlBase
    {
        private CustomerContact _contact;

        protected CustomerContact Contact
        {
            get
            {
                // A null contact is not cached, so each read asks the context again.
                if (_contact == null)
                {
                    _contact = CustomerContext.Current.CurrentContact;
                }

                return _contact;
            }
        }

        protected string EditSettingPageLink
        {
            get { return GetPageLinkValueFromStartPage("MySettingsPageLink"); }
        }
    }
}
