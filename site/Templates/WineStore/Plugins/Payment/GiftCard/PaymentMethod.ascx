<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.Payment.GiftCard.PaymentMethod, EPiServer.Business.WineStore.Payment" %>
Card number: <asp:TextBox ID="CardNumber" runat="server" />
<asp:RequiredFieldValidator ID="CCRequiredValidator" runat="server" ControlToValidate="CardNumber" ValidationGroup="GiftCard" Display="Dynamic" ErrorMessage="Required" />
Security code: <asp:TextBox ID="CardCSC" runat="server" />
<asp:RequiredFieldValidator ID="CIDValidator" runat="server" ControlToValidate="CardCSC" ValidationGroup="GiftCard" Display="Dynamic" ErrorMessage="Required" />
