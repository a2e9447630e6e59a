<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.WineDetailTab, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="RecentReviewsTab" Src="~/Templates/WineStore/Units/Placeable/RecentReviewsTab.ascx" %>
<asp:Literal ID="ReviewsTab" runat="server" Text="Reviews" />
<asp:Literal ID="FeaturesInTab" runat="server" Text="Features" Visible='<%# IsBundleOrPackage %>' />
<asp:Literal ID="AlsoLikeTab" runat="server" Text="You may also like" Visible='<%# IsYouMayAlsoLikeTabVisible %>' />
<WineStore:RecentReviewsTab ID="RecentReviewsTabControl" runat="server" />
