// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Tags): popular search phrases with their hit counts.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using EPiServer.Common;
using Mediachase.Data.Provider;

namespace EPiServer.Business.Commerce.Tags
{
    public class Tag
    {
        public Tag(string name)
            : this(name, 0)
        {
        }

        public Tag(string name, int tagItemsCount)
        {
            Name = name;
            TagItemsCount = tagItemsCount;
        }

        public string Name { get; private set; }

        /// <summary>Number of times the phrase was used.</summary>
        public int TagItemsCount { get; private set; }
    }

    public class TagCollection : List<Tag>
    {
    }

    /// <summary>Store of the phrases searched for on the site and their hit counts (table PopularSearchPhrase;
    /// phrases differing only in case are one phrase).</summary>
    public static class PopularSearchPhrases
    {
        /// <summary>All stored phrases with their hit counts, most used first.</summary>
        public static TagCollection List()
        {
            var table = CommunityData.Table("SELECT Phrase, Hits FROM PopularSearchPhrase ORDER BY Hits DESC, Phrase");
            var tags = new TagCollection();
            tags.AddRange(table.Rows.Cast<DataRow>().Select(r => new Tag((string)r["Phrase"], Convert.ToInt32(r["Hits"], CultureInfo.InvariantCulture))));
            return tags;
        }

        /// <summary>Adds one hit to each phrase (storing phrases not yet known); blank phrases are skipped.</summary>
        public static void IncreaseHit(TagCollection phrases)
        {
            if (phrases == null)
            {
                throw new ArgumentNullException("phrases");
            }
            using (var scope = new TransactionScope())
            {
                foreach (var phrase in phrases.Where(p => p != null && !string.IsNullOrWhiteSpace(p.Name)).Select(p => p.Name.Trim()))
                {
                    CommunityData.Execute("INSERT OR IGNORE INTO PopularSearchPhrase (Phrase, Hits) VALUES (@Phrase, 0)", CommunityData.Parameter("Phrase", phrase));
                    CommunityData.Execute("UPDATE PopularSearchPhrase SET Hits = Hits + 1 WHERE Phrase = @Phrase", CommunityData.Parameter("Phrase", phrase));
                }
                scope.Complete();
            }
        }
    }
}
