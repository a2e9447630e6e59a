/*
 * Base for controls that show one catalog entry. It builds the entry's attribute list, starting
 * with wine country, region and area taken from the names of the catalog nodes above CatalogNode,
 * then adding attributes from the entry's meta class through ProductHelper. It also gives an
 * encoded product link and rating figures for the entry. Entry and CatalogNode must be set before
 * these members are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Web.WebControls;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog.Objects;
using Mediachase.Commerce.Website.Helpers;
using Mediachase.MetaDataPlus.Configurator;
using EPiServer.Business.Commerce.Services;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units
{
    public class DisplayModuleControlBase : ControlBase
    {
        private ProductHelper _productHelper = new ProductHelper();
        /// <summary>
        /// Titles given to the location attributes built from the node path.
        /// </summary>
        private const string WineCountry = "Wine Country";
        private const string Region = "Region";
        private const string Area = "Area";

        private MetaClass _currentMetaClass;

        /// <summary>
        /// Gets or sets the entry.
        /// </summary>
        /// <value>The entry.</value>
        public Entry Entry
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the current meta class.
        /// </summary>
        /// <value>The current meta class.</value>
        public MetaClass CurrentMetaClass
        {
            get
            {
                if (_currentMetaClass == null)
                {
                    try
                    {
                        // Failures are swallowed and leave the field null, so each later read
                        // tries the load again and callers may get null.
                        _currentMetaClass = MetaClass.Load(CatalogContext.MetaDataContext, this.Entry.MetaClassId);
                    }
                    catch
                    {
                    }
                }
                return _currentMetaClass;
            }
        }

        /// <summary>
        /// Gets or sets the catalog node.
        /// </summary>
        /// <value>The catalog node.</value>
        public CatalogNode CatalogNode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the entry attributes.
        /// </summary>
        /// <value>The entry attributes.</value>
        protected Collection<AttributeEntry> EntryAttributes
        {
            get
            {
                var collection = new Collection<AttributeEntry>();
                this.AddWineRegionAttributes(collection);
                // The collection is passed in already holding the location attributes.
                return _productHelper.GetListOfAttributes(this.CurrentMetaClass, this.Entry, collection);
            }
        }

        protected string GetEncodedProductPageLink()
        {
            // Builds an absolute URL and then URL-encodes it, so it can be placed as a value
            // inside another URL.
            return HttpUtility.UrlEncode(
                UriSupport.AbsoluteUrlBySettings(
                    StoreHelper.GetEntryUrl(Entry)));
        }

        protected void AddWineRegionAttributes(Collection<AttributeEntry> collection)
        {
            var list = new List<string>();
            var stringBuilder = new StringBuilder();
            var attributeEntry = new AttributeEntry { Description = string.Empty };
            var isArea = false;

            var node = CatalogNode;

            // Walks up until a node whose ParentNodeId is 0 or less, collecting names from
            // CatalogNode upward; that top node itself is not added.
            while (node.ParentNodeId > 0)
            {
                list.Add(node.Name);
                node = CatalogContext.Current.GetCatalogNode(node.ParentNodeId);
            }

            // After reversing, the list runs from the top down; e.g. path T > A > B > C > D with
            // CatalogNode D gives A, B, C, D.
            list.Reverse();
            for (var i = 0; i < list.Count; i++)
            {
                // A fresh entry is made for each of the first three levels; from the fourth on,
                // the Area entry is reused so deeper names join it.
                if (i < 3)
                {
                    attributeEntry = new AttributeEntry { Description = string.Empty };
                }
                if (i == 0)
                {
                    attributeEntry.Title = WineCountry;
                    attributeEntry.Value = list[i];
                    collection.Add(attributeEntry);
                }
                else if (i == 1)
                {
                    attributeEntry.Title = Region;
                    attributeEntry.Value = list[i];
                    collection.Add(attributeEntry);
                }
                else
                {
                    isArea = true;
                    attributeEntry.Title = Area;
                    // Continuing the example, C and D append "C/" and "D/", and the trailing slash
                    // is trimmed later, giving Area "C/D" beside Wine Country A and Region B.
                    stringBuilder.Append(list[i] + "/");
                }
            }

            // Area is added once, after the loop, and only when at least three levels exist.
            if (isArea)
            {
                attributeEntry.Value = stringBuilder.ToString().TrimEnd(new char[] { '/' });
                collection.Add(attributeEntry);
            }
        }

        protected string GetPercentageOfRating()
        {
            return new RatingHelper().GetPercentageOfRating(this.Entry.ID, 0);
        }
        protected int GetNumberOfVote()
        {
            CatalogEntryDto catalogEntryDto = Mediachase.Commerce.Catalog.CatalogContext.Current.GetCatalogEntryDto(this.Entry.ID);
            // A missing DTO or an empty entry table counts as zero votes.
            if (catalogEntryDto == null || catalogEntryDto.CatalogEntry == null || catalogEntryDto.CatalogEntry.Count == 0)
            {
                return 0;
            }
            else
            {
                // The rating is looked up by the product GUID as text together with the first
                // entry's CatalogEntryId.
                return new ProductRating().GetRatingValue(new ProductHelper().GetProductGuid(this.Entry.ID).ToString(), catalogEntryDto.CatalogEntry[0].CatalogEntryId).NumberOfVotes;
            }
        }

        protected string Round05RatedValue
        {
            get
            {
                return new RatingHelper().GetRoundedRating(this.Entry.ID);
            }
        }

        protected double GetCurrentAverageVote()
        {
            return GetAverageVote(this.Entry.ID);
        }

        protected static double GetAverageVote(string entryId)
        {
            return new RatingHelper().GetAverageRated(entryId);
        }
    }
}
