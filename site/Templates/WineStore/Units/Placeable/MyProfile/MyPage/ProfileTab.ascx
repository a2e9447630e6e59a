<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage.ProfileTab, EPiServer.Business.WineStore.UI" %>
<div class="recentReviews" data-service-url="<%: RecentReviewsServiceUrl %>" data-language="<%: CurrentPage.LanguageBranch %>" data-pending-text="<%: Translate("/WineStore/RecentReviews/Pending") %>" data-star-path="<%: ResolveUrl("~/Templates/WineStore/Scripts/images/") %>">
    <h2><%: Translate("/WineStore/Home/RecentReviews/FeedTitle") %></h2>
    <ul class="reviewList"></ul>
    <a href="#" class="viewAllReviews"><%: Translate("/WineStore/RecentReviews/ViewAll") %></a>
</div>
