<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RecentReviewsTab, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AddReviewModule" Src="~/Templates/WineStore/Units/Placeable/AddReviewModule.ascx" %>
<WineStore:AddReviewModule ID="addReviewControl" runat="server" CatalogEntryId='<%# CatalogEntryId %>' />
