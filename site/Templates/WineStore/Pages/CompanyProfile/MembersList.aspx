<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.CompanyProfile.MembersList, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/CompanyProfileNested.master" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
<script type="text/javascript" src="<%= ResolveUrl("~/Templates/WineStore/Scripts/jquery.memberslist.js") %>"></script>
<div class="membersList" data-service-url="<%= ProfileServiceUrl %>">
    <a href="<%= CompanyPage %>">Company page</a>
    <a href="<%= CreateMemberPageLink %>">New member</a>
    <asp:Repeater ID="MemberListRepeater" runat="server">
        <HeaderTemplate><table></HeaderTemplate>
        <ItemTemplate>
            <tr>
                <td><a href="<%# EPiServer.UriSupport.AddQueryString(EditContactPageLink, "contactid", Convert.ToString(Eval("PrimaryKeyId"))) %>"><%# Eval("FullName") %></a></td>
                <td><%# Eval("Email") %></td>
                <td><a href="#" class="unlinkMember" data-contact-id="<%# Eval("PrimaryKeyId") %>">Unlink</a></td>
            </tr>
        </ItemTemplate>
        <FooterTemplate></table></FooterTemplate>
    </asp:Repeater>
    <p class="message"></p>
</div>
</asp:Content>
