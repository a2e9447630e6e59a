<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.FooterLogo, EPiServer.Business.WineStore.UI" %>
<asp:HyperLink ID="LogoImageLink" runat="server" Visible="false" />
