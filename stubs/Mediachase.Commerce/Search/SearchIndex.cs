// Stand-in for the commerce host library (Mediachase.Search): the in-memory index of the catalog entries, the filter configuration and the search over them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Lucene.Net.Search;
using Mediachase.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Website;
using Mediachase.Search.Extensions;

namespace Mediachase.Search
{
    /// <summary>The search filters of App_Data/SearchFilters.xml (none when the file is missing); loaded again when the file changes.</summary>
    internal sealed class SearchFilterConfiguration
    {
        private const string RelativePath = "App_Data/SearchFilters.xml";
        private static readonly object Sync = new object();
        private static SearchFilterConfiguration _current;
        private static DateTime _loadedWriteTime;

        public List<SearchFilter> Filters { get; } = new List<SearchFilter>();

        public static SearchFilterConfiguration Current
        {
            get
            {
                var path = HostState.MapPath(RelativePath);
                var writeTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                lock (Sync)
                {
                    if (_current == null || writeTime != _loadedWriteTime)
                    {
                        _current = writeTime == DateTime.MinValue ? new SearchFilterConfiguration() : Load(path);
                        _loadedWriteTime = writeTime;
                    }
                    return _current;
                }
            }
        }

        private static SearchFilterConfiguration Load(string path)
        {
            XElement root;
            try
            {
                root = XDocument.Load(path).Root;
            }
            catch (Exception ex)
            {
                throw new SearchException("The search filter configuration cannot be read: " + path, ex);
            }
            var configuration = new SearchFilterConfiguration();
            foreach (var f in root.Elements("Filter"))
            {
                var filter = new SearchFilter { field = Text(f, "Field"), Name = Text(f, "Name") ?? Text(f, "Field") };
                if (string.IsNullOrEmpty(filter.field))
                {
                    throw new SearchException("SearchFilters.xml: a Filter without Field.");
                }
                foreach (var v in f.Elements("Value"))
                    filter.SimpleValues.Add(new SimpleValue { key = Text(v, "Key"), Name = Text(v, "Name") ?? Text(v, "Key") });
                foreach (var v in f.Elements("Range"))
                    filter.RangeValues.Add(new RangeValue { key = Text(v, "Key"), Name = Text(v, "Name") ?? Text(v, "Key"), Lower = Number(v, "Lower"), Upper = Number(v, "Upper") });
                foreach (var v in f.Elements("PriceRange"))
                    filter.PriceRangeValues.Add(new PriceRangeValue { key = Text(v, "Key"), Name = Text(v, "Name") ?? Text(v, "Key"), Currency = Text(v, "Currency"), Lower = Number(v, "Lower"), Upper = Number(v, "Upper") });
                configuration.Filters.Add(filter);
            }
            return configuration;
        }

