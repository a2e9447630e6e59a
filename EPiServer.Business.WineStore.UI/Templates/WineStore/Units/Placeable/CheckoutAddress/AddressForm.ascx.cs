using System;
using Mediachase.Commerce.Orders.Managers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    /// <summary>
    /// The fields of one address (see Objects.Address), shared by checkout and the address book.
    /// The address form script reads and fills the fields and sends them to the services; the
    /// control fills the country list.
    /// </summary>
    public partial class AddressForm : ControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list is kept in view state, so it is bound on the first request only.
            if (!IsPostBack)
            {
                CountryList.DataSource = CountryManager.GetCountries().Country;
                CountryList.DataTextField = "Name";
                CountryList.DataValueField = "Code";
                CountryList.DataBind();
            }
        }
    }
}
