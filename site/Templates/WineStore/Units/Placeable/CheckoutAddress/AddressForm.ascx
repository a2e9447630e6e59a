<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddressForm, EPiServer.Business.WineStore.UI" %>
<asp:DropDownList ID="CountryList" runat="server" />
