<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.Payment.CreditOnAccount.PaymentMethod, EPiServer.Business.WineStore.Payment" %>
<asp:Literal ID="Message" runat="server" Text="Credit on account" />
