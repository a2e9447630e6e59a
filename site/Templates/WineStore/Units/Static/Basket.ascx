<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.Basket, EPiServer.Business.WineStore.UI" %>
<a href="<%= ShoppingCartUrl %>" class="miniCart" data-service="<%= MiniCartWSUrl %>">Basket</a>
<a href="<%= CheckOutUrl %>">Checkout</a>
