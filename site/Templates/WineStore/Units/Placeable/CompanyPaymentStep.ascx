<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyPaymentStep, EPiServer.Business.WineStore.UI" %>
<div class="checkoutPaymentStep" data-service-url="<%= ServiceUrl %>" data-payment-url="<%= PaymentMethodsUrl %>" data-language-code="<%= LanguageCode %>" style="display: none">
    <h2>Payment</h2>
    <div class="shipment" style="display: none">
        <h3>Delivery <span data-field="Index"></span></h3>
        <span data-field="ShippingAddressTitle"></span>, <span data-field="ShippingAddressContent"></span>, <span data-field="Zip"></span> <span data-field="CountryName"></span><br />
        <span data-field="ShippingMethodName"></span>: <span data-field="ShippingCost"></span>
        <table>
            <tr class="lineItem"><td data-field="DisplayName"></td><td data-field="Quantity"></td><td data-field="Price"></td><td data-field="Discount"></td><td data-field="Total"></td></tr>
        </table>
        Subtotal: <span data-field="SubtotalCost"></span>, tax: <span data-field="ShipmentTax"></span>
    </div>
    Discount: <span data-field="OrderDiscount"></span><br />
    Total to pay: <span data-field="TotalToPay"></span>
    <iframe class="paymentMethods" width="100%" height="400" frameborder="0"></iframe>
</div>
