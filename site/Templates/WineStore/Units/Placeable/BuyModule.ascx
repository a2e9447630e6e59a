<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BuyModule, EPiServer.Business.WineStore.UI" %>
<div class="buyModule" data-service-url="<%= BuyModuleServiceUrl %>" data-product-code="<%: Entry.ID %>" data-language="<%: CurrentPage.LanguageBranch %>" data-save-text="<%: Translate("/WineStore/Service/saveinformation") %>">
    <span class="mainPrice"></span> <span class="discountPrice"></span> <span class="saving"></span>
    <ul class="promotions"></ul>
    <label><%: Translate("/WineStore/BuyModule/Quantity") %> <select class="quantity"></select></label>
    <input type="button" class="addToBasket" value="<%: Translate("/WineStore/Home/AddToBasket") %>" />
</div>
