<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Carousel, EPiServer.Business.WineStore.UI" %>
<asp:Panel ID="CarouselContainer" runat="server" />
