<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.OrderInfo, EPiServer.Business.WineStore.UI" %>
Order number: <%= TrackingNumber %><br />
Date: <%= OrderDate %><br />
E-mail: <%= OrderEmail %><br />
Status: <%= Status %>
