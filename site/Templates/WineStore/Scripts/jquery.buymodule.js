/*
 * Buy module: shows the price, the discounted price and saving, the promotions and the quantities that may still be
 * bought (BuyModuleService GetBuyModuleInformation), and adds the chosen quantity to the basket through
 * $.addToBasket. Reads div.buyModule: data-service-url, data-product-code, data-language, data-save-text.
 */
(function ($) {
    function load($module) {
        $.ajax({
            type: "POST",
            url: $module.data("serviceUrl") + "GetBuyModuleInformation",
            contentType: "application/json; charset=utf-8",
            data: JSON.stringify({ productCode: $module.data("productCode"), languageCode: $module.data("language") }),
            dataType: "json"
        }).done(function (result) {
            if (!result.IsSuccess) {
                return;
            }
            var discounted = !!result.DiscountPrice;
            $module.find(".mainPrice").empty().append(discounted ? $("<del>").text(result.MainPrice) : document.createTextNode(result.MainPrice));
            $module.find(".discountPrice").text(result.DiscountPrice || "");
            $module.find(".saving").text(discounted ? $module.data("saveText").replace("{0}", parseInt(result.DiscountPercent, 10)) : "");
            var $promotions = $module.find(".promotions").empty();
            $.each(result.Promotions || [], function (i, name) {
                $promotions.append($("<li>").text(name));
            });
            var $quantity = $module.find(".quantity").empty();
            $.each(result.Quantities || [], function (i, quantity) {
                $quantity.append($("<option>").val(quantity).text(quantity));
            });
            $module.find(".addToBasket").prop("disabled", $quantity.children().length === 0);
        });
    }

    $(function () {
        $(".buyModule").each(function () {
            var $module = $(this);
            load($module);
            $module.find(".addToBasket").on("click", function () {
                $.addToBasket($module.data("productCode"), parseInt($module.find(".quantity").val(), 10)).done(function () {
                    load($module);
                });
            });
        });
    });
})(jQuery);
