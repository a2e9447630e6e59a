<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile.CreateMember, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/CompanyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="MemberAccount" Src="~/Templates/WineStore/Units/Placeable/CompanyProfile/MemberAccount.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:MemberAccount ID="MemberAccount" runat="server" />
</asp:Content>
