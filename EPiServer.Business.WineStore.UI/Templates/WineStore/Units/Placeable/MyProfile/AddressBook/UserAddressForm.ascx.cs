using EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook
{
    /// <summary>
    ///  This user control is for displaying the address form in the address book
    /// </summary>
    public class UserAddressForm : ControlBase
    {
        protected AddressForm AddressForm;
    }
}
