/*
 * Reviews tab of the product page: lists the product's expert and user reviews (RecentReviewsService
 * GetRecentReviews), all of them after "view all", and lists them anew when a review has been posted (the
 * "reviewPosted" event of jquery.reviewcomment.js). Reads div.recentReviews: data-service-url, data-product-code,
 * data-expert-image, data-expert-text, data-pending-text, data-star-path, ul.reviewList, a.viewAllReviews.
 */
(function ($) {
    function load($reviews, viewAllMode) {
        $reviews.data("viewAllMode", viewAllMode);
        $.ajax({
            type: "POST",
            url: $reviews.data("serviceUrl") + "GetRecentReviews",
            contentType: "application/json; charset=utf-8",
            data: JSON.stringify({ productCode: $reviews.data("productCode"), viewAllMode: viewAllMode }),
            dataType: "json"
        }).done(function (result) {
            var $list = $reviews.find(".reviewList").empty();
            $.each(result.Items || [], function (i, review) {
                var $item = $("<li>").addClass(review.IsExpertReview ? "review expertReview" : "review").appendTo($list);
                if (review.IsExpertReview) {
                    $("<img>").attr({ src: $reviews.data("expertImage"), alt: $reviews.data("expertText") }).appendTo($item);
                }
                // The header comes HTML-encoded from the service, the body as HTML.
                $("<h4>").html(review.Header).appendTo($item);
                $("<span>").addClass("reviewRating").appendTo($item)
                    .raty({ path: $reviews.data("starPath"), readOnly: true, half: true, score: parseInt(review.RatingValue, 10) / 10 });
                $("<p>").html(review.HtmlBody).appendTo($item);
                $("<p>").addClass("reviewAuthor").text(review.AuthorName + ", " + review.PostdateString).appendTo($item);
                if (review.IsPending) {
                    $("<p>").addClass("reviewPending").text($reviews.data("pendingText")).appendTo($item);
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
