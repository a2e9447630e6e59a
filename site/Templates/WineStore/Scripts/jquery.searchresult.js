// Search result page. Reads from div.searchresult the search text (data-search-text, JavaScript-encoded by the page)
// and data-all-url; asks SearchAllByKeyword for the counts only (-1 records), then shows the no-result text, or the
// tabs (a[data-list] with their .count) and the list of all results (searchresultlist). A tab shows its own list.
(function ($) {
    $(function () {
        $(".searchresult").each(function () {
            var $container = $(this),
                keyword = JSON.parse("\"" + $container.attr("data-search-text") + "\"");
            $.ajax({
                type: "POST",
                url: $container.data("allUrl"),
                contentType: "application/json; charset=utf-8",
                data: JSON.stringify({ startingRecord: 0, recordsToRetrieve: -1, languageCode: $container.data("language"), keyword: keyword }),
                dataType: "json"
            }).done(function (result) {
                if (!result.TotalCount) {
                    $container.find(".noresult").show();
                    return;
                }
                var counts = { all: result.TotalCount, products: result.ProductCount, reviews: result.ReviewCount, pages: result.CmsPagesCount };
                $container.find(".tabs a[data-list]").each(function () {
                    $(this).siblings(".count").text(counts[$(this).attr("data-list")]);
                }).on("click", function (e) {
                    e.preventDefault();
                    $container.searchresultlist({ list: $(this).attr("data-list"), pagenumber: 1, keyword: keyword });
                });
                $container.find(".tabs").show();
                $container.searchresultlist({ list: "all", pagenumber: 1, keyword: keyword });
            });
        });
    });
})(jQuery);
