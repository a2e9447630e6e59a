<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.AddReviewModule, EPiServer.Business.WineStore.UI" %>
<div class="addReview" data-rating-url="<%: ProductRatingServiceUrl %>" data-comment-url="<%: ProductCommentServiceUrl %>" data-entry-id="<%= CatalogEntryId %>" data-page-id="<%= PageId %>" data-rated="<%= Rated ? "true" : "false" %>" data-star-path="<%: ResolveUrl("~/Templates/WineStore/Scripts/images/") %>" data-votes-text="<%: Translate("/WineStore/RecentReviews/Votes") %>" data-failed-text="<%: Translate("/WineStore/RecentReviews/Error/PostFailed") %>">
    <span class="ratingStars"></span> <span class="ratingVotes"></span>
<% if (CurrentUser != null) { %>
    <a href="#" class="writeReview"><%: Translate("/WineStore/RecentReviews/WriteReview") %></a>
    <div class="reviewForm" style="display: none" title="<%: Translate("/WineStore/RecentReviews/WriteReview") %>">
        <label><%: Translate("/WineStore/RecentReviews/Title") %> <input type="text" name="reviewHeader" /></label>
        <label><%: Translate("/WineStore/RecentReviews/Review") %> <textarea name="reviewBody" rows="5" cols="30"></textarea></label>
        <input type="button" class="postReview" value="<%: Translate("/WineStore/RecentReviews/Post") %>" />
        <p class="reviewMessage"></p>
    </div>
<% } %>
</div>
