/*
 * Region comments: lists the newest reviews of the region's wines (RegionComment.svc GetCommentList) through the
 * jQuery template #regionCommentTemplate, which offers a signed-in visitor (WineStore.CurrentUserProfile) a delete link
 * (a.deleteComment) on the visitor's own comments and a report link (a.reportComment) on the others'. Deleting
 * (DeleteComment) and reporting (ReportComment, with the reason asked for) keep the anti-forgery token and draw the list
 * anew from the answer. Reads div.regionComments: data-service-url, data-node-id, data-entity-type, data-report-prompt, ul.
 */
(function ($) {
    function call($comments, operation, data) {
        data.catalogNodeId = $comments.data("nodeId");
        return $.ajax({
            type: "POST",
            url: $comments.data("serviceUrl") + operation,
            contentType: "application/json; charset=utf-8",
            data: JSON.stringify(data),
            dataType: "json"
        }).done(function (result) {
            if (result.TokenKey) {
                document.cookie = "tokenKey=" + result.TokenKey + "; path=/";
            }
            if (result.IsSuccess) {
                $comments.find("ul").empty().append($("#regionCommentTemplate").tmpl(result.Items || []));
            }
        });
    }

    $(function () {
        $(".regionComments").each(function () {
            var $comments = $(this);
            call($comments, "GetCommentList", {});
            $comments.on("click", ".deleteComment", function (e) {
                e.preventDefault();
                call($comments, "DeleteComment", { entityType: $comments.data("entityType"), commentId: $.tmplItem(this).data.Id });
            });
            $comments.on("click", ".reportComment", function (e) {
                e.preventDefault();
                var reason = window.prompt($comments.data("reportPrompt"));
                if (reason) {
                    call($comments, "ReportComment", { entityType: $comments.data("entityType"), commentId: $.tmplItem(this).data.Id, reportDescription: reason });
                }
            });
        });
    });
})(jQuery);
