// Stand-in for the Lucene.Net search library: only the exception class that the wine store catches.
using System;

namespace Lucene.Net.Search
{
    public class BooleanQuery
    {
        /// <summary>Thrown when a query expands to more clauses than the search engine allows.</summary>
        [Serializable]
        public class TooManyClauses : Exception
        {
            public TooManyClauses() : base("maxClauseCount is exceeded")
            {
            }
        }
    }
}
