namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile
{
    public partial class AddressBook
    {
        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.AddNewAddressButton AddNewAddressButtonControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.DefaultAddress DefaultBillingAddressControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.DefaultAddress DefaultShippingAddressControl;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.MyAddressList MyAddressList;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UserAddressFormContainer;

        protected global::EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.UserAddressForm UserAddressForm;
    }
}
