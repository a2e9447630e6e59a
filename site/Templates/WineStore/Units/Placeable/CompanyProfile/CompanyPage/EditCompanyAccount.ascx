<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage.EditCompanyAccount, EPiServer.Business.WineStore.UI" %>
Company: <asp:TextBox ID="CompanyNameText" runat="server" /><br />
Business category: <asp:TextBox ID="BusinessCategoryText" runat="server" /><br />
<asp:Literal ID="ErrorMessage" runat="server" />
<asp:Button ID="SaveButton" runat="server" Text="Save" />
<asp:Button ID="CancelButton" runat="server" Text="Cancel" />
