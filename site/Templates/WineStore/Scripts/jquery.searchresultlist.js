// Search result list: $(".searchresult").searchresultlist({ list: "all" | "products" | "reviews" | "pages", pagenumber: n,
// keyword: text }) loads one page of that list from the search operation at the container's data-<list>-url (with its
// data-items-per-page and data-language), renders each product, review or page by a copy of the container's
// .template .product, .review or .page, and the pager below.
(function ($) {
    // Each list: the names of the items and of the total count in its result. The operations take their parameters by
    // name, so one body serves them all (those that take no language leave it).
    var lists = {
        all: ["SearchAllItems", "TotalCount"],
        products: ["Items", "ProductCount"],
        reviews: ["Items", "TotalCount"],
        pages: ["Items", "TotalCount"]
    };

    function product($container, item) {
        var $item = $container.find(".template .product").clone().attr("data-code", item.Code);
        $item.find(".link").attr("href", item.ProductPageLink);
        $item.find(".image").attr("src", item.Image);
        $item.find(".name").html(item.Name); // the service HTML-encodes the name
        $item.find(".description").text(item.ShortDescription);
        $item.find(".listprice").text(item.ListPrice);
        $item.find(".discountprice").text(item.DiscountPrice);
        return $item;
    }

    function review($container, item) {
        var $item = $container.find(".template .review").clone();
        $item.find(".link").attr("href", item.ProductPageLink);
        $item.find(".header").text(item.Header);
        $item.find(".body").text(item.Body);
        $item.find(".pagename").text(item.PageName);
        $item.find(".author").text(item.AuthorName);
        $item.find(".date").text(item.PostdateString);
        return $item;
    }

    function page($container, item) {
        var $item = $container.find(".template .page").clone();
        $item.find(".link").attr("href", item.PageLink);
        $item.find(".title").text(item.Title);
        $item.find(".description").text(item.ShortDescription);
        $item.find(".editor").text(item.Editor);
        $item.find(".date").text(item.LastUpdateDay + " " + item.LastUpdateMonth + " " + item.LastUpdateYear);
        return $item;
    }

    function render($container, list, item) {
        if (list === "products") return product($container, item);
        if (list === "reviews") return review($container, item);
        if (list === "pages") return page($container, item);
        // an item of "all" holds one of the three
        if (item.Product) return product($container, item.Product);
        if (item.Review) return review($container, item.Review);
        return page($container, item.CmsPage);
    }

    $.fn.searchresultlist = function (options) {
        return this.each(function () {
            var $container = $(this), list = lists[options.list], size = $container.data("itemsPerPage");
            $.ajax({
                type: "POST",
                url: $container.data(options.list + "Url"),
                contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ startingRecord: (options.pagenumber - 1) * size, recordsToRetrieve: size, languageCode: $container.data("language"), keyword: options.keyword }),
                dataType: "json"
            }).done(function (result) {
                var $items = $container.find(".items").empty();
                $.each(result[list[0]] || [], function (i, item) {
                    $items.append(render($container, options.list, item));
                });
                $container.find(".pager").pager({
                    pagenumber: options.pagenumber,
                    pagecount: Math.ceil(result[list[1]] / size),
                    buttonClickCallback: function (n) {
                        $container.searchresultlist($.extend({}, options, { pagenumber: n }));
                    }
                });
            });
        });
    };
})(jQuery);
