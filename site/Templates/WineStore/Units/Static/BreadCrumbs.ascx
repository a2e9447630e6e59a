<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.BreadCrumbs, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="EPiServer" Namespace="EPiServer.Web.WebControls" Assembly="EPiServer" %>
<EPiServer:PageList ID="EpiBreadCrumps" runat="server">
    <ItemTemplate><%# GetElements(Container.CurrentPage) %></ItemTemplate>
    <SeparatorTemplate> / </SeparatorTemplate>
</EPiServer:PageList>
