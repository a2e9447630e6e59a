<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.ProductCompare, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<%@ Register TagPrefix="WineStore" TagName="BreadCrumbs" Src="~/Templates/WineStore/Units/Static/BreadCrumbs.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="WineCompareModule" Src="~/Templates/WineStore/Units/Placeable/WineCompareModule.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:BreadCrumbs ID="BreadCrumbs" runat="server" />
    <WineStore:WineCompareModule ID="wineCompare" runat="server" />
</asp:Content>
