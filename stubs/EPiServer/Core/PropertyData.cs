// Stand-in for the CMS host library (EPiServer.Core): page properties (name, declared value type, value) and their collection.
using System;
using System.Collections.ObjectModel;
using System.Web;

namespace EPiServer.Core
{
    [Serializable]
    public class PropertyData
    {
        public PropertyData(string name, Type propertyValueType, object value)
        {
            Name = name;
            PropertyValueType = propertyValueType;
            Value = value;
        }

        public string Name { get; private set; }

        public virtual object Value { get; set; }

        /// <summary>Declared type of the value (e.g. PageReference, int, string).</summary>
        public Type PropertyValueType { get; private set; }

        public virtual bool IsNull
        {
            get
            {
                var text = Value as string;
                return Value == null || (text != null && text.Length == 0);
            }
        }

        /// <summary>The value as HTML-ready text.</summary>
        public virtual string ToWebString()
        {
            return HttpUtility.HtmlEncode(ToString());
        }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }
    }

    [Serializable]
    public class PropertyPageReference : PropertyData
    {
        public PropertyPageReference(string name, PageReference pageLink)
            : base(name, typeof(PageReference), pageLink)
        {
        }

        public PageReference PageLink
        {
            get { return Value as PageReference; }
        }

        public override bool IsNull
        {
            get { return PageReference.IsNullOrEmpty(PageLink); }
        }
    }

    /// <summary>A long text property; its web string is the text itself (it may hold markup).</summary>
    [Serializable]
    public class PropertyLongString : PropertyData
    {
        public PropertyLongString(string name, string value)
            : base(name, typeof(string), value)
        {
        }

        public override string ToWebString()
        {
            return ToString();
        }
    }

    /// <summary>Properties of a page by name (case-insensitive); the indexer gives null for a missing name.</summary>
    [Serializable]
    public class PropertyDataCollection : Collection<PropertyData>
    {
        public PropertyData this[string name]
        {
            get
            {
                foreach (var property in this)
                {
                    if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return property;
                    }
                }
                return null;
            }
        }
    }
}
