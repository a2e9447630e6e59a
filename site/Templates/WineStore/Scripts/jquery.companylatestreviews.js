// The latest reviews by the company's members on the company page (LatestReviews.ascx: .companyLatestReviews with
// data-service-url and data-language-code): RecentReviewsService GetCompanyLatestReviews, each review listed with its
// product, title, author, date and text.
(function ($) {
    $(function () {
        $(".companyLatestReviews").each(function () {
            var container = $(this);
            $.ajax({
                type: "POST", url: container.data("serviceUrl") + "GetCompanyLatestReviews", contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ isViewAllMode: false, languageCode: container.data("languageCode") }), dataType: "json"
            }).done(function (result) {
                var list = container.find("ul").empty();
                $.each(result.Items || [], function (i, review) {
                    // HtmlBody is the body already HTML-encoded, with its line breaks as <br />.
                    $("<li>").append(
                        $("<a>").attr("href", review.ProductPageLink).text(review.PageName || ""), " ",
                        $("<strong>").text(review.Header), " ",
                        document.createTextNode(review.AuthorName + ", " + review.PostdateString),
                        $("<p>").html(review.HtmlBody)).appendTo(list);
                });
            });
        });
    });
})(jQuery);
