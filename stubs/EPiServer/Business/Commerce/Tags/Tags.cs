// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Tags): popular search phrases with their hit counts.
using System;
using System.Collections.Generic;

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

    /// <summary>Store of the phrases searched for on the site and their hit counts.</summary>
    public static class PopularSearchPhrases
    {
        /// <summary>All stored phrases with their hit counts.</summary>
        public static TagCollection List()
        {
            throw new NotImplementedException();
        }

        /// <summary>Adds one hit to each phrase (storing phrases not yet known).</summary>
        public static void IncreaseHit(TagCollection phrases)
        {
            throw new NotImplementedException();
        }
    }
}
