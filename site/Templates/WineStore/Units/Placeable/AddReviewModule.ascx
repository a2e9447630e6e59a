<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.AddReviewModule, EPiServer.Business.WineStore.UI" %>
