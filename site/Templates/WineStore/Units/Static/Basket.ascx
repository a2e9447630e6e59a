<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.Basket, EPiServer.Business.WineStore.UI" %>
<a href="<%= ShoppingCartUrl %>">Basket</a>
<a href="<%= CheckOutUrl %>">Checkout</a>
