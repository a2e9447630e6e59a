<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddAddress, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AddressForm" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddressForm.ascx" %>
<WineStore:AddressForm ID="AddressForm" runat="server" />