        private static string Text(XElement e, string name)
        {
            var attribute = e.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        private static decimal? Number(XElement e, string name)
        {
            var text = Text(e, name);
            return string.IsNullOrEmpty(text) ? (decimal?)null : decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A value of an index field: the value itself and its display name.</summary>
    internal sealed class IndexValue
    {
        public string Value;
        public string Name;
    }

    /// <summary>The indexed form of one catalog entry.</summary>
    internal sealed class IndexDocument
    {
        public EntryRecord Entry;
        public CatalogRecord Catalog;
        public readonly List<string> Outlines = new List<string>();
        public string[] NameTokens;
        public string[] Tokens;
        public readonly Dictionary<string, List<IndexValue>> Fields = new Dictionary<string, List<IndexValue>>(StringComparer.OrdinalIgnoreCase);

        public IEnumerable<IndexValue> Values(string field)
        {
            List<IndexValue> values;
            return field != null && Fields.TryGetValue(field, out values) ? values : Enumerable.Empty<IndexValue>();
        }

        public void Add(string field, string value, string name)
        {
            if (string.IsNullOrEmpty(field) || string.IsNullOrEmpty(value)) return;
            List<IndexValue> values;
            if (!Fields.TryGetValue(field, out values)) Fields[field] = values = new List<IndexValue>();
            if (!values.Any(v => string.Equals(v.Value, value, StringComparison.OrdinalIgnoreCase)))
                values.Add(new IndexValue { Value = value, Name = string.IsNullOrEmpty(name) ? value : name });
        }
    }

    /// <summary>The results of one search: the total, the requested page and the facets of all matches.</summary>
    internal sealed class SearchResults : ISearchResults
    {
        public SearchIndex Index;
        public int TotalCount;
        public IndexDocument[] Page;
        public FacetGroup[] Groups;

        /// <summary>The facet groups; the array is a FacetGroup[] (callers cache and read it back as such).</summary>
        public ISearchFacetGroup[] FacetGroups
        {
            get { return Groups; }
        }
    }

    /// <summary>
    /// The index of the catalog entries, built from the catalog data; built again on BuildIndex(true)
    /// and whenever the catalog data was loaded again (its file changed).
    /// </summary>
    internal sealed class SearchIndex
    {
        /// <summary>The most terms a phrase may expand to, as in a boolean query engine.</summary>
        private const int MaxClauseCount = 1024;
        private static readonly object Sync = new object();
        private static SearchIndex _current;

        private SearchIndex(CatalogStore store)
        {
            Store = store;
        }

        public CatalogStore Store { get; }
        public List<IndexDocument> Documents { get; } = new List<IndexDocument>();

        public static SearchIndex Current
        {
            get
            {
                var store = CatalogStore.Current;
                lock (Sync)
                {
                    if (_current == null || !ReferenceEquals(_current.Store, store)) _current = Create(store);
                    return _current;
                }
            }
        }

        public static void Build(bool rebuild)
        {
            var store = CatalogStore.Current;
            lock (Sync)
            {
                if (rebuild || _current == null || !ReferenceEquals(_current.Store, store)) _current = Create(store);
            }
        }

        /// <summary>The outline of a node: its catalog's name and the codes from the top node down, joined by '/'; null for no node.</summary>
        public static string Outline(CatalogStore store, NodeRecord node)
        {
            if (node == null) return null;
            var codes = new List<string>();
            for (var n = node; n != null && codes.Count < 64; n = n.ParentNodeId == 0 ? null : store.FindNode(n.ParentNodeId))
                codes.Insert(0, n.Code);
            var catalog = store.FindCatalog(node.CatalogId);
            codes.Insert(0, catalog == null ? string.Empty : catalog.Name);
            return string.Join("/", codes);
        }

        /// <summary>Lower-case words without accents, from text that may hold HTML.</summary>
        public static string[] Tokenize(string text)
        {
            if (string.IsNullOrEmpty(text)) return new string[0];
            text = HttpUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " ")).Normalize(NormalizationForm.FormD);
            var words = new List<string>();
            var word = new StringBuilder();
            foreach (var c in text)
            {
                if (char.IsLetterOrDigit(c))
                {
                    word.Append(char.ToLowerInvariant(c));
                }
                else if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark && word.Length > 0)
                {
                    words.Add(word.ToString());
                    word.Clear();
                }
            }
            if (word.Length > 0) words.Add(word.ToString());
            return words.ToArray();
        }

        /// <summary>
        /// This stub builds the index in memory from the catalog data on each rebuild, and each
        /// search scans every document. The library's Lucene provider instead builds an index on
        /// disk and queries it.
        /// </summary>
        private static SearchIndex Create(CatalogStore store)
        {
            var index = new SearchIndex(store);
            foreach (var entry in store.Entries)
            {
                var doc = new IndexDocument { Entry = entry, Catalog = store.FindCatalog(entry.CatalogId) };
                var text = new List<string> { entry.Name, entry.Code };
                foreach (var meta in entry.Meta)
                {
                    text.Add(meta.Value);
                    foreach (var part in (meta.Value ?? string.Empty).Split(','))
                        doc.Add(meta.Key, part.Trim(), part.Trim());
                }
                foreach (var seo in entry.Seo)
                    text.AddRange(new[] { seo.Title, seo.Description, seo.Keywords });
                foreach (var node in entry.NodeCodes.Select(store.FindNode).Where(n => n != null))
                {
                    doc.Outlines.Add(Outline(store, node));
                    for (var n = node; n != null; n = n.ParentNodeId == 0 ? null : store.FindNode(n.ParentNodeId))
                    {
                        var metaClass = store.FindMetaClass(n.MetaClassId);
                        var displayName = n.Meta.Where(m => m.Key == "DisplayName").Select(m => m.Value).FirstOrDefault();
                        if (metaClass != null) doc.Add(metaClass.Name.ToLowerInvariant(), n.Code, string.IsNullOrEmpty(displayName) ? n.Name : displayName);
                        if (n.ParentNodeId == n.Id) break;
                    }
                }
                doc.NameTokens = Tokenize(entry.Name + " " + entry.Meta.Where(m => m.Key == "DisplayName").Select(m => m.Value).FirstOrDefault());
                doc.Tokens = text.SelectMany(Tokenize).ToArray();
                index.Documents.Add(doc);
            }
            return index;
        }

