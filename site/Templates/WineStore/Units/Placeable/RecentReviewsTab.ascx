<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentReviewsTab, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AddReviewModule" Src="~/Templates/WineStore/Units/Placeable/AddReviewModule.ascx" %>
<div class="recentReviews" data-service-url="<%: RecentReviewsServiceUrl %>" data-product-code="<%: CatalogEntryCode %>" data-expert-image="<%: ExpertReviewImageUrl %>" data-expert-text="<%: Translate("/WineStore/RecentReviews/Expert") %>" data-pending-text="<%: Translate("/WineStore/RecentReviews/Pending") %>" data-star-path="<%: ResolveUrl("~/Templates/WineStore/Scripts/images/") %>" data-delete-text="<%: Translate("/WineStore/RecentReviews/Delete") %>" data-report-text="<%: Translate("/WineStore/RecentReviews/Report") %>" data-report-prompt="<%: Translate("/WineStore/RecentReviews/ReportPrompt") %>">
    <ul class="reviewList"></ul>
    <a href="#" class="viewAllReviews"><%: Translate("/WineStore/RecentReviews/ViewAll") %></a>
</div>
<WineStore:AddReviewModule ID="addReviewControl" runat="server" CatalogEntryId='<%# CatalogEntryId %>' />
