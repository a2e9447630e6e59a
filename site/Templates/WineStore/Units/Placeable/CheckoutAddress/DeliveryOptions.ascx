<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.DeliveryOptions, EPiServer.Business.WineStore.UI" %>
<div class="deliveryOptions"></div>
