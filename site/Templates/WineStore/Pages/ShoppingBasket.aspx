<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.ShoppingBasket, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="ShoppingBasketHeader" Src="~/Templates/WineStore/Units/Placeable/ShoppingBasketHeader.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="ShoppingBasketItemList" Src="~/Templates/WineStore/Units/Placeable/ShoppingBasketItemList.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="BasketPromotion" Src="~/Templates/WineStore/Units/Placeable/BasketPromotion.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="BasketSummary" Src="~/Templates/WineStore/Units/Placeable/BasketSummary.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="YouMayAlsoLike" Src="~/Templates/WineStore/Units/Placeable/YouMayAlsoLike.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:ShoppingBasketHeader ID="HeaderPanel" runat="server" />
    <WineStore:ShoppingBasketItemList ID="ItemListControl" runat="server" />
    <WineStore:BasketPromotion ID="PromotionControl" runat="server" />
    <WineStore:BasketSummary ID="SummaryControl" runat="server" />
    <asp:LinkButton ID="UpdateBasket" runat="server" Text="Update basket" />
    <asp:LinkButton ID="GotoCheckout" runat="server" Text="Go to checkout" />
    <WineStore:YouMayAlsoLike ID="YouMayAlsoLikeControl" runat="server" />
</asp:Content>
