namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail
{
    public partial class OrderAddressModule
    {
        protected global::System.Web.UI.WebControls.Literal AddressFName;

        protected global::System.Web.UI.WebControls.Literal AddressLName;

        protected global::System.Web.UI.WebControls.Literal AddressLine1;

        protected global::System.Web.UI.WebControls.Literal AddressLine2;

        protected global::System.Web.UI.WebControls.Literal AddressPostalcode;

        protected global::System.Web.UI.WebControls.Literal AddressCity;

        protected global::System.Web.UI.WebControls.Literal AddressCountry;

        protected global::System.Web.UI.WebControls.Literal AddressPhoneNumber;
    }
}
