namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// The advertises of the current page (FirstAdvertise, SecondAdvertise) beside a product's
    /// details.
    /// </summary>
    public partial class WineDetailAdvertises : Advertises
    {
    }
}
