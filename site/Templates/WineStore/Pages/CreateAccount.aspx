<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CreateAccount, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <asp:CreateUserWizard ID="CreateUserForm" runat="server" ContinueDestinationPageUrl='<%# FinishDestinationPageUrl %>'
        OnCreatingUser="CreatingUser" OnCreatedUser="CreatedUser" OnCreateUserError="CreatedUserError">
        <WizardSteps>
            <asp:CreateUserWizardStep ID="CreateUserWizardStep1" runat="server">
                <ContentTemplate>
                    Title:
                    <select name="titleComboBox">
                        <option><%# Translate("/WineStore/register/titleMrsOption") %></option>
                        <option><%# Translate("/WineStore/register/titleMrOption") %></option>
                    </select><br />
                    First name: <asp:TextBox ID="FirstName" runat="server" /><br />
                    Last name: <asp:TextBox ID="LastName" runat="server" /><br />
                    User name: <asp:TextBox ID="UserName" runat="server" />
                    <asp:Label ID="lblUserNameDuplidatedError" runat="server" Visible="false" Text="This user name is taken." /><br />
                    E-mail: <asp:TextBox ID="Email" runat="server" />
                    <asp:CustomValidator ID="EmailValidator" runat="server" ValidationGroup="CreateUserForm" ControlToValidate="Email" ValidateEmptyText="true" OnServerValidate="EmailValid" Display="Dynamic" ErrorMessage="Invalid e-mail address" />
                    <asp:Label ID="lblEmailDuplicatedError" runat="server" Visible="false" Text="This e-mail address is taken." /><br />
                    Password: <asp:TextBox ID="Password" runat="server" TextMode="Password" />
                    <asp:CustomValidator ID="PasswordValidator" runat="server" ValidationGroup="CreateUserForm" ControlToValidate="Password" ValidateEmptyText="true" OnServerValidate="PasswordValid" Display="Dynamic" ErrorMessage='<%# PasswordFormatErrorMessage %>' />
                    <asp:Label ID="lblInvalidPasswordError" runat="server" Visible="false" />
                    <%# PasswordHint %><br />
                    <asp:CheckBox ID="newletterCheckBox" runat="server" Text="Subscribe to the newsletter" /><br />
                    <asp:CheckBox ID="TermAndConditionCheckBox" runat="server" />
                    <a href="<%# TermsAndConditionsPageUrl %>">I accept the terms and conditions</a>
                    <asp:CustomValidator ID="TermAndConditionValidator" runat="server" ValidationGroup="CreateUserForm" OnServerValidate="CheckboxChecked" Display="Dynamic" ErrorMessage="Please accept the terms and conditions" /><br />
                    <asp:Label ID="lblGeneralError" runat="server" Visible="false" />
                </ContentTemplate>
            </asp:CreateUserWizardStep>
            <asp:CompleteWizardStep ID="CompleteWizardStep1" runat="server" />
        </WizardSteps>
    </asp:CreateUserWizard>
</asp:Content>
