<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddressStep, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="DeliveryAddress" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/DeliveryAddress.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="PrimaryAddress" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/PrimaryAddress.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="AddAddress" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddAddress.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="OtherAddresses" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/OtherAddresses.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="DeliveryOptions" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/DeliveryOptions.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="AddressForm" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddressForm.ascx" %>
<div class="checkoutAddressStep" data-service-url="<%= ServiceUrl %>">
    <h2>Delivery address</h2>
    <WineStore:DeliveryAddress ID="DeliveryAddress" runat="server" />
    <div class="addressChoice" data-address-type="Shipping">
        <WineStore:PrimaryAddress ID="PrimaryAddress" runat="server" AddressType="Shipping" />
        <WineStore:AddAddress ID="AddAddressCommand" runat="server" />
        <WineStore:OtherAddresses ID="OtherAddressList" runat="server" AddressType="Shipping" />
    </div>
    <h2>Delivery options</h2>
    <WineStore:DeliveryOptions ID="DeliveryOptions" runat="server" />
    <h2>Billing address</h2>
    <label><input type="checkbox" class="useAsDeliveryAddress" checked="checked" /> The same as the delivery address</label>
    <div class="billingAddressForm">
        <WineStore:AddressForm ID="BillingAddressForm" runat="server" />
    </div>
    <div class="addressChoice" data-address-type="Billing">
        <WineStore:PrimaryAddress ID="PrimaryBillingAddress" runat="server" AddressType="Billing" />
        <WineStore:AddAddress ID="AddBillingAddressCommand" runat="server" />
        <WineStore:OtherAddresses ID="OtherBillingAddressList" runat="server" AddressType="Billing" />
    </div>
    <div class="checkoutMessage"></div>
    <input type="button" class="submitAddress" value="Continue to payment" />
</div>
