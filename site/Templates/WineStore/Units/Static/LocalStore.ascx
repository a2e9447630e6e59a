<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.LocalStore, EPiServer.Business.WineStore.UI" %>
<h2><%= LocalStoreTitle %></h2>
<%= LocalStoreContent %>
