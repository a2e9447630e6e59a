// Stand-in for the commerce host library (Mediachase.Commerce.Website.Controls): store web controls.
using System.Web.UI.WebControls;

namespace Mediachase.Commerce.Website.Controls
{
    /// <summary>A radio button grouped by GroupName across naming containers (e.g. list items).</summary>
    public class GlobalRadioButton : RadioButton
    {
    }

    /// <summary>An image of a catalog item.</summary>
    public class MetaImage : Image
    {
    }
}
