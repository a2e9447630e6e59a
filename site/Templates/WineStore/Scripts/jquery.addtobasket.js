/*
 * Add to basket, on every page: $.addToBasket(productCode, quantity) adds the product to the cart (CartService
 * AddToCart), keeps the anti-forgery token, refreshes the header's basket count and subtotal (MiniCartService
 * ObtainMiniCartContent) and opens the dialog with the result and a link to the basket. Returns the $.ajax promise.
 * Reads div.addToBasketPopup (data-service-url, data-added-text, data-failed-text, p.addToBasketMessage) and
 * a.miniCart (data-service-url, span.miniCartCount, span.miniCartSubtotal), which it also fills when the page is ready.
 */
(function ($) {
    function refreshBasketCount() {
        $(".miniCart").each(function () {
            var $basket = $(this);
            $.getJSON($basket.data("serviceUrl") + "ObtainMiniCartContent").done(function (content) {
                $basket.find(".miniCartCount").text(content.ItemCount);
                $basket.find(".miniCartSubtotal").text(content.FormattedSubtotal);
            });
        });
    }

    function showMessage(text) {
        var $popup = $(".addToBasketPopup");
        $popup.find(".addToBasketMessage").text(text);
        $popup.dialog({ modal: true });
    }

    $.addToBasket = function (productCode, quantity) {
        var $popup = $(".addToBasketPopup");
        return $.ajax({
            type: "POST",
            url: $popup.data("serviceUrl") + "AddToCart",
            contentType: "application/json; charset=utf-8",
            data: JSON.stringify({ productCode: productCode, quantity: quantity }),
            dataType: "json"
        }).done(function (result) {
            if (result.TokenKey) {
                document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
            }
            refreshBasketCount();
            showMessage(result.IsSuccess ? $popup.data("addedText") : result.Message);
        }).fail(function () {
            showMessage($popup.data("failedText"));
        });
    };

    $(refreshBasketCount);
})(jQuery);
