// Add to compare: a click on a.addtocompare puts the product of the nearest data-code on the compare list through
// CompareProductService AddToCompareList at the nearest data-compare-service-url, shows the service's message in
// the product's .result and, when added, the product's a.comparelink (to the compare page) in place of the button.
// On the compare page, a group's tab (WineCompareModule's link to CSCompareProducts.OpenCompareView) opens the page
// anew for that group of products (its meta class in mc).
(function ($) {
    window.CSCompareProducts = {
        OpenCompareView: function (metaClassName) {
            var query = new URLSearchParams(window.location.search);
            query.set("mc", metaClassName);
            window.location.search = query.toString();
        }
    };

    $(function () {
        $(document).on("click", "a.addtocompare", function (e) {
            e.preventDefault();
            var $button = $(this), $product = $button.closest("[data-code]");
            $.ajax({
                type: "POST",
                url: $product.closest("[data-compare-service-url]").data("compareServiceUrl") + "AddToCompareList",
                contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ productCode: $product.attr("data-code") }),
                dataType: "json"
            }).done(function (result) {
                $product.find(".result").text(result.Message);
                if (result.IsSuccess) {
                    $button.hide();
                    $product.find(".comparelink").show();
                }
            });
        });
    });
})(jQuery);
