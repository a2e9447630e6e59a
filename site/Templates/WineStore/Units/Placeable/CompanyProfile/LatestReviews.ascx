<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.LatestReviews, EPiServer.Business.WineStore.UI" %>
<div class="companyLatestReviews" data-service-url="<%= CompanyProfileReviewsServiceUrl %>" data-language-code="<%: CurrentPage.LanguageBranch %>">
    <h2>Latest reviews</h2>
    <ul></ul>
</div>
