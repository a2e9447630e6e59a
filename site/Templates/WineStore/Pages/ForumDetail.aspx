<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.ForumDetail, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <% var currentPage = EPiServer.DataFactory.Instance.GetPage(new EPiServer.Core.PageReference(int.Parse(Request.QueryString["id"]))); %>
    <h1><%= currentPage["Heading"] as string ?? currentPage.PageName %></h1>
    <p><%= Server.HtmlEncode(currentPage["MainIntro"] as string) %></p>
    <%= currentPage["MainBody"] %>
</asp:Content>
