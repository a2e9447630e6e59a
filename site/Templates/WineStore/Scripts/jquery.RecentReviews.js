/*
 * Reviews: lists the product's expert and user reviews on the product page (RecentReviewsService GetRecentReviews,
 * with data-product-code) or the member's own on My page (GetMyProfileReviews, with data-language), all of them
 * after "view all", and lists them anew when a review has been posted (the "reviewPosted" event of
 * jquery.reviewcomment.js). A review its author or an administrator may delete has a delete link (DeleteReview),
 * one that may be reported a report link (ReportReview, with the reason asked for). Reads div.recentReviews:
 * data-service-url, data-product-code or data-language, data-expert-image, data-expert-text, data-pending-text,
 * data-star-path, data-delete-text, data-report-text, data-report-prompt, ul.reviewList, a.viewAllReviews.
 */
(function ($) {
    function call($reviews, operation, data) {
        return $.ajax({
            type: "POST",
            url: $reviews.data("serviceUrl") + operation,
            contentType: "application/json; charset=utf-8",
            data: JSON.stringify(data),
            dataType: "json"
        }).done(function (result) {
            if (result.TokenKey) {
                document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
            }
        });
    }

    function action($item, text, run) {
        $("<a href=\"#\">").text(text).on("click", function (e) {
            e.preventDefault();
            run();
        }).appendTo($item);
    }

    function load($reviews, viewAllMode) {
        $reviews.data("viewAllMode", viewAllMode);
        var productCode = $reviews.data("productCode");
        (productCode
            ? call($reviews, "GetRecentReviews", { productCode: productCode, viewAllMode: viewAllMode })
            : call($reviews, "GetMyProfileReviews", { viewAllMode: viewAllMode, languageCode: $reviews.data("language") })
        ).done(function (result) {
            var $list = $reviews.find(".reviewList").empty();
            $.each(result.Items || [], function (i, review) {
                var $item = $("<li>").addClass(review.IsExpertReview ? "review expertReview" : "review").appendTo($list);
                if (review.IsExpertReview) {
                    $("<img>").attr({ src: $reviews.data("expertImage"), alt: $reviews.data("expertText") }).appendTo($item);
                }
                // My page's reviews name their product.
                if (review.ProductPageLink) {
                    $("<a>").attr("href", review.ProductPageLink).html(review.PageName).appendTo($item);
                }
                // The header comes HTML-encoded from the service, the body as HTML.
                $("<h4>").html(review.Header).appendTo($item);
                if (review.RatingValue) {
                    $("<span>").addClass("reviewRating").appendTo($item)
                        .raty({ path: $reviews.data("starPath"), readOnly: true, half: true, score: parseInt(review.RatingValue, 10) / 10 });
                }
                $("<p>").html(review.HtmlBody).appendTo($item);
                $("<p>").addClass("reviewAuthor").text(review.AuthorName + ", " + review.PostdateString).appendTo($item);
                if (review.IsPending) {
                    $("<p>").addClass("reviewPending").text($reviews.data("pendingText")).appendTo($item);
                }
                if (review.IsAdminOrOwner) {
                    action($item, $reviews.data("deleteText"), function () {
                        call($reviews, "DeleteReview", { reviewId: review.Id }).done(function () {
                            load($reviews, viewAllMode);
                        });
                    });
                }
                if (review.IsReportFunctionAllowed) {
                    action($item, $reviews.data("reportText"), function () {
                        var reason = window.prompt($reviews.data("reportPrompt"));
                        if (reason) {
                            call($reviews, "ReportReview", { reviewId: review.Id, reportDescription: reason }).done(function () {
                                load($reviews, viewAllMode);
                            });
                        }
                    });
                }
            });
            $reviews.find(".viewAllReviews").toggle(!viewAllMode);
        });
    }

    $(function () {
        $(".recentReviews").each(function () {
            var $reviews = $(this);
            load($reviews, false);
            $reviews.find(".viewAllReviews").on("click", function (e) {
                e.preventDefault();
                load($reviews, true);
            });
            $(document).on("reviewPosted", function () {
                load($reviews, $reviews.data("viewAllMode"));
            });
        });
    });
})(jQuery);
