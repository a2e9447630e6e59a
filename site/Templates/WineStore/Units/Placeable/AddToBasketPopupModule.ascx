<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.AddToBasketPopupModule, EPiServer.Business.WineStore.UI" %>
