<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.SubTotalModule, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Shared" %>
Subtotal: <%= CurrencyFormatter.FormatCurrency(SubTotal, BillingCurrency) %><br />
Shipping: <%= CurrencyFormatter.FormatCurrency(ShippingTotal, BillingCurrency) %><br />
Taxes: <%= CurrencyFormatter.FormatCurrency(Taxes, BillingCurrency) %>
