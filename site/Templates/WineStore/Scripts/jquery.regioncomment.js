/*
 * Region comments: lists the newest reviews of the region's wines (RegionComment.svc GetCommentList) through the
 * jQuery template #regionCommentTemplate. Reads div.regionComments: data-service-url, data-node-id, ul.
 */
(function ($) {
    $(function () {
        $(".regionComments").each(function () {
            var $comments = $(this);
            $.ajax({
                type: "POST",
                url: $comments.data("serviceUrl") + "GetCommentList",
                contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ catalogNodeId: $comments.data("nodeId") }),
                dataType: "json"
            }).done(function (result) {
                $("#regionCommentTemplate").tmpl(result.Items || []).appendTo($comments.find("ul"));
            });
        });
    });
})(jQuery);
