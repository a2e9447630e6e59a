<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BasketItem, EPiServer.Business.WineStore.UI" %>
<asp:HyperLink ID="EntryLink" runat="server" Text='<%# GetLineItemDisplayName(LineItem) %>' />
