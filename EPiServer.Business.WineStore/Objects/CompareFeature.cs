/*
 * Holds one titled comparison feature, a flag for whether its values are equal, and its attribute
 * strings. The collection is created per instance and has no setter, so callers add to it
 * directly.
 */
using System.Collections.ObjectModel;

namespace EPiServer.Business.WineStore.Objects
{
    public class CompareFeature
    {
        private Collection<string> _attributes = new Collection<string>();

        public string Title { get; set; }

        public bool EqualValues { get; set; }

        public Collection<string> Attributes
        {
            get
            {
                return _attributes;
            }
        }
    }
}
