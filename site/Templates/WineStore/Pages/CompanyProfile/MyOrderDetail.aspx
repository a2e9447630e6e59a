<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile.CompanyOrderDetail, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/CompanyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="OrderDetail" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/OrderDetail.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <a href="<%= CompanyPage %>">Back to the company page</a>
    <WineStore:OrderDetail ID="OrderDetailModule" runat="server" IsCompanyOrderDetailPage="true" />
</asp:Content>
