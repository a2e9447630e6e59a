<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.PaymentMethodList, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="OptionalPaymentMethodList" Src="~/Templates/WineStore/Units/Placeable/OptionalPaymentMethodList.ascx" %>
<%@ Register TagPrefix="Mediachase" Namespace="Mediachase.Commerce.Website.Controls" Assembly="Mediachase.Commerce" %>
<div id="ErrorMessage" runat="server"></div>
<asp:ListView ID="PaymentOptionList" runat="server" DataKeyNames="SystemKeyword" OnItemDataBound="PaymentOptionList_ItemDataBound">
    <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
    <ItemTemplate>
        <div>
            <Mediachase:GlobalRadioButton ID="PaymentOption" runat="server" GroupName="PaymentOption" Text='<%# HtmlEncode(Eval("Name")) %>' />
            <asp:PlaceHolder ID="PaymentOptionHolder" runat="server" />
        </div>
    </ItemTemplate>
</asp:ListView>
<WineStore:OptionalPaymentMethodList ID="OptionalPaymentMethodList" runat="server" />
<asp:Button ID="SubmitButton" runat="server" Text="Place order" OnClick="SubmitButton_OnClick" />
<asp:Panel ID="OnSuccessResultScript" runat="server" Visible="false">
    <div class="orderResult" data-order-number="<%: OrderNumber %>" data-email-address="<%: EmailAddress %>">
    Order number: <%= OrderNumber %>
    E-mail: <%= EmailAddress %>
    </div>
</asp:Panel>
