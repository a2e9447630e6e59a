// The company's orders on the company page (CompanyOrders.ascx: .companyOrders with data-service-url, data-order-link
// and data-item-per-page): a page of orders from CompanyOrderService GetCompanyOrders, each linking to its order detail
// page, and the pager of jquery.pager.js for the other pages.
(function ($) {
    $(function () {
        $(".companyOrders").each(function () {
            var container = $(this), perPage = container.data("itemPerPage");

            function load(page) {
                $.ajax({
                    type: "POST", url: container.data("serviceUrl") + "GetCompanyOrders", contentType: "application/json; charset=utf-8",
                    data: JSON.stringify({ startingRecord: (page - 1) * perPage, recordsToRetrieve: perPage }), dataType: "json"
                }).done(function (result) {
                    var rows = container.find("tbody").empty(), pages = Math.ceil(result.TotalCount / perPage);
                    container.find(".message").text(result.Message || "");
                    $.each(result.Items || [], function (i, order) {
                        $("<tr>").append(
                            $("<td>").append($("<a>").attr("href", container.data("orderLink") + order.OrderGroupId).text(order.TrackingNumber)),
                            $("<td>").text(order.OrderDate),
                            $("<td>").text(order.Total)).appendTo(rows);
                    });
                    container.find(".pager").pager({ pagenumber: page, pagecount: pages, buttonClickCallback: load });
                });
            }

            load(1);
        });
    });
})(jQuery);