        /// <summary>
        /// The entries that are active and within their dates, in live catalogs (the named ones, else those
        /// of the current site), under one of the outlines (if any), holding every word of the phrase (as a
        /// word or the start of one) and matching every selected filter; with the facets of those entries.
        /// </summary>
        public SearchResults Search(CatalogEntrySearchCriteria criteria)
        {
            var now = FrameworkContext.Current.CurrentDateTime;
            var currency = criteria.Currency ?? SiteContext.Current.CurrencyCode;
            var catalogNames = criteria.CatalogNames.Cast<string>().ToList();
            var siteId = catalogNames.Count == 0 ? SiteContext.Current.SiteId : Guid.Empty;
            var outlines = criteria.Outlines == null ? new List<string>() : criteria.Outlines.Cast<string>().Where(o => !string.IsNullOrEmpty(o)).ToList();
            var terms = Tokenize(criteria.SearchPhrase).Distinct().ToArray();
            // This stub counts only the distinct words of the phrase against the limit. Lucene
            // counts the clauses after prefix and wildcard terms have been expanded against the
            // index, so Lucene can throw where this stub does not.
            if (terms.Length > MaxClauseCount) throw new BooleanQuery.TooManyClauses();
            var hasPhrase = !string.IsNullOrWhiteSpace(criteria.SearchPhrase);

            var scored = new List<KeyValuePair<IndexDocument, int>>();
            foreach (var doc in Documents)
            {
                if (doc.Catalog == null) continue;
                if (catalogNames.Count > 0
                    ? !catalogNames.Contains(doc.Catalog.Name, StringComparer.OrdinalIgnoreCase)
                    : doc.Catalog.SiteId != siteId || !Live(doc.Catalog.IsActive, doc.Catalog.StartDate, doc.Catalog.EndDate, now)) continue;
                if (!Live(doc.Entry.IsActive, doc.Entry.StartDate, doc.Entry.EndDate, now)) continue;
                if (outlines.Count > 0 && !doc.Outlines.Any(d => outlines.Any(o => string.Equals(d, o, StringComparison.OrdinalIgnoreCase) || d.StartsWith(o.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase)))) continue;
                var score = 0;
                if (hasPhrase)
                {
                    if (terms.Length == 0) continue;
                    var all = true;
                    foreach (var term in terms)
                    {
                        // A word matches any token it starts, and hits in the name count twice.
                        // This score is the stub's own ranking, not Lucene's relevance scoring, so
                        // the order of results can differ from the library's.
                        var hits = doc.Tokens.Count(t => t.StartsWith(term, StringComparison.Ordinal)) + 2 * doc.NameTokens.Count(t => t.StartsWith(term, StringComparison.Ordinal));
                        if (hits == 0) { all = false; break; }
                        score += hits;
                    }
                    if (!all) continue;
                }
                if (!criteria.Filters.All(f => Matches(doc, f.Filter, f.SimpleValue, f.RangeValue, f.PriceRangeValue))) continue;
                scored.Add(new KeyValuePair<IndexDocument, int>(doc, score));
            }

            var sorted = Sort(scored, criteria.Sort == null ? null : criteria.Sort.Field, currency).ToList();
            var start = Math.Max(0, criteria.StartingRecord);
            var page = sorted.Skip(start);
            if (criteria.RecordsToRetrieve > 0) page = page.Take(criteria.RecordsToRetrieve);
            return new SearchResults
            {
                Index = this,
                TotalCount = sorted.Count,
                Page = page.ToArray(),
                Groups = Facets(sorted, currency)
            };
        }

        /// <summary>The filter's value named by <paramref name="key"/> (case-insensitive), or null.</summary>
        public FilterSelection Select(SearchFilter filter, string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            var price = filter.PriceRangeValues.FirstOrDefault(v => string.Equals(v.key, key, StringComparison.OrdinalIgnoreCase));
            if (price != null) return new FilterSelection { Filter = filter, PriceRangeValue = price, ValueName = price.Name };
            var range = filter.RangeValues.FirstOrDefault(v => string.Equals(v.key, key, StringComparison.OrdinalIgnoreCase));
            if (range != null) return new FilterSelection { Filter = filter, RangeValue = range, ValueName = range.Name };
            var simple = filter.SimpleValues.FirstOrDefault(v => string.Equals(v.key, key, StringComparison.OrdinalIgnoreCase));
            if (simple != null) return new FilterSelection { Filter = filter, SimpleValue = simple, ValueName = simple.Name };
            if (filter.HasConfiguredValues) return null;
            var found = Documents.SelectMany(d => d.Values(filter.field)).FirstOrDefault(v => string.Equals(v.Value, key, StringComparison.OrdinalIgnoreCase));
            var value = found == null ? key : found.Value;
            return new FilterSelection { Filter = filter, SimpleValue = new SimpleValue { key = value, Name = found == null ? key : found.Name }, ValueName = found == null ? key : found.Name };
        }

