<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage.CompanyDetails, EPiServer.Business.WineStore.UI" %>
Company: <%= CompanyName %><br />
Business category: <%= BusinessCategory %><br />
<asp:Button ID="EditButton" runat="server" Text="Edit" />
