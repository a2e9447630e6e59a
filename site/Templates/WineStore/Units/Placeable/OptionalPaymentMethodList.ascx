<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.OptionalPaymentMethodList, EPiServer.Business.WineStore.UI" %>
<asp:ListView ID="OptionalPaymentOptionList" runat="server" DataKeyNames="SystemKeyword" OnItemDataBound="OptionalPaymentOptionList_ItemDataBound">
    <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
    <ItemTemplate>
        <div>
            <asp:CheckBox ID="PaymentOptionCheckBox" runat="server" Text='<%# Eval("Name") %>' />
            <asp:PlaceHolder ID="PaymentOptionHolder" runat="server" />
        </div>
    </ItemTemplate>
</asp:ListView>
Paid: <asp:Label ID="PayByGiftCardString" runat="server" />
Remaining: <asp:Label ID="RemainToPayString" runat="server" />
<asp:LinkButton ID="UpdateRemainingCost" runat="server" Text="Update" OnClick="UpdateRemainingCost_Click" />
