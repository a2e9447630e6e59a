<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage.Profile, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AccountInfo" Src="~/Templates/WineStore/Units/Placeable/MyProfile/MyPage/AccountInfo.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="ProfileTab" Src="~/Templates/WineStore/Units/Placeable/MyProfile/MyPage/ProfileTab.ascx" %>
<WineStore:AccountInfo ID="AccountInfo" runat="server" />
<WineStore:ProfileTab ID="ProfileTab" runat="server" />
