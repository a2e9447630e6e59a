<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.Basket, EPiServer.Business.WineStore.UI" %>
<a href="<%= ShoppingCartUrl %>" class="miniCart" data-service-url="<%= MiniCartWSUrl %>"><%= string.Format(Translate("/WineStore/ShoppingBasket/Labels/HeaderText"), "<span class=\"miniCartCount\">", string.Empty, "</span>") %> <span class="miniCartSubtotal"></span></a>
<a href="<%= CheckOutUrl %>">Checkout</a>
