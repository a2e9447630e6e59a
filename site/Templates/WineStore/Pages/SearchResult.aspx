<%@ Page Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.SearchResult, EPiServer.Business.WineStore.UI" MasterPageFile="~/Templates/WineStore/MasterPages/WineStore.master" %>
<asp:Content ContentPlaceHolderID="MainContentArea" runat="server">
    <div class="searchresult" data-search-text="<%: SearchText %>" data-items-per-page="<%= ItemPerPage %>" data-language="<%: CurrentPage.LanguageBranch %>"
         data-all-url="<%: SearchAllServiceUrl %>" data-products-url="<%: SearchProductServiceUrl %>" data-reviews-url="<%: SearchReviewServiceUrl %>"
         data-pages-url="<%: SearchPageServiceUrl %>" data-cart-service-url="<%: CartServiceUrl %>">
        <p class="noresult" style="display: none"><%= Translate("/WineStore/SearchResult/NoResult") %></p>
        <ul class="tabs" style="display: none">
            <li><a href="#" data-list="all"><%= Translate("/WineStore/SearchResult/All") %></a> (<span class="count"></span>)</li>
            <li><a href="#" data-list="products"><%= Translate("/WineStore/SearchResult/Products") %></a> (<span class="count"></span>)</li>
            <li><a href="#" data-list="reviews"><%= Translate("/WineStore/SearchResult/Reviews") %></a> (<span class="count"></span>)</li>
            <li><a href="#" data-list="pages"><%= Translate("/WineStore/SearchResult/Pages") %></a> (<span class="count"></span>)</li>
        </ul>
        <div class="items"></div>
        <div class="pager"></div>
        <div class="template" style="display: none">
            <div class="product">
                <a class="link"><img class="image" alt="" /></a>
                <h3><a class="link name"></a></h3>
                <p class="description"></p>
                <p><span class="listprice"></span> <span class="discountprice"></span></p>
                <a href="#" class="addtowishlist"><%= Translate("/WineStore/ProductList/AddToWishList") %></a>
                <a href="<%: MyWishListPageUrl %>" class="wishlistlink" style="display: none"><%= Translate("/WineStore/ProductList/InWishList") %></a>
            </div>
            <div class="review">
                <h3><a class="link header"></a></h3>
                <p class="body"></p>
                <p><span class="pagename"></span>: <span class="author"></span>, <span class="date"></span></p>
            </div>
            <div class="page">
                <h3><a class="link title"></a></h3>
                <p class="description"></p>
                <p><span class="editor"></span>, <span class="date"></span></p>
            </div>
        </div>
    </div>
</asp:Content>
