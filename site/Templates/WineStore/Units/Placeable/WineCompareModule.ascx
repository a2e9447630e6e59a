<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.WineCompareModule, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="Mediachase.Commerce.Catalog.Objects" %>
<%@ Import Namespace="Mediachase.Commerce.Website.Helpers" %>
<%@ Import Namespace="EPiServer.Business.WineStore.Extensions" %>
<script type="text/javascript" src="<%= ResolveUrl("~/Templates/WineStore/Scripts/jquery.compare.js") %>"></script>
<asp:Panel ID="EmptyPanel" runat="server">No products to compare.</asp:Panel>
<asp:Panel ID="CompareProductsPanel" runat="server">
    <asp:Repeater ID="CompareGroupsRepeater" runat="server">
        <HeaderTemplate><ul></HeaderTemplate>
        <ItemTemplate>
            <li id="liCompareGroup" runat="server"><asp:HyperLink ID="CompareGroup" runat="server" /><asp:Label ID="labelCompareGroup" runat="server" /></li>
        </ItemTemplate>
        <FooterTemplate></ul></FooterTemplate>
    </asp:Repeater>
    <table>
        <tr>
            <th></th>
            <asp:Repeater ID="RepeaterProductImage" runat="server">
                <ItemTemplate><td><img src="<%# ((Entry)Container.DataItem).GetThumbnailImageLink() %>" alt="" /></td></ItemTemplate>
            </asp:Repeater>
        </tr>
        <tr>
            <th></th>
            <asp:Repeater ID="RepeaterProductSummary" runat="server">
                <ItemTemplate>
                    <td>
                        <a href="<%# EPiServer.UriSupport.ResolveUrlBySettings(StoreHelper.GetEntryUrl((Entry)Container.DataItem)) %>"><%# StoreHelper.GetEntryDisplayName((Entry)Container.DataItem) %></a>
                        Rating: <%# GetRate(((Entry)Container.DataItem).ID) %>
                        <asp:LinkButton runat="server" Text="Remove" OnCommand="removeButton_Command" CommandArgument='<%# ((Entry)Container.DataItem).CatalogEntryId + ";" + CurrentMetaClassName %>' />
                    </td>
                </ItemTemplate>
            </asp:Repeater>
        </tr>
        <tr>
            <th></th>
            <asp:Repeater ID="RepeaterProductPrice" runat="server">
                <ItemTemplate><td><%# (StoreHelper.GetSalePrice((Entry)Container.DataItem, 1) ?? new Price()).FormattedPrice %></td></ItemTemplate>
            </asp:Repeater>
        </tr>
        <tr>
            <th></th>
            <asp:Repeater ID="RepeaterProductDescription" runat="server">
                <ItemTemplate><td><%# GetProductDescription((Entry)Container.DataItem) %></td></ItemTemplate>
            </asp:Repeater>
        </tr>
        <tr>
            <th></th>
            <asp:Repeater ID="RepeaterProductQuantity" runat="server">
                <ItemTemplate>
                    <td data-code="<%# ((Entry)Container.DataItem).ID %>" data-cart-service-url="<%# CartServiceUrl %>">
                        <asp:DropDownList ID="ProductQuantity" runat="server" />
                        <asp:HyperLink ID="AddToBasket" runat="server" Text="Add to basket" />
                        <a href="#" class="addtowishlist"><%# Translate("/WineStore/ProductList/AddToWishList") %></a>
                        <a href="<%# MyWishListPageUrl %>" class="wishlistlink" style="display: none"><%# Translate("/WineStore/ProductList/InWishList") %></a>
                    </td>
                </ItemTemplate>
            </asp:Repeater>
        </tr>
        <asp:Repeater ID="RepeaterProductDetail" runat="server">
            <ItemTemplate>
                <tr class="<%# GetRowClassName(Container.DataItem, Container.ItemIndex) %>">
                    <th><%# Eval("Title") %></th>
                    <asp:Repeater runat="server" DataSource='<%# Eval("Attributes") %>'>
                        <ItemTemplate><td><%# Container.DataItem %></td></ItemTemplate>
                    </asp:Repeater>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:LinkButton ID="ClearCompareButton" runat="server" Text="Clear" OnClick="ClearCompareButton_Click" />
</asp:Panel>
