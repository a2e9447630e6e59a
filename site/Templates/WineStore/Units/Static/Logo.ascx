<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.Logo, EPiServer.Business.WineStore.UI" %>
<asp:HyperLink ID="Logotype" runat="server" />
