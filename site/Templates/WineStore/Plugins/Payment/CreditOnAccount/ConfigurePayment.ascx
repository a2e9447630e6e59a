<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.Payment.CreditOnAccount.ConfigurePayment, EPiServer.Business.WineStore.Payment" %>
<asp:Literal ID="Literal1" runat="server" Text="Company payment method" />
<asp:CheckBox ID="IsCompanyPaymentMethod" runat="server" />
