<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile.OrderDetail, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/MyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="OrderDetail" Src="~/Templates/WineStore/Units/Placeable/OrderDetail/OrderDetail.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <a href="<%= MyOrderPageUrl %>">Back to my orders</a>
    <WineStore:OrderDetail ID="OrderDetailModule" runat="server" />
</asp:Content>
