namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress
{
    public partial class PrimaryAddress
    {
        protected global::System.Web.UI.WebControls.PlaceHolder AddressView;

        protected global::System.Web.UI.WebControls.HiddenField AddressId;

        protected global::System.Web.UI.WebControls.Literal AddressFName;

        protected global::System.Web.UI.WebControls.Literal AddressLName;

        protected global::System.Web.UI.WebControls.Literal AddressLine1;

        protected global::System.Web.UI.WebControls.Literal AddressPostalcode;

        protected global::System.Web.UI.WebControls.Literal AddressCity;

        protected global::System.Web.UI.WebControls.Literal AddressCountry;

        protected global::System.Web.UI.WebControls.PlaceHolder NoAddressView;
    }
}
