// Multiple deliveries at the company checkout (.isMultipleShipment check box; .multipleDelivery holds rows .dynamicRow
// with data-product-id, .quantity, select.address and select.shippingMethod). The check box shows the rows in place of
// the single delivery (.singleDelivery); turning it off merges the cart's deliveries back into one with CheckoutService
// ResetShippingAddress, then sends the chosen delivery address again, as that one delivery has none.
// $(container).deliveryInfo() gives the rows as the DeliveryInfo list the service takes.
(function ($) {
    // DeliveryInfo is [Serializable]: its JSON members are the fields' names.
    $.fn.deliveryInfo = function () {
        return this.find(".dynamicRow").map(function () {
            var row = $(this);
            return {
                "<ProductId>k__BackingField": row.attr("data-product-id"),
                "<Quantity>k__BackingField": parseFloat(row.find(".quantity").val()) || 0,
                "<AddressId>k__BackingField": row.find("select.address").val() || "00000000-0000-0000-0000-000000000000",
                "<ShippingMethodId>k__BackingField": row.find("select.shippingMethod").val()
            };
        }).get();
    };

    $(function () {
        var step = $(".checkoutAddressStep");
        step.find(".isMultipleShipment").change(function () {
            var multiple = $(this).prop("checked");
            step.find(".multipleDelivery").toggle(multiple);
            step.find(".singleDelivery").toggle(!multiple);
            if (!multiple) {
                $.checkout.post(step.data("serviceUrl") + "ResetShippingAddress", {}).done(function () {
                    step.find("input[name=ShippingAddress]:checked").change();
                });
            }
        });
    });
})(jQuery);
