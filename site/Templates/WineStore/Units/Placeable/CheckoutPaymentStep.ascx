<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutPaymentStep, EPiServer.Business.WineStore.UI" %>
<div class="checkoutPaymentStep" data-service-url="<%= ServiceUrl %>" data-payment-url="<%= PaymentMethodsUrl %>" style="display: none">
    <h2>Payment</h2>
    Subtotal: <span data-field="SubtotalCostString"></span><br />
    Discount: <span data-field="DiscountAmountString"></span><br />
    Delivery: <span data-field="ShippingCostString"></span><br />
    Total: <span data-field="TotalCostString"></span>
    <iframe class="paymentMethods" width="100%" height="400" frameborder="0"></iframe>
</div>
