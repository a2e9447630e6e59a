// Log in with Facebook (ConnectWithFacebook.ascx: .connectWithFacebook with data-app-id, its hidden field hidConnectData
// and a .facebookLogin button; the page loads Facebook's client SDK). After the visitor signs in at Facebook, the
// e-mail address and names Facebook gives are posted back in the hidden field as {"email","firstName","lastName"},
// which signs the visitor in (a new visitor gets an account).
(function ($) {
    $(function () {
        var container = $(".connectWithFacebook");
        FB.init({ appId: container.data("appId"), cookie: false, xfbml: false });
        container.find(".facebookLogin").click(function () {
            FB.login(function (response) {
                if (response.status !== "connected") {
                    return;
                }
                FB.api("/me", function (me) {
                    if (!me.email) {
                        return;
                    }
                    container.find("input[type=hidden]").val(JSON.stringify({ email: me.email, firstName: me.first_name, lastName: me.last_name }));
                    container.closest("form").submit();
                });
            }, { scope: "email" });
        });
    });
})(jQuery);
