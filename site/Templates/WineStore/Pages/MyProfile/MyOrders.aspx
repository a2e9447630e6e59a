<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile.MyOrders, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/MyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="OrdersHistory" Src="~/Templates/WineStore/Units/Placeable/MyProfile/MyOrders/OrdersHistory.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:OrdersHistory ID="OrderHistory" runat="server" />
</asp:Content>
