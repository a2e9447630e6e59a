/*
 * Rating and review form of a product: shows the product's rating as stars with its number of votes
 * (ProductRating.svc GetRatingValue), lets a signed-in visitor who has not rated it yet give a rating
 * (SetRatingValue), and posts the review form (RecentReviewsService PostComment), then triggers "reviewPosted"
 * on the document. Reads div.addReview: data-rating-url, data-comment-url, data-entry-id, data-page-id, data-rated,
 * data-star-path, data-votes-text, data-failed-text, span.ratingStars, span.ratingVotes and div.reviewForm (inputs
 * reviewHeader and reviewBody, input.postReview, p.reviewMessage); CommerceSite.CurrentUserProfile.
 */
(function ($) {
    function showRating($review, rating, canRate) {
        $review.find(".ratingVotes").text($review.data("votesText").replace("{0}", rating.NumberOfVotes));
        $review.find(".ratingStars").raty({
            path: $review.data("starPath"),
            half: !canRate,
            score: rating.AverageValue,
            readOnly: !canRate,
            click: function (score) {
                $.ajax({
                    type: "POST",
                    url: $review.data("ratingUrl") + "/SetRatingValue",
                    contentType: "application/json; charset=utf-8",
                    data: JSON.stringify({ pageId: $review.data("pageId"), catalogEntryId: $review.data("entryId"), ratingValue: Math.round(score) }),
                    dataType: "json"
                }).done(function (newRating) {
                    showRating($review, newRating, false);
                });
            }
        });
    }

    $(function () {
        $(".addReview").each(function () {
            var $review = $(this);
            var $form = $review.find(".reviewForm");
            var canRate = CommerceSite.CurrentUserProfile.ID > 0 && !$review.data("rated");
            $.getJSON($review.data("ratingUrl") + "/GetRatingValue", { pageId: $review.data("pageId"), catalogEntryId: $review.data("entryId") })
                .done(function (rating) {
                    showRating($review, rating, canRate);
                });
            $form.find(".postReview").on("click", function () {
                $.ajax({
                    type: "POST",
                    url: $review.data("commentUrl") + "/PostComment",
                    contentType: "application/json; charset=utf-8",
                    data: JSON.stringify({
                        entityId: String($review.data("entryId")),
                        pageId: $review.data("pageId"),
                        header: $form.find("[name=reviewHeader]").val(),
                        body: $form.find("[name=reviewBody]").val()
                    }),
                    dataType: "json"
                }).done(function (result) {
                    if (result.TokenKey) {
                        document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
                    }
                    if (result.IsSuccess) {
                        $form.find("[name=reviewHeader], [name=reviewBody]").val("");
                        $form.find(".reviewMessage").text("");
                        $(document).trigger("reviewPosted");
                    } else {
                        $form.find(".reviewMessage").text(result.Message || $review.data("failedText"));
                    }
                }).fail(function () {
                    $form.find(".reviewMessage").text($review.data("failedText"));
                });
            });
        });
    });
})(jQuery);
