<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Default, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="Carousel" Src="~/Templates/WineStore/Units/Placeable/Carousel.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="AboutUs" Src="~/Templates/WineStore/Units/Placeable/AboutUs.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="ContentBox" Src="~/Templates/WineStore/Units/Placeable/ContentBox.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="Newsletter" Src="~/Templates/WineStore/Units/Placeable/Newsletter.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="RecentReviews" Src="~/Templates/WineStore/Units/Placeable/RecentReviews.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="Advertises" Src="~/Templates/WineStore/Units/Placeable/Advertises.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:Carousel ID="CarouselControl" runat="server" />
    <WineStore:AboutUs ID="AboutUs" runat="server" />
    <WineStore:ContentBox ID="Deliveries" runat="server" PageLinkProperty="DeliveriesPageLink" />
    <WineStore:ContentBox ID="Corporate" runat="server" PageLinkProperty="CorporatePageLink" />
    <WineStore:Newsletter ID="Newsletter" runat="server" />
    <WineStore:RecentReviews ID="RecentReviewList" runat="server" />
    <WineStore:Advertises ID="AdvertiseList" runat="server" />
</asp:Content>
