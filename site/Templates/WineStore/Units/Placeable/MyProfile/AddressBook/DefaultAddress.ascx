<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.DefaultAddress, EPiServer.Business.WineStore.UI" %>
<h3><asp:Literal ID="AddressHeading" runat="server" /></h3>
<asp:PlaceHolder ID="AddressNotSetView" runat="server">
    <asp:Literal ID="NotSetMessage" runat="server" />
</asp:PlaceHolder>
<asp:PlaceHolder ID="AddressView" runat="server">
    <asp:Literal ID="AddressFName" runat="server" />&nbsp;<asp:Literal ID="AddressLName" runat="server" /><br />
    <asp:Literal ID="AddressCompany" runat="server" /><br />
    <asp:Literal ID="AddressLine1" runat="server" /><br />
    <asp:Literal ID="AddressPostalcode" runat="server" />&nbsp;<asp:Literal ID="AddressCity" runat="server" /><br />
    <asp:Literal ID="AddressCountry" runat="server" /><br />
    <asp:Literal ID="AddressPhoneNumber" runat="server" />
</asp:PlaceHolder>
