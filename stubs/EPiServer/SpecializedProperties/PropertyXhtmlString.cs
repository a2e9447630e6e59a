// Stand-in for the CMS host library (EPiServer.SpecializedProperties): the XHTML text property.
using EPiServer.Core;

namespace EPiServer.SpecializedProperties
{
    public class PropertyXhtmlString : PropertyLongString
    {
        public PropertyXhtmlString(string value)
            : base(null, value)
        {
        }
    }
}
