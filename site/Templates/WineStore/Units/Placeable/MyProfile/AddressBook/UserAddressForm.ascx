<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.UserAddressForm, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="AddressForm" Src="~/Templates/WineStore/Units/Placeable/CheckoutAddress/AddressForm.ascx" %>
<div class="userAddressForm" style="display: none">
    <WineStore:AddressForm ID="AddressForm" runat="server" />
    <label><input type="checkbox" class="isDefaultBillingAddress" /> <%= Translate("/WineStore/MyProfile/AddressBook/DefaultBillingHeading") %></label><br />
    <label><input type="checkbox" class="isDefaultShippingAddress" /> <%= Translate("/WineStore/MyProfile/AddressBook/DefaultShippingHeading") %></label><br />
    <input type="button" class="saveAddress" value="Save" />
    <input type="button" class="cancelAddress" value="Cancel" />
</div>
