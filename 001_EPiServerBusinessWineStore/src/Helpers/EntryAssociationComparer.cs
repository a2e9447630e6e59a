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
            // Equals expects Entry and ID to be set, while GetHashCode maps a missing entry or ID
            // to 0.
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
