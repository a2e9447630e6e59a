// Address forms (AddressForm.ascx: inputs marked data-field="<Address member>", messages in data-error-for spans):
// $(form).addressForm() reads the Address the JSON services take, $(form).addressForm(address) fills one in, and
// $(form).addressErrors(results) shows the services' ValidateAddressResults. On the address book and the edit member
// page (.addressBook: data-service-url, data-contact-id on the edit member page, data-reload = the page's postback)
// it opens the form (.userAddressForm) empty or with an address of the list, saves it with AddressService and
// reloads the page's address lists.
(function ($) {
    var fields = ["AddressId", "Title", "FirstName", "LastName", "Company", "Email", "PhoneNumber", "CountryCode", "CountryName",
        "PostalCode", "Line1", "Line2", "Town", "County", "IsDefaultBillingAddress", "IsDefaultShippingAddress"];
    var emptyId = "00000000-0000-0000-0000-000000000000";

    // Address is [Serializable]: its JSON members are the fields' names, and every one must be sent.
    $.fn.addressForm = function (address) {
        var form = this, result = {};
        $.each(fields, function (i, name) {
            var input = form.find("[data-field=" + name + "]"), key = "<" + name + ">k__BackingField";
            if (address) {
                input.val(address[key] == null ? "" : address[key]);
                if (input.is("select") && input.val() == null) {
                    input.prop("selectedIndex", 0);
                }
            } else {
                result[key] = input.length ? $.trim(input.val()) : "";
            }
        });
        if (address) {
            return form;
        }
        result["<AddressId>k__BackingField"] = result["<AddressId>k__BackingField"] || emptyId;
        result["<IsDefaultBillingAddress>k__BackingField"] = false;
        result["<IsDefaultShippingAddress>k__BackingField"] = false;
        return result;
    };

    $.fn.addressErrors = function (results) {
        var form = this;
        form.find("[data-error-for]").text("");
        $.each(results || [], function (i, result) {
            if (!result.IsValid) {
                form.find("[data-error-for=" + result.FieldName + "]").text(result.Message);
            }
        });
        return form;
    };

    $(function () {
        $(".addressBook").each(function () {
            var book = $(this), contactId = book.data("contactId"), editor = book.find(".userAddressForm"), form = editor.find(".addressForm");

            // The edit member page works on the member's addresses: the operations named ...MemberAddress.
            function call(operation, data) {
                if (contactId) {
                    operation = operation.replace("Address", "MemberAddress");
                    data.contactPrimaryKeyId = contactId;
                }
                return $.ajax({ type: "POST", url: book.data("serviceUrl") + operation, contentType: "application/json; charset=utf-8", data: JSON.stringify(data), dataType: "json" })
                    .done(function (result) {
                        if (result.TokenKey) {
                            document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
                        }
                    });
            }

            function open(address) {
                form.addressForm(address).addressErrors([]);
                editor.find(".isDefaultBillingAddress").prop("checked", address["<IsDefaultBillingAddress>k__BackingField"] === true);
                editor.find(".isDefaultShippingAddress").prop("checked", address["<IsDefaultShippingAddress>k__BackingField"] === true);
                editor.show();
                editor[0].scrollIntoView();
            }

            book.find(".addNewAddress").click(function () {
                open({});
            });
            book.on("click", ".editAddress", function () {
                call("GetAddress", { addressId: $(this).data("addressId") }).done(function (result) {
                    if (result.Address) {
                        open(result.Address);
                    }
                });
                return false;
            });
            editor.find(".cancelAddress").click(function () {
                editor.hide();
            });
            editor.find(".saveAddress").click(function () {
                var address = form.addressForm();
                call(address["<AddressId>k__BackingField"] === emptyId ? "AddAddress" : "EditAddress", {
                    address: address,
                    isDefaultBillingAddress: editor.find(".isDefaultBillingAddress").prop("checked"),
                    isDefaultShippingAddress: editor.find(".isDefaultShippingAddress").prop("checked")
                }).done(function (result) {
                    form.addressErrors(result.ValidateAddressResults);
                    if (result.IsSuccess) {
                        new Function(book.data("reload"))();
                    }
                });
            });
        });
    });
})(jQuery);
