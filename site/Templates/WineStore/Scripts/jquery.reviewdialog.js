/*
 * Review dialog of the product page: "Write a review" (a.writeReview) opens the review form (div.reviewForm) in a
 * jQuery UI dialog, which closes when the review has been posted (the "reviewPosted" event).
 */
(function ($) {
    $(function () {
        var $form = $(".reviewForm");
        $(".writeReview").on("click", function (e) {
            e.preventDefault();
            $form.dialog({ modal: true, width: 400 });
        });
        $(document).on("reviewPosted", function () {
            if ($form.hasClass("ui-dialog-content")) {
                $form.dialog("close");
            }
        });
    });
})(jQuery);
