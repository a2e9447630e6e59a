// Stand-in for the CMS host library (EPiServer.Core): the page reference value type (id plus provider name).
using System;
using System.Globalization;

namespace EPiServer.Core
{
    [Serializable]
    public class PageReference : IEquatable<PageReference>
    {
        private const string RemoteSeparator = "__";
        private static readonly PageReference _emptyReference = new PageReference(0);

        public PageReference(int id)
            : this(id, null)
        {
        }

        public PageReference(int id, string remoteSite)
        {
            ID = id;
            RemoteSite = remoteSite ?? string.Empty;
        }

        public int ID { get; private set; }

        /// <summary>Name of the page provider serving the page; empty for local pages.</summary>
        public string RemoteSite { get; private set; }

        public static PageReference EmptyReference
        {
            get { return _emptyReference; }
        }

        /// <summary>The site's start page, from the page data.</summary>
        public static PageReference StartPage
        {
            // The start page is read here from the page data file, whereas EPiServer takes it from
            // the site configuration; RootPage and WasteBasket below come from the same file.
            get { return PageStore.Current.StartPage; }
        }

        public static PageReference RootPage
        {
            get { return PageStore.Current.RootPage; }
        }

        public static PageReference WasteBasket
        {
            get { return PageStore.Current.WasteBasket; }
        }

        public static bool IsNullOrEmpty(PageReference pageLink)
        {
            return pageLink == null || pageLink.ID == 0;
        }

        public bool IsRemote()
        {
            return RemoteSite.Length > 0;
        }

        public bool Equals(PageReference other)
        {
            return !ReferenceEquals(other, null) && ID == other.ID && string.Equals(RemoteSite, other.RemoteSite, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PageReference);
        }

        public override int GetHashCode()
        {
            return ID ^ StringComparer.OrdinalIgnoreCase.GetHashCode(RemoteSite);
        }

        public static bool operator ==(PageReference left, PageReference right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(PageReference left, PageReference right)
        {
            return !(left == right);
        }

        /// <summary>"id", or "id__provider" for a provider page.</summary>
        public override string ToString()
        {
            var id = ID.ToString(CultureInfo.InvariantCulture);
            return IsRemote() ? id + RemoteSeparator + RemoteSite : id;
        }

        internal static bool TryParse(string text, out PageReference pageLink)
        {
            pageLink = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            // This stub keeps no work version, so a versioned form such as "5_12", which EPiServer
            // parses as page 5 version 12, is rejected here.
            var separator = text.IndexOf(RemoteSeparator, StringComparison.Ordinal);
            var idText = separator < 0 ? text : text.Substring(0, separator);
            int id;
            if (!int.TryParse(idText, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return false;
            }
            pageLink = new PageReference(id, separator < 0 ? null : text.Substring(separator + RemoteSeparator.Length));
            return true;
        }
    }
}
