<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.HeaderModule, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="Logo" Src="~/Templates/WineStore/Units/Static/Logo.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="LocalStore" Src="~/Templates/WineStore/Units/Static/LocalStore.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="HeaderCommands" Src="~/Templates/WineStore/Units/Static/HeaderCommands.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="Basket" Src="~/Templates/WineStore/Units/Static/Basket.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="MainMenu" Src="~/Templates/WineStore/Units/Static/MainMenu.ascx" %>
<WineStore:Logo ID="logo" runat="server" />
<WineStore:LocalStore ID="localStore" runat="server" />
<WineStore:HeaderCommands ID="headerCommands" runat="server" />
<WineStore:Basket ID="basket" runat="server" />
<WineStore:MainMenu ID="MainMenu" runat="server" />
