// Rows that can be repeated (.dynamicForm tables of .dynamicRow rows): .addRow puts a copy of its row below it, with the
// copy's .removeRow link shown, and .removeRow takes a copy away again.
(function ($) {
    $(function () {
        $(".dynamicForm").on("click", ".addRow", function () {
            var row = $(this).closest(".dynamicRow");
            row.clone().insertAfter(row).find(".removeRow").show();
            return false;
        }).on("click", ".removeRow", function () {
            $(this).closest(".dynamicRow").remove();
            return false;
        });
    });
})(jQuery);
