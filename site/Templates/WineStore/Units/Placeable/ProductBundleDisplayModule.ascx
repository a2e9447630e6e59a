<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ProductBundleDisplayModule, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="BuyModule" Src="~/Templates/WineStore/Units/Placeable/BuyModule.ascx" %>
<%@ Register TagPrefix="WineStore" Namespace="EPiServer.Business.WineStore.UI.Templates.WineStore.Units" Assembly="EPiServer.Business.WineStore.UI" %>
<h1><%# Entry == null ? string.Empty : Entry.Name %></h1>
<WineStore:AssetImage ID="PrimaryImage" runat="server" Entry='<%# Entry %>' />
<span class="rating<%# Entry == null ? string.Empty : Round05RatedValue %>">Rating: <%# Entry == null ? string.Empty : GetPercentageOfRating() %></span> (<%# Entry == null ? 0 : GetNumberOfVote() %> votes)
<asp:ListView ID="ProductAttributes" runat="server" EnableViewState="false">
    <LayoutTemplate><dl><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></dl></LayoutTemplate>
    <ItemTemplate><dt><%# Eval("Title") %></dt><dd><%# Eval("Value") %></dd></ItemTemplate>
</asp:ListView>
<WineStore:BuyModule ID="BuyModule" runat="server" Entry='<%# Entry %>' />
