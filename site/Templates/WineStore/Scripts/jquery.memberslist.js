// The company's members list (MembersList.aspx: .membersList with data-service-url, a.unlinkMember with
// data-contact-id in each row, .message): unlinking takes the member out of the company with ProfileService
// DeleteContactFromOrganization, keeping the anti-forgery token. The service's Message is shown when it gives one, and
// the list is loaded anew otherwise.
(function ($) {
    $(function () {
        var list = $(".membersList");
        list.find(".unlinkMember").click(function (e) {
            e.preventDefault();
            $.ajax({
                type: "POST", url: list.data("serviceUrl") + "DeleteContactFromOrganization", contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ contactPrimaryKeyId: $(this).data("contactId") }), dataType: "json"
            }).done(function (result) {
                if (result.TokenKey) {
                    document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
                }
                if (result.Message) {
                    list.find(".message").text(result.Message);
                } else {
                    window.location.reload();
                }
            });
        });
    });
})(jQuery);
