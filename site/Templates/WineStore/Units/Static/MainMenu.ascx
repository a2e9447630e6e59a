<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static.MainMenu, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="QuickSearch" Src="~/Templates/WineStore/Units/Static/QuickSearch.ascx" %>
<asp:Repeater ID="MenuContainer" runat="server" OnItemDataBound="Menu_OnItemDataBound">
    <HeaderTemplate><ul></HeaderTemplate>
    <ItemTemplate>
        <li id="PageItem" runat="server">
            <asp:HyperLink ID="lnkMainMenuItem" runat="server" NavigateUrl='<%# Eval("LinkURL") %>' Text='<%# Eval("PageName") %>' />
            <div id="divSub" runat="server" visible="false">
                <ul>
                <asp:Repeater ID="ColumnContainer" runat="server" OnItemDataBound="ColumnContainer_OnItemDataBound">
                    <ItemTemplate>
                        <li>
                            <asp:HyperLink runat="server" NavigateUrl='<%# Eval("LinkURL") %>' Text='<%# Eval("PageName") %>' />
                            <asp:Repeater ID="ItemContainer" runat="server">
                                <HeaderTemplate><ul></HeaderTemplate>
                                <ItemTemplate>
                                    <li><asp:HyperLink runat="server" NavigateUrl='<%# Eval("LinkURL") %>' Text='<%# Eval("PageName") %>' /></li>
                                </ItemTemplate>
                                <FooterTemplate></ul></FooterTemplate>
                            </asp:Repeater>
                        </li>
                    </ItemTemplate>
                </asp:Repeater>
                </ul>
            </div>
        </li>
    </ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<WineStore:QuickSearch ID="QuickSearch" runat="server" MaxNumberOfItem="15" ItemMaxLength="30" />
