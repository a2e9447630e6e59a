/*
 * Turns a collection of Carousel slides into a JavaScript snippet. The snippet declares a photos
 * array and, once the document is ready, starts the carousel plugin on the given container with
 * the configured rolling interval. Each slide becomes one object literal, and the objects are
 * joined into the array.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System.Collections.ObjectModel;
    using System.Globalization;

    using Core;

    /// <summary>
    /// Class for carousel function
    /// </summary>
    public class CarouselController
    {
        /// <summary>
        /// Placeholders: {0} is the joined slide list, {1} and {2} are literal braces passed in as
        /// arguments so the format string needs no escaping, {3} is the interval and {4} is the
        /// container id.
        /// </summary>
        private const string SCRIPTS = "var photos = [{0}]; $(document).ready(function () {1} $(\"#{4}\").carousel({1} images: photos, interval: {3} {2}); {2});";
        /// <summary>
        /// {0} to {4} are the resolved image URL, tab name, caption, resolved link and title; {5}
        /// and {6} supply the object's opening and closing braces.
        /// </summary>
        private const string IMAGE_INFO = "{5} \"url\": \"{0}\", \"tabname\": \"{1}\", \"caption\": \"{2}\", \"link\": \"{3}\", \"title\": \"{4}\" {6}";

        private int _imageRollingInterval = 3;

        /// <summary>
        /// Gets or sets the image rolling interval.
        /// </summary>
        /// <value>The image rolling interval.</value>
        /// <exception cref="EPiServer.Core.OutOfRangePropertyValueException"><c>ImageRollingInterval</c> is out of range from 1 to 1000.</exception>
        public int ImageRollingInterval
        {
            get
            {
                return _imageRollingInterval;
            }
            set
            {
                // Accepts values from 1 to 1000 inclusive; anything else throws and leaves the
                // current value unchanged.
                if (value > 0 && value < 1001)
                {
                    _imageRollingInterval = value;
                    return;
                }

                throw new OutOfRangePropertyValueException("ImageRollingInterval", "1", "1000");
            }
        }

        /// <summary>
        /// Gets the carousel scripts.
        /// </summary>
        /// <param name="carouselImages">The carousel images.</param>
        /// <param name="carouselContainerId">The carousel container id.</param>
        /// <returns>The carousel scripts string</returns>
        public string GetCarouselScripts(Collection<Carousel> carouselImages, string carouselContainerId)
        {
            if (carouselImages == null)
            {
                return string.Empty;
            }

            var scripts = string.Empty;

            foreach (var ci in carouselImages)
            {
                // Each object is followed by a comma, and the trailing comma is trimmed below; an
                // empty collection therefore yields "var photos = [];".
                scripts += BuildImageScript(ci) + ",";
            }

            scripts = string.Format(CultureInfo.CurrentCulture, SCRIPTS, scripts.TrimEnd(','), '{', '}', _imageRollingInterval, carouselContainerId);

            return scripts;
        }

        private static string BuildImageScript(Carousel ci)
        {
            // The image path and promotion link go through UriSupport.ResolveUrlBySettings, while
            // the other fields are inserted as they are.
            return string.Format(CultureInfo.CurrentCulture, IMAGE_INFO, UriSupport.ResolveUrlBySettings(ci.ImagePath), ci.TabName,
                ci.Caption, UriSupport.ResolveUrlBySettings(ci.PromotionLink), ci.Title, '{', '}');
        }
    }
}
