<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.MemberAccount, EPiServer.Business.WineStore.UI" %>
First name: <asp:TextBox ID="FirstNameText" runat="server" /><br />
Last name: <asp:TextBox ID="LastNameText" runat="server" /><br />
E-mail: <asp:TextBox ID="EmailText" runat="server" /><br />
<asp:Panel ID="PasswordPanel" runat="server">
    Password: <asp:TextBox ID="PasswordText" runat="server" TextMode="Password" />
</asp:Panel>
<asp:Literal ID="ErrorMessage" runat="server" />
<asp:Button ID="SaveButton" runat="server" Text="Save" />
