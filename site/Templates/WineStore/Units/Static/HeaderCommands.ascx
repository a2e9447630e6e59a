<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.HeaderCommands, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="LanguagePicker" Src="~/Templates/WineStore/Units/Static/LanguagePicker.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CurrencyPicker" Src="~/Templates/WineStore/Units/Static/CurrencyPicker.ascx" %>
<asp:LoginView ID="LoginViewControl" runat="server">
    <AnonymousTemplate>
        <a href="<%= LoginUrl %>">Log in</a>
        <a href="<%= CreateAccountURL %>">Create account</a>
    </AnonymousTemplate>
    <LoggedInTemplate>
        <%= ContactName %>
        <asp:LoginStatus runat="server" />
    </LoggedInTemplate>
</asp:LoginView>
<WineStore:LanguagePicker ID="languagePicker" runat="server" />
<WineStore:CurrencyPicker ID="currencyPicker" runat="server" />
