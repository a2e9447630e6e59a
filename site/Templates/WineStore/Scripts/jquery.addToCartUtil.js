// Add to basket from a product list: a click on a.addtobasket takes the product code from the nearest data-code and
// the quantity from the product's select.quantity, and hands both to $.addToBasket (jquery.addtobasket.js, which
// the basket popup of the master page loads).
(function ($) {
    $(function () {
        $(document).on("click", "a.addtobasket", function (e) {
            e.preventDefault();
            var $product = $(this).closest("[data-code]");
            $.addToBasket($product.attr("data-code"), parseInt($product.find("select.quantity").val(), 10));
        });
    });
})(jQuery);
