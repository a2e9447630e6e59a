<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BasketPromotion, EPiServer.Business.WineStore.UI" %>
<asp:TextBox ID="PromotionCode" runat="server" />
<asp:LinkButton ID="ApplyPromotionButton" runat="server" />
<asp:Literal ID="PromotionMessage" runat="server" />
