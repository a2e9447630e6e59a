// Carousel of the start page: $(container).carousel({ images: [{ url, tabname, caption, link, title }], interval: seconds }),
// the call CarouselController writes. Shows one image at a time, linked, with its title and caption, and a tab for
// each image; moves on to the next image every interval seconds, and a click on a tab shows its image.
(function ($) {
    $.fn.carousel = function (options) {
        var images = options.images;

        return this.each(function () {
            var $carousel = $(this).empty(), current = 0;
            var $link = $("<a/>").appendTo($carousel), $image = $("<img alt=\"\"/>").appendTo($link);
            var $title = $("<h2/>").appendTo($carousel), $caption = $("<p/>").appendTo($carousel), $tabs = $("<ul/>").appendTo($carousel);

            function show(index) {
                var image = images[index];
                current = index;
                $link.attr("href", image.link);
                $image.attr("src", image.url);
                // The texts come HTML-encoded.
                $title.html(image.title);
                $caption.html(image.caption);
                $tabs.children().removeClass("selected").eq(index).addClass("selected");
            }

            $.each(images, function (index, image) {
                $("<li/>").html(image.tabname).on("click", function () {
                    show(index);
                }).appendTo($tabs);
            });
            show(0);
            setInterval(function () {
                show((current + 1) % images.length);
            }, options.interval * 1000);
        });
    };
})(jQuery);
