/*
 * Keeps a bounded, most-recent-first list of distinct codes. The list is parsed from and
 * serialised to a single string through MappedPPDB's SplitKey and BuildKey. The constructor fills
 * it from a stored string, AddHistory moves or inserts a code at the front, and History and
 * StringList read it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Business.Commerce.Providers;

namespace EPiServer.Business.WineStore.Controllers
{
    public class HistoryManager
    {        
        /// <summary>
        /// Index 0 holds the newest code. The list never holds more than _limit items and never
        /// holds duplicates; comparison is ordinal and case-sensitive.
        /// </summary>
        private readonly List<string> _values;
        private readonly int _limit;
        
        public HistoryManager(string values, int limit)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values", "values can not be null");
            }

            // A limit below 1 is rejected with InvalidDataException.
            if (limit < 1)
            {
                throw new System.IO.InvalidDataException("limit");
            }
            
            _values = new List<string>(limit);
            _limit = limit;

            if (string.IsNullOrEmpty(values))
            {
                return;
            }

            // An ArgumentOutOfRangeException during splitting stops parsing but keeps the codes
            // already added.
            try
            {
                foreach (var s in MappedPPDB.SplitKey(values))
                {
                    // Empty pieces, duplicates and pieces beyond the limit are dropped. With limit
                    // 2 and pieces a, b, a, c, the list becomes a, b.
                    if (!string.IsNullOrEmpty(s) && !_values.Contains(s) && _values.Count < limit)
                    {
                        _values.Add(s);
                    }
                }
            }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>
        /// Returns false for a null or empty code; otherwise the code ends up first. With limit 3
        /// and list [a, b, c], adding d drops c and gives [d, a, b], while adding b gives [b, a,
        /// c].
        /// </summary>
        public bool AddHistory(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            if (!_values.Contains(code))
            {
                if (_values.Count == _limit)
                {
                    _values.RemoveAt(_values.Count - 1);
                }
            }
            else
            {
                _values.Remove(code);
            }

            _values.Insert(0, code);
            return true;
        }

        public string History
        {
            get
            {
                if (_values.Count == 0)
                {
                    return string.Empty;
                }

                return MappedPPDB.BuildKey(_values.ToArray());
            }
        }

        public ICollection<string> StringList
        {
            get
            {
                if (_values.Count > 0)
                {
                    // Returns a copy, so callers cannot change the stored history.
                    return _values.ToList();
                }

                return new List<string>();
            }
        }
    }
}
