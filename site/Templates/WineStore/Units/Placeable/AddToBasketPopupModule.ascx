<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.AddToBasketPopupModule, EPiServer.Business.WineStore.UI" %>
<div class="addToBasketPopup" style="display: none" title="<%: Translate("/WineStore/Home/AddToBasket") %>" data-service-url="<%= CartServiceUrl %>" data-added-text="<%: Translate("/WineStore/AddToBasket/Added") %>" data-failed-text="<%: Translate("/WineStore/AddToBasket/Failed") %>">
    <p class="addToBasketMessage"></p>
    <a href="<%: ShoppingCartUrl %>"><%: Translate("/WineStore/AddToBasket/GoToBasket") %></a>
</div>
