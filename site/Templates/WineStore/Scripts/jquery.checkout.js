// The checkout of Checkout.aspx and CompanyCheckout.aspx in three steps. The address step (.checkoutAddressStep:
// data-service-url, data-company on the company checkout) sends the chosen delivery option and billing address to
// CheckoutService SubmitAddressForm or SubmitCompanyAddressForm. The payment step (.checkoutPaymentStep:
// data-service-url, data-payment-url, data-language-code on the company checkout) shows what is to be paid
// (GetPaymentCost, or GetPaymentStepInformation per delivery) and the payment methods page in its frame. The
// confirmation step (.checkoutConfirmationStep) shows the order number once that page has placed the order.
// CheckoutService keeps the names of the cart's delivery and billing addresses in the cookies
// CheckoutWizard-ShippingAddressId and CheckoutWizard-BillingAddressId, which placing the order reads; they are left as
// the service sets them, and the payment page opens in the frame because reopening the checkout page clears the cart's
// addresses.
// $.checkout.post and $.checkout.showDeliveryOptions serve the other checkout scripts.
(function ($) {
    var emptyId = "00000000-0000-0000-0000-000000000000";

    // Writes the values of data into the elements marked data-field with their names.
    function fill(element, data) {
        element.find("[data-field]").each(function () {
            var value = data[$(this).data("field")];
            if (value !== undefined) {
                $(this).text(value == null ? "" : value);
            }
        });
        return element;
    }

    $.checkout = {
        post: function (url, data) {
            return $.ajax({ type: "POST", url: url, contentType: "application/json; charset=utf-8", data: JSON.stringify(data), dataType: "json" })
                .done(function (result) {
                    if (result && result.TokenKey) {
                        document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
                    }
                });
        },

        // DeliveryOption is [Serializable] (JSON members named by its fields); the options come cheapest first.
        showDeliveryOptions: function (result) {
            var list = $(".deliveryOptions").empty();
            $.each(result.DeliveryOptions || [], function (i, option) {
                $("<label>").append(
                    $("<input type='radio' name='deliveryOption' />").val(option["<Id>k__BackingField"]).prop("checked", option["<IsSelected>k__BackingField"]),
                    " ", document.createTextNode(option["<Name>k__BackingField"] + " " + option["<Cost>k__BackingField"])).appendTo(list);
                list.append("<br />");
            });
        }
    };

    function showPayment() {
        var payment = $(".checkoutPaymentStep").show(), url = payment.data("serviceUrl"), language = payment.data("languageCode");
        var loaded = language
            ? $.checkout.post(url + "GetPaymentStepInformation", { languageCode: language }).done(function (result) {
                var template = payment.find(".shipment").first();
                $.each(result.IsSuccess ? result.Result.Items : [], function (i, shipment) {
                    var element = fill(template.clone(), shipment).insertBefore(template).show(), row = element.find(".lineItem");
                    $.each(shipment.LineItems, function (j, item) {
                        fill(row.clone(), item).insertBefore(row);
                    });
                    row.remove();
                });
                fill(payment, result.Result || {});
            })
            : $.getJSON(url + "GetPaymentCost").done(function (result) {
                fill(payment, result.PaymentCost || {});
            });
        // The payment page reads the cart's costs as it opens, so it is opened after they are worked out.
        loaded.always(function () {
            payment.find("iframe.paymentMethods").attr("src", payment.data("paymentUrl"));
            $.scrollTo(payment);
        });
    }

    $(function () {
        var step = $(".checkoutAddressStep"), message = step.find(".checkoutMessage");

        step.find(".submitAddress").click(function () {
            var useAsDeliveryAddress = step.find(".useAsDeliveryAddress").prop("checked"), billingForm = step.find(".billingAddressForm .addressForm");
            var operation = "SubmitAddressForm", data = {
                useAsDeliveryAddress: useAsDeliveryAddress,
                selectedShippingMethodId: step.find("input[name=deliveryOption]:checked").val() || emptyId,
                billingAddress: useAsDeliveryAddress || !billingForm.length ? null : billingForm.addressForm(),
                billingAddressId: step.find("input[name=BillingAddress]:checked").val() || emptyId
            };
            if (step.data("company")) {
                operation = "SubmitCompanyAddressForm";
                data.isMultipleShipment = step.find(".isMultipleShipment").prop("checked");
                data.multipleDeliveryInfo = data.isMultipleShipment ? step.find(".multipleDelivery").deliveryInfo() : [];
            }
            $.blockUI();
            $.checkout.post(step.data("serviceUrl") + operation, data).done(function (result) {
                billingForm.addressErrors(result.ErrorInBillingAddress ? result.ValidateAddressResults : []);
                message.text(result.Message || "");
                if (result.IsSuccess) {
                    step.hide();
                    showPayment();
                }
            }).always(function () {
                $.unblockUI();
            });
        });

        // The payment page shows the placed order's number in its .orderResult.
        $(".checkoutPaymentStep iframe.paymentMethods").on("load", function () {
            var order = $(this).contents().find(".orderResult");
            if (order.data("orderNumber")) {
                $(".checkoutPaymentStep").hide();
                $.scrollTo(fill($(".checkoutConfirmationStep"), { OrderNumber: order.data("orderNumber"), EmailAddress: order.data("emailAddress") }).show());
            }
        });
    });
})(jQuery);
