<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyCheckoutAddressStep, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="PrimaryAddress" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/PrimaryAddress.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="AddAddress" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddAddress.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="OtherAddresses" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/OtherAddresses.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="DeliveryOptions" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/DeliveryOptions.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="MultipleDeliveryOptions" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/MultipleDeliveryOptions.ascx" %>
<div class="checkoutAddressStep" data-service-url="<%= ServiceUrl %>" data-company="true">
    <label><input type="checkbox" class="isMultipleShipment" /> Deliver to several addresses</label>
    <div id="DeliveryAddressArea" runat="server" class="singleDelivery">
        <h2>Delivery address</h2>
        <div class="addressChoice" data-address-type="Shipping">
            <WineStore:PrimaryAddress ID="PrimaryAddress" runat="server" AddressType="Shipping" />
            <WineStore:AddAddress ID="AddAddressCommand" runat="server" />
            <WineStore:OtherAddresses ID="OtherAddressList" runat="server" AddressType="Shipping" />
        </div>
        <h2>Delivery options</h2>
        <WineStore:DeliveryOptions ID="DeliveryOptions" runat="server" />
    </div>
    <div id="MultipleDeliveryOptionsContainer" runat="server" class="multipleDelivery" style="display: none">
        <h2>Multiple deliveries</h2>
        <WineStore:MultipleDeliveryOptions ID="MultipleDeliveryOptions" runat="server" />
    </div>
    <div id="BillingAddressContainer" runat="server">
        <h2>Billing address</h2>
        <label><input type="checkbox" class="useAsDeliveryAddress" /> The same as the delivery address</label>
        <div class="addressChoice" data-address-type="Billing">
            <WineStore:PrimaryAddress ID="PrimaryBillingAddress" runat="server" AddressType="Billing" />
            <WineStore:AddAddress ID="AddBillingAddressCommand" runat="server" />
            <WineStore:OtherAddresses ID="OtherBillingAddressList" runat="server" AddressType="Billing" />
        </div>
    </div>
    <div class="checkoutMessage"></div>
    <input type="button" class="submitAddress" value="Continue to payment" />
</div>
