<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.WineDetailTab, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="EPiServer.Business.WineStore.Controllers" %>
<%@ Import Namespace="EPiServer.Business.WineStore.Objects" %>
<%@ Register TagPrefix="WineStore" TagName="RecentReviewsTab" Src="~/Templates/WineStore/Units/Placeable/RecentReviewsTab.ascx" %>
<asp:Literal ID="ReviewsTab" runat="server" Text="Reviews" />
<asp:Literal ID="FeaturesInTab" runat="server" Text="Features" Visible='<%# IsBundleOrPackage %>' />
<asp:Literal ID="AlsoLikeTab" runat="server" Text="You may also like" Visible='<%# IsYouMayAlsoLikeTabVisible %>' />
<% if (IsYouMayAlsoLikeTabVisible) { %><ul><% foreach (var item in new YouMayAlsoLikeController().GetAssociatedProducts(Entry.ID, MaxNumItemsToShow).Items ?? new AssociationItem[0]) { %><li><a href="<%: item.EntryLink %>"><%: item.DisplayName %></a></li><% } %></ul><% } %>
<% var accessories = new PersonalizationModuleController().GetAssociatedProducts(Entry.ID, MaxNumItemsToShow); if (accessories.IsSuccess) { %>Accessories<ul><% foreach (WouldLikeItem item in accessories.Items) { %><li><a href="<%: item.EntryLink %>"><%: item.DisplayName %></a> <%: item.SalePrice %></li><% } %></ul><% } %>
<WineStore:RecentReviewsTab ID="RecentReviewsTabControl" runat="server" />
