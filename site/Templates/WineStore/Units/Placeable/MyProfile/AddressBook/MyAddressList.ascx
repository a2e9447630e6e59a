<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.AddressBook.MyAddressList, EPiServer.Business.WineStore.UI" %>
<asp:ListView ID="AddressItemList" runat="server" DataKeyNames="AddressId">
    <LayoutTemplate><table><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></table></LayoutTemplate>
    <ItemTemplate>
        <tr>
            <td><%# GetHtmlEncodedString(Eval("Name")) %></td>
            <td><%# GetHtmlEncodedString(Eval("FirstName")) %> <%# GetHtmlEncodedString(Eval("LastName")) %></td>
            <td><%# GetHtmlEncodedString(Eval("Line1")) %>, <%# GetHtmlEncodedString(Eval("PostalCode")) %> <%# GetHtmlEncodedString(Eval("City")) %>, <%# GetCountryName(Eval("CountryCode")) %></td>
            <td><a href="#" class="editAddress" data-address-id="<%# Eval("AddressId") %>">Edit</a> <asp:LinkButton runat="server" Text="Delete" CommandName="Delete" /></td>
        </tr>
    </ItemTemplate>
</asp:ListView>
