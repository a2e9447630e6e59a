// Stand-in for the CMS host library (EPiServer): a mutable URL (prefix, path, query values, fragment).
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace EPiServer
{
    /// <summary>
    /// Unlike the EPiServer UrlBuilder, which has separate public Scheme, Host and Port parts and a
    /// public Path, this stub keeps everything before the path as one private text prefix and makes
    /// Path internal.
    /// </summary>
    public class UrlBuilder
    {
        private const string LanguageKey = "epslanguage";
        private readonly NameValueCollection _query = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        private string _authority = string.Empty;
        private string _fragment = string.Empty;

        public UrlBuilder(string url)
        {
            Parse(url ?? string.Empty);
        }

        public UrlBuilder(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            Parse(uri.OriginalString);
        }

        /// <summary>Path part (without scheme/host, query and fragment).</summary>
        internal string Path { get; set; }

        public NameValueCollection QueryCollection
        {
            get { return _query; }
        }

        public string QueryLanguage
        {
            get { return _query[LanguageKey]; }
            set
            {
                if (value == null)
                {
                    _query.Remove(LanguageKey);
                }
                else
                {
                    _query[LanguageKey] = value;
                }
            }
        }

        public Uri Uri
        {
            get { return new Uri(ToString(), UriKind.RelativeOrAbsolute); }
        }

        public void MergeQueryCollection(NameValueCollection collection)
        {
            if (collection == null)
            {
                return;
            }
            foreach (string key in collection.AllKeys)
            {
                if (key != null)
                {
                    _query[key] = collection[key];
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder(_authority).Append(Path);
            var separator = '?';
            foreach (string key in _query.AllKeys)
            {
                var values = _query.GetValues(key);
                if (values == null)
                {
                    continue;
                }
                foreach (var value in values)
                {
                    sb.Append(separator);
                    separator = '&';
                    if (key != null)
                    {
                        sb.Append(HttpUtility.UrlEncode(key)).Append('=');
                    }
                    sb.Append(HttpUtility.UrlEncode(value ?? string.Empty));
                }
            }
            if (_fragment.Length > 0)
            {
                sb.Append('#').Append(_fragment);
            }
            return sb.ToString();
        }

        private void Parse(string url)
        {
            var hash = url.IndexOf('#');
            if (hash >= 0)
            {
                _fragment = url.Substring(hash + 1);
                url = url.Substring(0, hash);
            }
            var question = url.IndexOf('?');
            if (question >= 0)
            {
                var query = HttpUtility.ParseQueryString(url.Substring(question + 1));
                foreach (string key in query.AllKeys)
                {
                    foreach (var value in query.GetValues(key) ?? new string[0])
                    {
                        _query.Add(key, value);
                    }
                }
                url = url.Substring(0, question);
            }
            var scheme = url.IndexOf("://", StringComparison.Ordinal);
            if (scheme > 0)
            {
                var slash = url.IndexOf('/', scheme + 3);
                _authority = slash < 0 ? url : url.Substring(0, slash);
                url = slash < 0 ? "/" : url.Substring(slash);
            }
            Path = url;
        }
    }
}
