// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Providers): mapping between catalog rows and provider page ids, and its key format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mediachase.Commerce.Catalog.Dto;

namespace EPiServer.Business.Commerce.Providers
{
    public class MappedPPDBMapping
    {
        /// <summary>Id of the page the provider serves for the mapped item.</summary>
        public int Id { get; set; }
    }

    public class MappedPPDB
    {
        private static readonly MappedPPDB _instance = new MappedPPDB();

        protected MappedPPDB()
        {
        }

        public static MappedPPDB Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The mapping of the catalog entry for the named page provider. The stand-in's catalog page provider serves
        /// each entry under its CatalogEntryId, so the mapping is that id.
        /// </summary>
        public virtual MappedPPDBMapping LoadMapping(string providerName, CatalogEntryDto.CatalogEntryRow entryRow)
        {
            if (entryRow == null)
            {
                throw new ArgumentNullException("entryRow");
            }
            if (EPiServer.DataFactory.Instance.GetPageProvider(providerName) == null)
            {
                throw new ArgumentException("No page provider named '" + providerName + "' is registered.", "providerName");
            }
            return new MappedPPDBMapping { Id = entryRow.CatalogEntryId };
        }

        /// <summary>Joins the parts into one key: each part as "length:text". A null part counts as empty.</summary>
        public static string BuildKey(params string[] parts)
        {
            var builder = new StringBuilder();
            foreach (var part in parts ?? new string[0])
            {
                var text = part ?? string.Empty;
                builder.Append(text.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(text);
            }
            return builder.ToString();
        }

        /// <summary>The parts of a key made by BuildKey; ArgumentOutOfRangeException when the key is malformed.</summary>
        public static string[] SplitKey(string key)
        {
            var parts = new List<string>();
            var position = 0;
            while (key != null && position < key.Length)
            {
                var colon = key.IndexOf(':', position);
                int length;
                if (colon < 0 || !int.TryParse(key.Substring(position, colon - position), NumberStyles.None, CultureInfo.InvariantCulture, out length))
                {
                    throw new ArgumentOutOfRangeException("key", key, "Malformed key.");
                }
                parts.Add(key.Substring(colon + 1, length));
                position = colon + 1 + length;
            }
            return parts.ToArray();
        }
    }
}
