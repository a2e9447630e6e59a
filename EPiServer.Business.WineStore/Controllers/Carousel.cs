/*
 * Holds the five strings for one carousel slide: image path, tab name, caption, promotion link and
 * title. CarouselController formats these into one object per slide for the client-side script.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Class for MainBlockData
    /// </summary>
    public class Carousel
    {
        /// <summary>
        /// Gets or sets the image path.
        /// </summary>
        /// <value>The image path.</value>
        public string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets the name of the tab.
        /// </summary>
        /// <value>The name of the tab.</value>
        public string TabName { get; set; }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the promotion link.
        /// </summary>
        /// <value>The promotion link.</value>
        public string PromotionLink { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Carousel" /> is null or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if null; otherwise, <c>false</c>.
        /// </value>
        public bool IsNull
        {
            // A slide counts as empty only when all five values are null or empty, so a slide that
            // has just a title is not empty.
            get { return string.IsNullOrEmpty(ImagePath) && string.IsNullOrEmpty(TabName) && string.IsNullOrEmpty(Caption) && string.IsNullOrEmpty(PromotionLink) && string.IsNullOrEmpty(Title); }
        }
    }
}
