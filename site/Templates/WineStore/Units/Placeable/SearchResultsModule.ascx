<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.SearchResultsModule, EPiServer.Business.WineStore.UI" %>
<div class="productlist" data-service-url="<%: ServiceUrl %>" data-node-code="<%: CatalogNodeCode %>" data-items-per-page="<%= ItemPerPage %>"
     data-language="<%: CurrentPage.LanguageBranch %>" data-cart-service-url="<%: CartServiceUrl %>" data-compare-service-url="<%: CompareServiceUrl %>">
    <p class="message"></p>
    <div class="items"></div>
    <div class="pager"></div>
    <div class="template" style="display: none">
        <div class="product">
            <a class="link"><img class="image" alt="" /></a>
            <h3><a class="link name"></a></h3>
            <span class="rating"></span>
            <p class="description"></p>
            <p><span class="listprice"></span> <span class="discountprice"></span> <span class="save"></span></p>
            <ul class="promotions"></ul>
            <p class="buy"><select class="quantity"></select> <a href="#" class="addtobasket"><%= Translate("/WineStore/Home/AddToBasket") %></a></p>
            <p>
                <a href="#" class="addtowishlist"><%= Translate("/WineStore/ProductList/AddToWishList") %></a>
                <a href="<%: MyWishListPageUrl %>" class="wishlistlink" style="display: none"><%= Translate("/WineStore/ProductList/InWishList") %></a>
                <a href="#" class="addtocompare"><%= Translate("/WineStore/ProductList/AddToCompare") %></a>
                <a href="<%: ProductComparePageLink %>" class="comparelink" style="display: none"><%= Translate("/WineStore/ProductList/Compare") %></a>
                <span class="result"></span>
            </p>
        </div>
    </div>
</div>
