<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile.CompanyPage, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/CompanyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="CompanyDetails" Src="~/Templates/WineStore/Units/Placeable/CompanyProfile/CompanyPage/CompanyDetails.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="EditCompanyAccount" Src="~/Templates/WineStore/Units/Placeable/CompanyProfile/CompanyPage/EditCompanyAccount.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CompanyOrders" Src="~/Templates/WineStore/Units/Placeable/CompanyProfile/CompanyPage/CompanyOrders.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="LatestReviews" Src="~/Templates/WineStore/Units/Placeable/CompanyProfile/LatestReviews.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="MemberList" Src="~/Templates/WineStore/Units/Placeable/CompanyProfile/MemberList.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:CompanyDetails ID="CompanyDetails" runat="server" OnEditSettings="CompanyDetails_EditSettings" />
    <WineStore:EditCompanyAccount ID="EditCompanyAccountControl" runat="server" Visible="false"
        OnSaveSettings="EditCompanyAccountControl_SaveSettings" OnCancelSettings="EditCompanyAccountControl_CancelSettings" />
    <WineStore:CompanyOrders ID="OrdersControl" runat="server" />
    <WineStore:LatestReviews ID="LatestReviews" runat="server" />
    <WineStore:MemberList ID="MemberList" runat="server" />
</asp:Content>
