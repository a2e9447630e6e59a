<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CheckoutWelcomeStep, EPiServer.Business.WineStore.UI" %>
<h2>Welcome</h2>
<asp:HyperLink ID="LoginLink" runat="server" Text="Log in" />
<asp:HyperLink ID="CreateAccountLink" runat="server" Text="Create account" />
