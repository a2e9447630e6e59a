<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentlyViewedModule, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Catalog.Objects" %>
<%@ Import Namespace="Mediachase.Commerce.Website.Helpers" %>
<h3>Recently viewed</h3>
<asp:ListView ID="recentViewList" runat="server" EnableViewState="false">
    <LayoutTemplate><ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
    <ItemTemplate>
        <li><a href="<%# ResolveUrl(StoreHelper.GetEntryUrl((Entry)Container.DataItem)) %>"><%# StoreHelper.GetEntryDisplayName((Entry)Container.DataItem) %></a></li>
    </ItemTemplate>
</asp:ListView>
