<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings.ProfileDetails, EPiServer.Business.WineStore.UI" %>
<input type="checkbox" id="ReceiveNewsletterOption" runat="server" /> Receive the newsletter<br />
<input type="checkbox" id="ReceiveOffersOption" runat="server" /> Receive offers from third parties
