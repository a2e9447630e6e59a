<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.AddNewAddressButton, EPiServer.Business.WineStore.UI" %>
<input type="button" class="addNewAddress" value="Add a new address" />
