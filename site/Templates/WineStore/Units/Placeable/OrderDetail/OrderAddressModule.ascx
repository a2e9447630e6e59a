<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OrderDetail.OrderAddressModule, EPiServer.Business.WineStore.UI" %>
<asp:Literal ID="AddressFName" runat="server" />&nbsp;<asp:Literal ID="AddressLName" runat="server" /><br />
<asp:Literal ID="AddressLine1" runat="server" /><br />
<asp:Literal ID="AddressLine2" runat="server" /><br />
<asp:Literal ID="AddressPostalcode" runat="server" />&nbsp;<asp:Literal ID="AddressCity" runat="server" /><br />
<asp:Literal ID="AddressCountry" runat="server" /><br />
<asp:Literal ID="AddressPhoneNumber" runat="server" />
