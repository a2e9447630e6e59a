<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.CurrencyPicker, EPiServer.Business.WineStore.UI" %>
<asp:DropDownList ID="currencySelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="currencySelect_SelectedIndexChanged" />
<input type="hidden" id="hashTag" runat="server" />