        private static bool Live(bool isActive, DateTime start, DateTime end, DateTime now)
        {
            return isActive && start <= now && (end == DateTime.MinValue || end >= now);
        }

        private bool Matches(IndexDocument doc, SearchFilter filter, SimpleValue simple, RangeValue range, PriceRangeValue priceRange)
        {
            if (priceRange != null)
            {
                var price = Price(doc, priceRange.Currency);
                return price != null && InRange(price.Value, priceRange.Lower, priceRange.Upper);
            }
            if (range != null)
            {
                return doc.Values(filter.field).Any(v =>
                {
                    var number = Number(v.Value);
                    return number != null && InRange(number.Value, range.Lower, range.Upper);
                });
            }
            return simple != null && doc.Values(filter.field).Any(v => string.Equals(v.Value, simple.key, StringComparison.OrdinalIgnoreCase));
        }

        private static bool InRange(decimal value, decimal? lower, decimal? upper)
        {
            return (lower == null || value >= lower.Value) && (upper == null || value < upper.Value);
        }

        /// <summary>The leading number of a value ("13.5%" gives 13.5), or null.</summary>
        private static decimal? Number(string value)
        {
            var match = Regex.Match(value ?? string.Empty, @"^\s*-?\d+(\.\d+)?");
            decimal number;
            return match.Success && decimal.TryParse(match.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number : (decimal?)null;
        }

        /// <summary>The entry's list price in <paramref name="currency"/>; null without a price or a rate.</summary>
        private decimal? Price(IndexDocument doc, string currency)
        {
            var variation = doc.Entry.Variation;
            if (variation == null) return null;
            if (string.IsNullOrEmpty(currency) || string.IsNullOrEmpty(variation.Currency)) return variation.ListPrice;
            var rate = Store.Rate(variation.Currency, currency);
            return rate == null ? (decimal?)null : Math.Round(variation.ListPrice * rate.Value, 2);
        }

        private IEnumerable<IndexDocument> Sort(List<KeyValuePair<IndexDocument, int>> scored, string field, string currency)
        {
            var byName = StringComparer.OrdinalIgnoreCase;
            if (string.IsNullOrEmpty(field))
                return scored.OrderByDescending(s => s.Value).ThenBy(s => s.Key.Entry.Name, byName).ThenBy(s => s.Key.Entry.Id).Select(s => s.Key);
            var docs = scored.Select(s => s.Key);
            switch (field.ToLowerInvariant())
            {
                case "name":
                    return docs.OrderBy(d => d.Entry.Name, byName).ThenBy(d => d.Entry.Id);
                case "code":
                    return docs.OrderBy(d => d.Entry.Code, byName);
                case "price":
                    return docs.OrderBy(d => Price(d, currency) ?? decimal.MaxValue).ThenBy(d => d.Entry.Name, byName);
                default:
                    return docs.OrderBy(d => d.Values(field).Select(v => v.Name).FirstOrDefault() == null ? 1 : 0)
                        .ThenBy(d => d.Values(field).Select(v => v.Name).FirstOrDefault(), byName).ThenBy(d => d.Entry.Name, byName);
            }
        }

        /// <summary>For each configured filter, its values with the number of matches holding them; values and groups without matches are left out.</summary>
        private FacetGroup[] Facets(List<IndexDocument> matches, string currency)
        {
            var groups = new List<FacetGroup>();
            foreach (var filter in SearchFilterConfiguration.Current.Filters)
            {
                var group = new FacetGroup(filter.field, filter.Name);
                var facets = new List<ISearchFacet>();
                if (filter.HasConfiguredValues)
                {
                    foreach (var v in filter.PriceRangeValues.Where(v => string.Equals(v.Currency, currency, StringComparison.OrdinalIgnoreCase)))
                        facets.Add(new Facet(group, v.key, v.Name, matches.Count(d => Matches(d, filter, null, null, v))));
                    foreach (var v in filter.RangeValues)
                        facets.Add(new Facet(group, v.key, v.Name, matches.Count(d => Matches(d, filter, null, v, null))));
                    foreach (var v in filter.SimpleValues)
                        facets.Add(new Facet(group, v.key, v.Name, matches.Count(d => Matches(d, filter, v, null, null))));
                }
                else
                {
                    facets.AddRange(matches
                        .SelectMany(d => d.Values(filter.field))
                        .GroupBy(v => v.Value, StringComparer.OrdinalIgnoreCase)
                        .Select(g => new Facet(group, g.First().Value, g.First().Name, g.Count()))
                        .OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase));
                }
                group.Facets = facets.Where(f => f.Count > 0).ToArray();
                if (group.Facets.Length > 0) groups.Add(group);
            }
            return groups.ToArray();
        }
    }
}
