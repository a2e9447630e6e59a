<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutAddress.AddressForm, EPiServer.Business.WineStore.UI" %>
<div class="addressForm">
    <input type="hidden" data-field="AddressId" />
    Name of the address: <input type="text" data-field="Title" /> <span class="error" data-error-for="Title"></span><br />
    First name: <input type="text" data-field="FirstName" /> <span class="error" data-error-for="FirstName"></span><br />
    Last name: <input type="text" data-field="LastName" /> <span class="error" data-error-for="LastName"></span><br />
    Company: <input type="text" data-field="Company" /><br />
    E-mail: <input type="text" data-field="Email" /> <span class="error" data-error-for="Email"></span><br />
    Phone: <input type="text" data-field="PhoneNumber" /> <span class="error" data-error-for="PhoneNumber"></span><br />
    Address: <input type="text" data-field="Line1" /> <span class="error" data-error-for="Line1"></span><br />
    <input type="text" data-field="Line2" /><br />
    Postal code: <input type="text" data-field="PostalCode" /> <span class="error" data-error-for="PostalCode"></span><br />
    Town: <input type="text" data-field="Town" /> <span class="error" data-error-for="Town"></span><br />
    County: <input type="text" data-field="County" /><br />
    Country: <asp:DropDownList ID="CountryList" runat="server" data-field="CountryCode" /> <span class="error" data-error-for="CountryCode"></span>
</div>
