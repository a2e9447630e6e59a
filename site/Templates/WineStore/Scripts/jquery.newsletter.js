/*
 * Newsletter sign-up: sends the e-mail address and the text of the captcha picture (NewsletterService
 * RegisterEmail) and shows the outcome; after a sign-up the picture is loaded anew, as its text is then spent.
 * Reads div.newsletter: data-service-url, data-invalid-email-text, data-invalid-code-text, data-signed-up-text,
 * data-failed-text, the inputs newsletterEmail and newsletterSecureText, img.captcha, input.newsletterSignUp,
 * p.newsletterMessage.
 */
(function ($) {
    $(function () {
        $(".newsletter").each(function () {
            var $newsletter = $(this);
            var $message = $newsletter.find(".newsletterMessage");
            $newsletter.find(".newsletterSignUp").on("click", function () {
                $.ajax({
                    type: "POST",
                    url: $newsletter.data("serviceUrl") + "RegisterEmail",
                    contentType: "application/json; charset=utf-8",
                    data: JSON.stringify({
                        email: $newsletter.find("[name=newsletterEmail]").val(),
                        secureText: $newsletter.find("[name=newsletterSecureText]").val()
                    }),
                    dataType: "json"
                }).done(function (result) {
                    if (result.IsSuccess) {
                        $message.text($newsletter.data("signedUpText"));
                        var $captcha = $newsletter.find(".captcha");
                        $captcha.attr("src", $captcha.attr("src").split("?")[0] + "?" + new Date().getTime());
                        $newsletter.find("input[type=text]").val("");
                    } else if (result.Message === "NewsletterInvalidEmail") {
                        $message.text($newsletter.data("invalidEmailText"));
                    } else if (result.Message === "NewsletterInvalidSecureCode") {
                        $message.text($newsletter.data("invalidCodeText"));
                    } else {
                        $message.text($newsletter.data("failedText"));
                    }
                }).fail(function () {
                    $message.text($newsletter.data("failedText"));
                });
            });
        });
    });
})(jQuery);
