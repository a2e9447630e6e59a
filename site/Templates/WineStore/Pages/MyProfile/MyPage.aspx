<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile.MyPage, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/MyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="WishList" Src="~/Templates/WineStore/Units/Placeable/MyProfile/WishList/WishList.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="Profile" Src="~/Templates/WineStore/Units/Placeable/MyProfile/MyPage/Profile.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:Profile ID="ProfileControl" runat="server" />
    <WineStore:WishList ID="WishListItemList" runat="server" />
</asp:Content>
