<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.MyProfile.AddressBook, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/MyProfileNested.master" %>
<%@ Register TagPrefix="WineStore" TagName="AddNewAddressButton" Src="~/Templates/WineStore/Units/Placeable/MyProfile/AddressBook/AddNewAddressButton.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="DefaultAddress" Src="~/Templates/WineStore/Units/Placeable/MyProfile/AddressBook/DefaultAddress.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="MyAddressList" Src="~/Templates/WineStore/Units/Placeable/MyProfile/AddressBook/MyAddressList.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="UserAddressForm" Src="~/Templates/WineStore/Units/Placeable/MyProfile/AddressBook/UserAddressForm.ascx" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
<div class="addressBook" data-service-url="<%= ServiceUrl %>" data-reload="<%: PostbackEventToReloadMyAddressList %>">
    <WineStore:AddNewAddressButton ID="AddNewAddressButtonControl" runat="server" />
    <WineStore:DefaultAddress ID="DefaultBillingAddressControl" runat="server" />
    <WineStore:DefaultAddress ID="DefaultShippingAddressControl" runat="server" />
    <WineStore:MyAddressList ID="MyAddressList" runat="server" />
    <div id="UserAddressFormContainer" runat="server">
        <WineStore:UserAddressForm ID="UserAddressForm" runat="server" />
    </div>
</div>
</asp:Content>
