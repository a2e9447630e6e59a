using System.Collections.Generic;
using Mediachase.Commerce.Catalog.Objects;

namespace EPiServer.Business.WineStore.Helpers
{
    /// <summary>
    /// Treats associations as equal when their entries share an ID.
    /// </summary>
    public class EntryAssociationComparer : IEqualityComparer<EntryAssociation>
    {
        public bool Equals(EntryAssociation x, EntryAssociation y)
        {
            // An association whose entry is not loaded or has no ID shares no ID with another.
            if (x.Entry == null || x.Entry.ID == null || y.Entry == null || y.Entry.ID == null)
            {
                return ReferenceEquals(x, y);
            }
            return x.Entry.ID.Equals(y.Entry.ID);
        }

        public int GetHashCode(EntryAssociation obj)
        {
            if (obj.Entry == null || obj.Entry.ID == null)
            {
                return 0;
            }
            return obj.Entry.ID.GetHashCode();
        }
    }
}
