<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.FooterExternalPageList, EPiServer.Business.WineStore.UI" %>
<ul>
    <li><a href="<%= GetExternalLink("FacebookLink") %>"><%= GetExternalLinkTitle("Facebook") %></a></li>
    <li><a href="<%= GetExternalLink("TwitterLink") %>"><%= GetExternalLinkTitle("Twitter") %></a></li>
</ul>
