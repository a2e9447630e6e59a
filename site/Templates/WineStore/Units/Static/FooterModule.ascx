<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.FooterModule, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="NavigatorBlock" Src="~/Templates/WineStore/Units/Static/NavigatorBlock.ascx" %>
<%@ Register TagPrefix="WineStore" TagName="CopyRight" Src="~/Templates/WineStore/Units/Static/CopyRight.ascx" %>
<WineStore:NavigatorBlock ID="footerNavigatorBlock" runat="server" />
<WineStore:CopyRight ID="copyRight" runat="server" />
