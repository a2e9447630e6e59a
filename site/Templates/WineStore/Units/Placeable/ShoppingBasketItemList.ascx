<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ShoppingBasketItemList, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="BasketItem" Src="~/Templates/WineStore/Units/Placeable/BasketItem.ascx" %>
<%@ Import Namespace="Mediachase.Commerce.Orders" %>
<%@ Import Namespace="Mediachase.Commerce.Shared" %>
<%@ Import Namespace="Mediachase.Commerce.Website" %>
<asp:Repeater ID="ItemList" runat="server">
    <HeaderTemplate><table></HeaderTemplate>
    <ItemTemplate>
        <tr>
            <td><WineStore:BasketItem ID="Item" runat="server" LineItem='<%# (LineItem)Container.DataItem %>' /></td>
            <td><%# CurrencyFormatter.FormatCurrency(((LineItem)Container.DataItem).ListPrice, SiteContext.Current.CurrencyCode) %></td>
            <td><asp:TextBox ID="Quantity" runat="server" Text='<%# string.Format("{0:0}", Eval("Quantity")) %>' />
                <asp:HiddenField ID="LineItemCode" runat="server" Value='<%# Eval("CatalogEntryId") %>' /></td>
            <td><%# GetFormattedItemDiscount((LineItem)Container.DataItem) %></td>
            <td><asp:LinkButton runat="server" Text="Remove" CommandName="Remove" CommandArgument='<%# Eval("CatalogEntryId") %>' /></td>
        </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
