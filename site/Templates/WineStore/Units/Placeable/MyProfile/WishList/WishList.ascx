<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.WishList.WishList, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="System.Collections.Generic" %>
<asp:Repeater ID="WishListItems" runat="server">
    <ItemTemplate>
        <div>
            <img src="<%# Eval("Image") %>" alt="" />
            <a href="<%# Eval("ProductPageLink") %>"><%# Eval("Name") %></a>
            <span class="rating<%# Eval("Rating") %>"></span>
            <%# Eval("ListPrice") %> <%# Eval("DiscountPrice") %> <%# Eval("SaveInformation") %>
            <%# string.Join(", ", (IEnumerable<string>)Eval("Promotions") ?? new string[0]) %>
            <asp:LinkButton runat="server" Text="Remove" CommandName="<%# RemoveCommandName %>" CommandArgument='<%# Eval("LineItemId") %>' />
        </div>
    </ItemTemplate>
</asp:Repeater>
<asp:Literal ID="EmptyMessage" runat="server" />
