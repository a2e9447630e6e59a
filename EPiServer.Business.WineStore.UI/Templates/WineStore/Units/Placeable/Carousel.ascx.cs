using System;
using System.Collections.ObjectModel;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Business.WineStore.Controllers;
using CarouselImage = EPiServer.Business.WineStore.Controllers.Carousel;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Rolling promotion images; the images go to the carousel script (jquery.carousel.js) as data.
    /// </summary>
    public partial class Carousel : ControlBase
    {
        private readonly CarouselController _carouselController = new CarouselController();

        /// <summary>
        /// Gets or sets the images to roll.
        /// </summary>
        public Collection<CarouselImage> CarouselImages { get; set; }

        /// <summary>
        /// Without images the container is hidden and no script is written.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            CarouselContainer.Visible = CarouselImages != null && CarouselImages.Count > 0;
            if (CarouselContainer.Visible)
            {
                Page.RegisterClientScriptFile("jquery.carousel.js", UriSupport.ResolveUrlBySettings("~/Templates/WineStore/Scripts/jquery.carousel.js"));
                Page.ClientScript.RegisterStartupScript(typeof(Carousel), ClientID, _carouselController.GetCarouselScripts(CarouselImages, CarouselContainer.ClientID), true);
            }

            base.OnPreRender(e);
        }
    }
}
