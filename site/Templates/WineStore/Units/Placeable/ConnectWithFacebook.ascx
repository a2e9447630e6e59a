<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ConnectWithFacebook, EPiServer.Business.WineStore.UI" %>
<div id="connectWithFacebook" runat="server">
    <asp:HiddenField ID="hidConnectData" runat="server" OnValueChanged="hidConnectData_ValueChanged" />
</div>
