<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddAddress, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AddressForm" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddressForm.ascx" %>
<div class="addAddress" data-service-url="<%= AddressServiceUrl %>">
    <input type="button" class="showAddAddress" value="Add a new address" />
    <div class="addAddressForm" style="display: none">
        <WineStore:AddressForm ID="AddressForm" runat="server" />
        <input type="button" class="saveAddress" value="Save the address" />
    </div>
</div>
