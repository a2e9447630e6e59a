<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.DisplayTemplates.WineDetailTemplate, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="BreadCrumbs" Src="~/Templates/WineStore/Units/Static/BreadCrumbs.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="FacetedBrowsing" Src="~/Templates/WineStore/Units/Placeable/FacetedBrowsing.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="ProductDisplayModule" Src="~/Templates/WineStore/Units/Placeable/ProductDisplayModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="WineDetailTab" Src="~/Templates/WineStore/Units/Placeable/WineDetailTab.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="RegionModule" Src="~/Templates/WineStore/Units/Placeable/RegionModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="RecentlyViewedModule" Src="~/Templates/WineStore/Units/Placeable/RecentlyViewedModule.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="WineDetailAdvertises" Src="~/Templates/WineStore/Units/Placeable/WineDetailAdvertises.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="Newsletter" Src="~/Templates/WineStore/Units/Placeable/Newsletter.ascx" %>
<WineStore:BreadCrumbs ID="BreadCrumbs" runat="server" />
<WineStore:FacetedBrowsing ID="ProductSearchFilter" runat="server" />
<asp:Label ID="UnavaibleMessage" runat="server" Visible="false" />
<WineStore:ProductDisplayModule ID="ProductDisplayModule" runat="server" Entry='<%# Entry %>' CatalogNode='<%# Node %>' />
<WineStore:WineDetailTab ID="WineDetailTab" runat="server" Entry='<%# Entry %>' />
<WineStore:RegionModule ID="RegionModule" runat="server" />
<WineStore:RecentlyViewedModule ID="recentView" runat="server" CurrentProductCode='<%# Code %>' />
<WineStore:WineDetailAdvertises ID="WineDetailAdvertises" runat="server" />
<WineStore:Newsletter ID="Newsletter" runat="server" />
