// Product list of a listing page. Reads from div.productlist: data-service-url (SearchProductService), data-node-code,
// data-items-per-page and data-language; loads one page of the node's products (SearchProducts), with the filters
// the facet links put into the page's query string, and renders each by a copy of .template .product, with the
// pager below. The buttons of a product are handled by addToCartUtil, addtowishlist and compare.
(function ($) {
    function mappedFilters() {
        var filters = {};
        new URLSearchParams(window.location.search).forEach(function (value, key) {
            filters[key] = value;
        });
        return JSON.stringify(filters);
    }

    function render($list, product) {
        var $product = $list.find(".template .product").clone().attr("data-code", product.Code);
        $product.find(".link").attr("href", product.ProductPageLink);
        $product.find(".image").attr("src", product.Image);
        $product.find(".name").html(product.Name); // the service HTML-encodes the name
        $product.find(".rating").addClass("rating" + product.Rating);
        $product.find(".description").text(product.ShortDescription);
        $product.find(".listprice").text(product.ListPrice);
        $product.find(".discountprice").text(product.DiscountPrice);
        $product.find(".save").text(product.SaveInformation || "");
        $.each(product.Promotions || [], function (i, promotion) {
            $("<li/>").text(promotion).appendTo($product.find(".promotions"));
        });
        $.each(product.Quantities || [], function (i, quantity) {
            $("<option/>").text(quantity).appendTo($product.find(".quantity"));
        });
        $product.find(".buy").toggle(!!(product.Quantities && product.Quantities.length));
        $product.find(".addtocompare").toggle(!product.IsInCompareList);
        $product.find(".comparelink").toggle(product.IsInCompareList);
        return $product;
    }

    function load($list, pageNumber) {
        var pageSize = $list.data("itemsPerPage");
        $.ajax({
            type: "POST",
            url: $list.data("serviceUrl") + "SearchProducts",
            contentType: "application/json; charset=utf-8",
            data: JSON.stringify({
                catalogNodeCode: $list.attr("data-node-code"),
                startingRecord: (pageNumber - 1) * pageSize,
                recordsToRetrieve: pageSize,
                languageCode: $list.data("language"),
                mappedFilters: mappedFilters()
            }),
            dataType: "json"
        }).done(function (result) {
            $list.find(".message").text(result.CatalogNodeMessage);
            var $items = $list.find(".items").empty();
            $.each(result.Items, function (i, product) {
                $items.append(render($list, product));
            });
            $list.find(".pager").pager({
                pagenumber: pageNumber,
                pagecount: Math.ceil(result.ProductCount / pageSize),
                buttonClickCallback: function (page) { load($list, page); }
            });
        });
    }

    $(function () {
        $(".productlist").each(function () {
            load($(this), 1);
        });
    });
})(jQuery);
