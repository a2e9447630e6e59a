// The address book addresses of a signed-in buyer at the checkout (.addressChoice blocks of PrimaryAddress and
// OtherAddresses radio buttons named ShippingAddress or BillingAddress, and AddAddress: .addAddress with
// data-service-url). The chosen delivery address gets its delivery options from CheckoutService
// GetShippingOptionsByAddressId (in .checkoutAddressStep's data-service-url). A new address is saved with AddressService
// AddAddress, joins every address list (and the lists of the multiple deliveries) and is chosen where it was added.
(function ($) {
    function showDeliveryOptions() {
        var chosen = $("input[name=ShippingAddress]:checked");
        if (chosen.length) {
            $.checkout.post($(".checkoutAddressStep").data("serviceUrl") + "GetShippingOptionsByAddressId", { addressId: chosen.val() })
                .done($.checkout.showDeliveryOptions);
        }
    }

    $(function () {
        $(document).on("change", "input[name=ShippingAddress]", showDeliveryOptions);

        $(".addAddress").each(function () {
            var add = $(this), form = add.find(".addressForm");
            add.find(".showAddAddress").click(function () {
                add.find(".addAddressForm").show();
            });
            add.find(".saveAddress").click(function () {
                $.checkout.post(add.data("serviceUrl") + "AddAddress", { address: form.addressForm(), isDefaultBillingAddress: false, isDefaultShippingAddress: false }).done(function (result) {
                    form.addressErrors(result.ValidateAddressResults);
                    if (!result.Address) {
                        return;
                    }
                    var address = result.Address, id = address["<AddressId>k__BackingField"];
                    var text = $.map(["FirstName", "LastName", "Line1", "PostalCode", "Town", "CountryName"], function (name) {
                        return address["<" + name + ">k__BackingField"];
                    }).join(" ");
                    $(".addressChoice").each(function () {
                        var radio = $("<input type='radio' />").attr("name", $(this).data("addressType") + "Address").val(id);
                        $("<li>").append($("<label>").append(radio, " ", document.createTextNode(text))).appendTo($(this).find(".addressList"));
                    });
                    $("select.address").append($("<option>").val(id).text(text));
                    add.find(".addAddressForm").hide();
                    form.addressForm({});
                    add.closest(".addressChoice").find("input[value='" + id + "']").prop("checked", true).change();
                });
            });
        });

        showDeliveryOptions();
    });
})(jQuery);
