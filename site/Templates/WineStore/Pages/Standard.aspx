<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.Standard, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <h1><%= Heading %></h1>
    <p><%= Server.HtmlEncode(CurrentPage["MainIntro"] as string) %></p>
    <%= CurrentPage["MainBody"] %>
</asp:Content>
