<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Newsletter, EPiServer.Business.WineStore.UI" %>
<%= NewsLetterContent %>
