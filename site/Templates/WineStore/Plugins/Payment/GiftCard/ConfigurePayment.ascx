<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.Payment.GiftCard.ConfigurePayment, EPiServer.Business.WineStore.Payment" %>
<asp:Literal ID="Literal1" runat="server" Text="Optional payment method" />
<asp:CheckBox ID="IsOptional" runat="server" />
