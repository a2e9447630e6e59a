/*
 * Gives a catalog entry page the catalog node to show: the region found for the entry's Code, or
 * else the first node the entry is linked to. It also reports whether that node is the region, and
 * applies ToHtmlEncoded to the page title after the base headers are rendered.
 */
using EPiServer.Business.Commerce;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.BaseControls;

namespace EPiServer.Business.WineStore.Objects
{
    public class BaseCatalogTemplate : BaseEntryTemplate
    {
        private CatalogNode _regionNode;

        public CatalogNode Node
        {
            // The region lookup is repeated on each read until it returns a node. Only a non-null
            // region is kept, so a missing region always falls back to GetFirstCatalogNode.
            get
            {
                if(_regionNode == null)
                {
                    _regionNode = new Helpers.ProductHelper().GetRegion(Code);
                }
                
                return _regionNode ?? GetFirstCatalogNode();
            }
        }

        private CatalogNode GetFirstCatalogNode()
        {
            if (Entry == null || Entry.Nodes == null || Entry.Nodes.CatalogNode.Length == 0)
            {
                return null;
            }

            return Entry.Nodes.CatalogNode[0];
        }

        public bool IsRegion
        {
            get
            {
                // Compares by reference, so this is true only when Node came from the region
                // lookup and not from the fallback. Reading Node here can itself trigger that
                // lookup.
                return Node != null && Node == _regionNode;
            }
        }

        protected override void RenderHeaders()
        {
            base.RenderHeaders();

            Page.Title = Page.Title.ToHtmlEncoded();
        }
    }
}
