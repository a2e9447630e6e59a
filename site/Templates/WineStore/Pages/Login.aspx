<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.Login, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="ConnectWithFacebook" Src="~/Templates/WineStore/Units/Placeable/ConnectWithFacebook.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    User name: <asp:TextBox ID="txtUserName" runat="server" /><br />
    Password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /><br />
    <asp:Label ID="lbloginFailedMessage" runat="server" />
    <asp:Button ID="LoginButton" runat="server" Text="Log in" OnClick="LoginButton_Click" />
    <WineStore:ConnectWithFacebook ID="connectWithFacebook" runat="server" />
    <a href="<%= CreateAccountURL %>">Create account</a>
</asp:Content>
