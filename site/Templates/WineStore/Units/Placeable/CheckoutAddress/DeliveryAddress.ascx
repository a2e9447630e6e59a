<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.DeliveryAddress, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AddressForm" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddressForm.ascx" %>
<div id="DeliveryAddressContainer" runat="server">
    <div class="deliveryAddress" data-service-url="<%= ServiceUrl %>">
        <WineStore:AddressForm ID="DeliveryAddressForm" runat="server" />
        <input type="button" class="showDeliveryOptions" value="Show delivery options" />
    </div>
</div>
