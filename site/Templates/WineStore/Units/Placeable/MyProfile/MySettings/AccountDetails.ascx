<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MySettings.AccountDetails, EPiServer.Business.WineStore.UI" %>
Title: <asp:DropDownList ID="TitleDropDownList" runat="server" />
<asp:CustomValidator ID="TitleCustomValidator" runat="server" Display="Dynamic" /><br />
First name: <asp:TextBox ID="FirstNameText" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFirstName" runat="server" ControlToValidate="FirstNameText" Display="Dynamic" ErrorMessage="Required" />
<asp:RegularExpressionValidator ID="FirstNameHtmlAndScriptAreNotAllowed" runat="server" ControlToValidate="FirstNameText" ValidationExpression="[^\x3C\x3E]*" Display="Dynamic" ErrorMessage="HTML is not allowed" /><br />
Last name: <asp:TextBox ID="LastNameText" runat="server" />
<asp:RequiredFieldValidator ID="RequiredLastName" runat="server" ControlToValidate="LastNameText" Display="Dynamic" ErrorMessage="Required" />
<asp:RegularExpressionValidator ID="LastNameHtmlAndScriptAreNotAllowed" runat="server" ControlToValidate="LastNameText" ValidationExpression="[^\x3C\x3E]*" Display="Dynamic" ErrorMessage="HTML is not allowed" /><br />
E-mail: <asp:TextBox ID="EmailText" runat="server" />
<asp:RequiredFieldValidator ID="RequiredEmail" runat="server" ControlToValidate="EmailText" Display="Dynamic" ErrorMessage="Required" />
<asp:CustomValidator ID="EmailCustomValidator" runat="server" Display="Dynamic" /><br />
<input type="checkbox" id="ChangePasswordOption" runat="server" /> Change password<br />
Current password: <asp:TextBox ID="CurrentPasswordText" runat="server" TextMode="Password" />
<asp:CustomValidator ID="CurrentPasswordCustomValidator" runat="server" Display="Dynamic" /><br />
New password: <asp:TextBox ID="PasswordText" runat="server" TextMode="Password" />
<asp:CustomValidator ID="PasswordCustomValidator" runat="server" Display="Dynamic" /><br />
Confirm password: <asp:TextBox ID="ConfirmPasswordText" runat="server" TextMode="Password" />
<asp:CustomValidator ID="ConfirmPasswordCustomValidator" runat="server" Display="Dynamic" />
