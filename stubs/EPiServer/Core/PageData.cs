// Stand-in for the CMS host library (EPiServer.Core): a CMS page as a bag of named properties.
using System;

namespace EPiServer.Core
{
    /// <summary>
    /// All values, the built-in ones included, live in <see cref="Property"/>; the typed members read
    /// the built-in properties PageLink, PageParentLink, PageName, PageLinkURL, PageGUID, PageTypeID,
    /// PageLanguageID, PageLanguageBranch, PageVisibleInMenu, PageHasTemplate, PageIsVisibleOnSite,
    /// PageChanged and PageChangedBy.
    /// </summary>
    [Serializable]
    public class PageData
    {
        private readonly PropertyDataCollection _property = new PropertyDataCollection();

        public PropertyDataCollection Property
        {
            get { return _property; }
        }

        /// <summary>Raw value of the named property, or null.</summary>
        public object this[string name]
        {
            get
            {
                var property = _property[name];
                return property == null ? null : property.Value;
            }
        }

        public PageReference PageLink
        {
            get { return this["PageLink"] as PageReference; }
        }

        public PageReference ParentLink
        {
            get { return this["PageParentLink"] as PageReference; }
        }

        public string PageName
        {
            get { return this["PageName"] as string; }
        }

        /// <summary>Internal URL of the page.</summary>
        public string LinkURL
        {
            get { return this["PageLinkURL"] as string; }
        }

        public Guid PageGuid
        {
            get { return Get<Guid>("PageGUID"); }
        }

        public int PageTypeID
        {
            get { return Get<int>("PageTypeID"); }
        }

        public string LanguageID
        {
            get { return this["PageLanguageID"] as string; }
        }

        public string LanguageBranch
        {
            get { return this["PageLanguageBranch"] as string; }
        }

        public bool VisibleInMenu
        {
            get { return Get<bool>("PageVisibleInMenu"); }
        }

        public bool HasTemplate
        {
            get { return Get<bool>("PageHasTemplate"); }
        }

        public bool IsVisibleOnSite
        {
            get { return Get<bool>("PageIsVisibleOnSite"); }
        }

        public DateTime Changed
        {
            get { return Get<DateTime>("PageChanged"); }
        }

        public string ChangedBy
        {
            get { return this["PageChangedBy"] as string; }
        }

        private T Get<T>(string name) where T : struct
        {
            var value = this[name];
            return value is T ? (T)value : default(T);
        }
    }
}
