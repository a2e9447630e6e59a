<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile.MembersList, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/CompanyProfileNested.master" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <a href="<%= CompanyPage %>">Company page</a>
    <a href="<%= CreateMemberPageLink %>">New member</a>
    <asp:Repeater ID="MemberListRepeater" runat="server">
        <HeaderTemplate><table></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><a href="<%# EPiServer.UriSupport.AddQueryString(EditContactPageLink, "contactid", Convert.ToString(Eval("PrimaryKeyId"))) %>"><%# Eval("FullName") %></a></td>
                <td><%# Eval("Email") %></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
</asp:Content>
