<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.CompanyPage.CompanyOrders, EPiServer.Business.WineStore.UI" %>
<div class="companyOrders" data-service-url="<%= ServiceUrl %>" data-order-link="<%: LinkToCompanyOrderDetailPage %>" data-item-per-page="<%= ItemPerPage %>">
    <h2>Company orders</h2>
    <table>
        <thead><tr><th>Order number</th><th>Date</th><th>Total</th></tr></thead>
        <tbody></tbody>
    </table>
    <div class="message"></div>
    <div class="pager"></div>
</div>
