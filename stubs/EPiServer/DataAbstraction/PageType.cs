// Stand-in for the CMS host library (EPiServer.DataAbstraction): page types.
using EPiServer.Core;

namespace EPiServer.DataAbstraction
{
    public class PageType
    {
        public int ID { get; set; }

        /// <summary>The page type with that name (exact match), or null when the site has none.</summary>
        public static PageType Load(string name)
        {
            var type = PageStore.Current.FindPageType(name);
            return type == null ? null : new PageType { ID = type.Id };
        }
    }
}
