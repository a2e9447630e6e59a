<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.AboutUs, EPiServer.Business.WineStore.UI" %>
<h2><%= Heading %></h2>
<%= AboutUsImage %>
<%= MainBody %>
<a href="<%= AboutUsPageLink %>"><%= FindOutMore %></a>
