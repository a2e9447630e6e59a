<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyCheckoutWelcomeStep, EPiServer.Business.WineStore.UI" %>
<asp:Panel ID="LoginPanel" runat="server">
    <asp:HyperLink ID="LoginLink" runat="server" Text="Log in" />
</asp:Panel>
<asp:Panel ID="WelcomePanel" runat="server">
    Welcome <asp:Literal ID="ContactName" runat="server" />, <asp:Literal ID="CompanyName" runat="server" />
</asp:Panel>
