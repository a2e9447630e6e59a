<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyPaymentStep, EPiServer.Business.WineStore.UI" %>
<h2>Payment</h2>
<a href="<%= PaymentMethodsUrl %>">Payment methods</a>
