<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RegionModule, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="Mediachase" Namespace="Mediachase.Commerce.Website.Controls" Assembly="Mediachase.Commerce" %>
<h2><%= RegionName %></h2>
<Mediachase:MetaImage ID="PrimaryImage" runat="server" ImageUrl='<%# RegionImages == null || RegionImages.Image.Length == 0 ? string.Empty : RegionImages.Image[0].Url %>' />
<%= RegionDescription %>
<div class="regionComments" data-service-url="<%= ServiceUrl %>" data-node-id="<%= CatalogNodeId %>" data-entity-type="<%= (int)EntityType %>" data-report-prompt="<%: Translate("/WineStore/RecentReviews/ReportPrompt") %>">
    <h3><%: Translate("/WineStore/Home/RecentReviews/FeedTitle") %></h3>
    <ul></ul>
</div>
<script id="regionCommentTemplate" type="text/x-jquery-tmpl">
    <li><a href="${ProductPageLink}">${PageName}</a> <strong>${Header}</strong> {{html HtmlBody}} <span>${AuthorName}, ${PostdateString}</span>
        {{if WineStore.CurrentUserProfile.ID}}{{if AuthorId == WineStore.CurrentUserProfile.ID}}<a href="#" class="deleteComment"><%: Translate("/WineStore/RecentReviews/Delete") %></a>{{else}}<a href="#" class="reportComment"><%: Translate("/WineStore/RecentReviews/Report") %></a>{{/if}}{{/if}}</li>
</script>
