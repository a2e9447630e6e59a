// Pager: $(element).pager({ pagenumber: n, pagecount: m, buttonClickCallback: function (page) { ... } })
// renders into the element the links first, previous, the page numbers, next and last (nothing for a single
// page); a click calls buttonClickCallback with the chosen page number (1-based).
(function ($) {
    $.fn.pager = function (options) {
        var current = options.pagenumber, count = options.pagecount;

        return this.each(function () {
            var $pager = $(this).empty();
            if (count < 2) {
                return;
            }

            function add(text, page, className) {
                if (page < 1 || page > count || page === current) {
                    $pager.append($("<span/>").text(text).addClass(className), " ");
                    return;
                }
                $("<a href=\"#\"/>").text(text).on("click", function (e) {
                    e.preventDefault();
                    options.buttonClickCallback(page);
                }).appendTo($pager);
                $pager.append(" ");
            }

            add("\u00ab", 1, "disabled");
            add("\u2039", current - 1, "disabled");
            for (var page = 1; page <= count; page++) {
                add(String(page), page, "current");
            }
            add("\u203a", current + 1, "disabled");
            add("\u00bb", count, "disabled");
        });
    };
})(jQuery);
