<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.PaymentMethods, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="WineStore" TagName="PaymentMethodList" Src="~/Templates/WineStore/Units/Placeable/PaymentMethodList.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <WineStore:PaymentMethodList ID="PaymentMethodList" runat="server" />
    </form>
</body>
</html>
