<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyCheckout, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="CompanyCheckoutWelcomeStep" Src="~/Templates/WineStore/Units/Placeable/CompanyCheckoutWelcomeStep.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CompanyCheckoutAddressStep" Src="~/Templates/WineStore/Units/Placeable/CompanyCheckoutAddressStep.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CompanyPaymentStep" Src="~/Templates/WineStore/Units/Placeable/CompanyPaymentStep.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CheckoutConfirmationStep" Src="~/Templates/WineStore/Units/Placeable/CheckoutConfirmationStep.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:CompanyCheckoutWelcomeStep ID="WelcomeStep" runat="server" />
    <WineStore:CompanyCheckoutAddressStep ID="AddressStep" runat="server" />
    <WineStore:CompanyPaymentStep ID="PaymentStep" runat="server" />
    <WineStore:CheckoutConfirmationStep ID="ConfirmationStep" runat="server" />
</asp:Content>
