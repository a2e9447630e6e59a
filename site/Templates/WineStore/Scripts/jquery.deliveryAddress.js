// A guest's delivery address at the checkout (DeliveryAddress.ascx: .deliveryAddress with data-service-url, an address
// form and a .showDeliveryOptions button): the typed address goes to CheckoutService GetShippingOptionsForAddress,
// which either refuses fields (their messages are shown) or gives the delivery options to choose from.
(function ($) {
    $(function () {
        $(".deliveryAddress").each(function () {
            var container = $(this), form = container.find(".addressForm");
            container.find(".showDeliveryOptions").click(function () {
                $.checkout.post(container.data("serviceUrl") + "GetShippingOptionsForAddress", { address: form.addressForm() }).done(function (result) {
                    form.addressErrors(result.ValidateAddressResults);
                    $.checkout.showDeliveryOptions(result);
                });
            });
        });
    });
})(jQuery);
