<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile.MySettings, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/MyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="AccountDetails" Src="~/Templates/WineStore/Units/Placeable/MyProfile/MySettings/AccountDetails.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="ProfileDetails" Src="~/Templates/WineStore/Units/Placeable/MyProfile/MySettings/ProfileDetails.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <WineStore:AccountDetails ID="AccountDetailsControl" runat="server" />
    <WineStore:ProfileDetails ID="ProfileDetailsControl" runat="server" />
    <asp:LinkButton ID="SaveCommand" runat="server" Text="Save" />
    <asp:LinkButton ID="CancelCommand" runat="server" Text="Cancel" CausesValidation="false" />
</asp:Content>
