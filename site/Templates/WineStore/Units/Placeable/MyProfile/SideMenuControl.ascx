<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.SideMenuControl, EPiServer.Business.WineStore.UI" %>
<asp:SiteMapDataSource ID="MenuDataSource" runat="server" />
<asp:ListView ID="MenuListView" runat="server">
    <LayoutTemplate><ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
    <ItemTemplate><li><asp:HyperLink runat="server" NavigateUrl='<%# Eval("NavigateUrl") %>' Text='<%# Eval("Text") %>' /></li></ItemTemplate>
    <SelectedItemTemplate><li><%# Eval("Text") %></li></SelectedItemTemplate>
</asp:ListView>
