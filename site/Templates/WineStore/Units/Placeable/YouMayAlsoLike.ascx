<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.YouMayAlsoLike, EPiServer.Business.WineStore.UI" %>
<h2>You may also like</h2>
<asp:Repeater ID="CrossSellList" runat="server">
    <ItemTemplate>
        <div>
            <img src="<%# Eval("ImageLink") %>" alt="" />
            <a href="<%# Eval("EntryLink") %>"><%# Eval("DisplayName") %></a>
            <%# Eval("ShortDescription") %>
            <asp:LinkButton runat="server" Text="Add to basket" CommandName="AddToBasket" CommandArgument='<%# Eval("ProductCode") %>' />
        </div>
    </ItemTemplate>
</asp:Repeater>
