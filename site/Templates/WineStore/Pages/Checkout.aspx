<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.Checkout, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="CheckoutWelcomeStep" Src="~/Templates/WineStore/Units/Placeable/CheckoutWelcomeStep.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CheckoutAddressStep" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddressStep.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CheckoutPaymentStep" Src="~/Templates/WineStore/Units/Placeable/CheckoutPaymentStep.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CheckoutConfirmationStep" Src="~/Templates/WineStore/Units/Placeable/CheckoutConfirmationStep.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:CheckoutWelcomeStep ID="WelcomeStep" runat="server" />
    <WineStore:CheckoutAddressStep ID="AddressStep" runat="server" />
    <WineStore:CheckoutPaymentStep ID="PaymentStep" runat="server" />
    <WineStore:CheckoutConfirmationStep ID="ConfirmationStep" runat="server" />
</asp:Content>
