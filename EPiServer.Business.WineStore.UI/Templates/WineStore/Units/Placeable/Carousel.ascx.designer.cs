namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    public partial class Carousel
    {
        protected global::System.Web.UI.WebControls.Panel CarouselContainer;
    }
}
