<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.FacetedBrowsing, EPiServer.Business.WineStore.UI" %>
<asp:Repeater ID="SelectedFilterList" runat="server">
    <HeaderTemplate><ul></HeaderTemplate>
    <ItemTemplate>
        <li><%# Eval("GroupName") %>: <%# Eval("Name") %> <a href="<%# GetRemoveFilterUrl(Container.DataItem) %>">Remove</a></li>
    </ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Repeater ID="FacetGroupList" runat="server">
    <ItemTemplate>
        <h3><%# Eval("GroupName") %></h3>
        <asp:Repeater runat="server" DataSource='<%# Eval("Items") %>'>
            <HeaderTemplate><ul></HeaderTemplate>
            <ItemTemplate>
                <li><a href="<%# GetFilterUrl(Container.DataItem) %>"><%# Eval("Name") %></a> (<%# Eval("Count") %>)</li>
            </ItemTemplate>
            <FooterTemplate></ul></FooterTemplate>
        </asp:Repeater>
    </ItemTemplate>
</asp:Repeater>
