<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ContentBox, EPiServer.Business.WineStore.UI" %>
<h2><%= Heading %></h2>
<%= Description %>
<a href="<%= NavigateUrl %>"><%= FindOutMore %></a>
