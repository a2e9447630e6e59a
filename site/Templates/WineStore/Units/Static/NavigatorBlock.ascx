<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.NavigatorBlock, EPiServer.Business.WineStore.UI" %>
<div id="FooterContainer" runat="server"></div>
