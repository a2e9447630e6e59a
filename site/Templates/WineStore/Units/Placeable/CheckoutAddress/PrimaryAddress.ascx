<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.PrimaryAddress, EPiServer.Business.WineStore.UI" %>
<asp:PlaceHolder ID="AddressView" runat="server">
    <asp:HiddenField ID="AddressId" runat="server" />
    <label><input type="radio" name="<%= AddressType %>Address" value="<%= AddressId.Value %>" checked="checked" />
    <asp:Literal ID="AddressFName" runat="server" />&nbsp;<asp:Literal ID="AddressLName" runat="server" /><br />
    <asp:Literal ID="AddressLine1" runat="server" /><br />
    <asp:Literal ID="AddressPostalcode" runat="server" />&nbsp;<asp:Literal ID="AddressCity" runat="server" /><br />
    <asp:Literal ID="AddressCountry" runat="server" /></label>
</asp:PlaceHolder>
<asp:PlaceHolder ID="NoAddressView" runat="server">No address set.</asp:PlaceHolder>
