<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.ConnectWithFacebook, EPiServer.Business.WineStore.UI" %>
<div id="connectWithFacebook" runat="server">
    <script type="text/javascript" src="/Templates/WineStore/Scripts/facebook.sdk.js"></script>
    <div class="connectWithFacebook" data-app-id="<%: FacebookAppId %>">
        <asp:HiddenField ID="hidConnectData" runat="server" OnValueChanged="hidConnectData_ValueChanged" />
        <input type="button" class="facebookLogin" value="Log in with Facebook" />
    </div>
</div>
