/*
 * Passes the current page's FirstAdvertise and SecondAdvertise property values to the carousel
 * markup. A value that is missing or is not a string becomes an empty string.
 */
using System.Web.UI;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable
{
    /// <summary>
    /// Print images for carousel
    /// </summary>
    public class Advertises : ControlBase
    {
        protected string FirstAdvertise
        {
            get
            {
                return CurrentPage["FirstAdvertise"] as string ?? string.Empty;
            }
        }

        protected string SecondAdvertise
        {
            get
            {
                return CurrentPage["SecondAdvertise"] as string ?? string.Empty;
            }
        }
    }
}
