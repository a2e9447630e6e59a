<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.Listing, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="FacetedBrowsing" Src="~/Templates/WineStore/Units/Placeable/FacetedBrowsing.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="Newsletter" Src="~/Templates/WineStore/Units/Placeable/Newsletter.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="BreadCrumbs" Src="~/Templates/WineStore/Units/Static/BreadCrumbs.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="SearchResultsModule" Src="~/Templates/WineStore/Units/Placeable/SearchResultsModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="RecentlyViewedModule" Src="~/Templates/WineStore/Units/Placeable/RecentlyViewedModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="RecentReviews" Src="~/Templates/WineStore/Units/Placeable/RecentReviews.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:BreadCrumbs ID="BreadCrumbs" runat="server" />
    <WineStore:FacetedBrowsing ID="ProductSearchFilter" runat="server" />
    <WineStore:SearchResultsModule ID="searchResultControl" runat="server" />
    <WineStore:RecentlyViewedModule ID="recentView" runat="server" />
    <WineStore:RecentReviews ID="recentReviewList" runat="server" />
    <WineStore:Newsletter ID="Newsletter" runat="server" />
    <%= BottomAdvertise %>
</asp:Content>
