<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.WishList.WishList, EPiServer.Business.WineStore.UI" %>
<asp:Repeater ID="WishListItems" runat="server">
    <ItemTemplate>
        <div>
            <img src="<%# Eval("Image") %>" alt="" />
            <a href="<%# Eval("ProductPageLink") %>"><%# Eval("Name") %></a>
            <%# Eval("ListPrice") %> <%# Eval("DiscountPrice") %>
            <asp:LinkButton runat="server" Text="Remove" CommandName="Remove" CommandArgument='<%# Eval("LineItemId") %>' />
        </div>
    </ItemTemplate>
</asp:Repeater>
<asp:Literal ID="EmptyMessage" runat="server" />
