/*
 * Tag for a catalog node whose text is a fixed prefix followed by the node id in invariant
 * culture, so node 42 gives "catalognodeid_42".
 */
using System.Globalization;
using EPiServer.Common.Tags;

namespace EPiServer.Business.WineStore.Objects
{
    public class CatalogNodeTag : Tag
    {
        public const string Prefix = "catalognodeid_";

        public CatalogNodeTag()
            : base()
        {
            
        }

        public CatalogNodeTag(int catalogNodeId) : 
            base(Prefix + catalogNodeId.ToString(CultureInfo.InvariantCulture))
        { }
    }
}
