
namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook
{
    /// <summary>
    /// This user control is for adding new address button
    /// </summary>
    public class AddNewAddressButton : AddressBookControlBase
    {
    }
}
