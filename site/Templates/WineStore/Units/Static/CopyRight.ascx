<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.CopyRight, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="FooterLogo" Src="~/Templates/WineStore/Units/Static/FooterLogo.ascx" %>
<WineStore:FooterLogo ID="footerLogo" runat="server" />
<%= CopyRightText %>
