/*
 * Backs a quick-search box with popular search phrases. It lists the phrases by hit count,
 * prepends a default placeholder tag and records a new search. The phrase source, hit recorder and
 * default item text are injected. The parameterless constructor uses PopularSearchPhrases and the
 * translated "/WineStore/Home/PopularSearches" text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.Commerce;
using EPiServer.Business.Commerce.Tags;
using EPiServer.Core;

namespace EPiServer.Business.WineStore.Controllers
{
    public class QuickSearchController
    {
        private string _defaultItemText;
        private Func<TagCollection> _listAllSearchPhrases;
        private Action<TagCollection> _increaseSearchPhrasesHit;

        public QuickSearchController()
            : this(LanguageManager.Instance.Translate("/WineStore/Home/PopularSearches"), PopularSearchPhrases.List, PopularSearchPhrases.IncreaseHit)
        {
        }

        public QuickSearchController(string defaultItemText, Func<TagCollection> listPopularSearchPhrases, Action<TagCollection> increaseSearchPhrasesHit)
        {
            _defaultItemText = defaultItemText;
            _listAllSearchPhrases = listPopularSearchPhrases;
            _increaseSearchPhrasesHit = increaseSearchPhrasesHit;
        }

        public IEnumerable<Tag> GetPopularSearchPhrases()
        {
            // int.MaxValue is passed so that Take keeps every phrase.
            return GetPopularSearchPhrases(int.MaxValue);
        }

        /// <summary>
        /// Phrases are ordered by TagItemsCount, highest first. A maxItem of zero or less returns
        /// them all; for example, 5 returns the five most used.
        /// </summary>
        public IEnumerable<Tag> GetPopularSearchPhrases(int maxItem)
        {
            var result = _listAllSearchPhrases().OrderByDescending(tag => tag.TagItemsCount);
            if (maxItem > 0)
            {
                return result.Take(maxItem);
            }
            return result;
        }

        /// <summary>
        /// Changes and returns the same list, with a tag holding the default text and a count of 0
        /// placed first. Null input gives null.
        /// </summary>
        public IList<Tag> InsertDefaultItemAtFirst(IList<Tag> tags)
        {
            if (tags == null)
            {
                return null;
            }

            tags.Insert(0, new Tag(_defaultItemText, 0));

            return tags;
        }

        /// <summary>
        /// A null, empty or whitespace-only query throws ArgumentNullException. Otherwise the
        /// trimmed phrase gets one more hit; for example, "  merlot " is recorded as "merlot".
        /// </summary>
        public void AddPopularSearchPhrase(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                throw new ArgumentNullException("query");
            }

            query = query.Trim();
            if (string.IsNullOrEmpty(query))
            {
                throw new ArgumentNullException("query");
            }

            _increaseSearchPhrasesHit(new TagCollection() {
                new Tag(query)
            });
        }
    }
}
