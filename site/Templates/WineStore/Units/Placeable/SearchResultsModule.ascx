<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.SearchResultsModule, EPiServer.Business.WineStore.UI" %>
