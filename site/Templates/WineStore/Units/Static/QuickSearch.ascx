<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.QuickSearch, EPiServer.Business.WineStore.UI" %>
<asp:Panel ID="SearchPanel" runat="server" DefaultButton="SearchSubmitButton">
    <asp:TextBox ID="SearchText" runat="server" />
    <asp:Button ID="SearchSubmitButton" runat="server" Text="Search" OnClick="SearchSubmitButton_Click" />
    <asp:DropDownList ID="PopularSearches" runat="server" AutoPostBack="true" OnSelectedIndexChanged="PopularSearches_SelectedIndexChanged" />
</asp:Panel>
