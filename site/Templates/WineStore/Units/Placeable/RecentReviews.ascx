<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentReviews, EPiServer.Business.WineStore.UI" %>
<asp:Repeater ID="RecentReviewList" runat="server">
    <ItemTemplate>
        <div>
            <img src="<%# GetProductImageLink(Container) %>" alt="" />
            <a href="<%# GetProductPageLink(Container) %>"><%# GetProductName(Container) %></a>
            Rating: <%# GetProductRating(Container) %>
            <%# IsPending(Container) ? "(pending)" : string.Empty %>
            <%# GetCommentBody(Container) %>
        </div>
    </ItemTemplate>
</asp:Repeater>
<asp:PlaceHolder ID="EmptyReviewList" runat="server">No reviews yet.</asp:PlaceHolder>
