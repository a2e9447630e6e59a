<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.Captcha, EPiServer.Business.WineStore.UI" %>
<form id="form1" runat="server"></form>
