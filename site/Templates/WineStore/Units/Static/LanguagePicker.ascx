<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.LanguagePicker, EPiServer.Business.WineStore.UI" %>
<asp:DropDownList ID="languageList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="languageList_SelectedIndexChanged" />
<input type="hidden" id="hashTag" runat="server" />
