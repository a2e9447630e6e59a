// Add to wish list: a click on a.addtowishlist adds the product of the nearest data-code to the wish list through
// CartService AddToWishList at the nearest data-cart-service-url, keeps the anti-forgery token it gets back, and then
// shows the product's a.wishlistlink (to the wish list page) in place of the button.
(function ($) {
    $(function () {
        $(document).on("click", "a.addtowishlist", function (e) {
            e.preventDefault();
            var $button = $(this), $product = $button.closest("[data-code]");
            $.ajax({
                type: "POST",
                url: $product.closest("[data-cart-service-url]").data("cartServiceUrl") + "AddToWishList",
                contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ productCode: $product.attr("data-code"), quantity: 1 }),
                dataType: "json"
            }).done(function (result) {
                if (result.TokenKey) {
                    document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
                }
                if (result.IsSuccess) {
                    $button.hide();
                    $product.find(".wishlistlink").show();
                }
            });
        });
    });
})(jQuery);
