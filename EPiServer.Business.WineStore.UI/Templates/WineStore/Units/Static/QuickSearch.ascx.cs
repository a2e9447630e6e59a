/*
 * Offers a search box and a list of popular search phrases. The first load binds the list with a
 * default item followed by the popular phrases. Pressing the button or picking a phrase passes the
 * text to DoSearch, which ignores blank or prompt text, records the phrase as popular and
 * redirects to the search result page with the text under the search query key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EPiServer.Core;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.Commerce.Tags;
using EPiServer.Business.Commerce;

using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Controllers;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    /// <summary>
    /// Class that represents QuickSearch control.
    /// </summary>
    public partial class QuickSearch : ControlBase
    {
        #region Constants
        /// <summary>
        /// Used when MaxNumberOfItem or ItemMaxLength is zero or negative.
        /// </summary>
        public const int DEFAULT_NUMBER_OF_ITEM = 15;
        public const int DEFAULT_ITEM_LENGTH = 30;
        public const string SEARCH_QUERY_STRING = "search";
        #endregion

        #region Non-personalizable properties
        /// <summary>
        /// Maximum number of hits will be displayed in PopularSearches
        /// </summary>
        public int MaxNumberOfItem { get; set; }
        
        /// <summary>
        /// Maximum length of each item shown in PopularSearches
        /// </summary>
        public int ItemMaxLength { get; set; }

        #endregion

        #region Methods

        EPiServer.Business.WineStore.Controllers.QuickSearchController controller = new EPiServer.Business.WineStore.Controllers.QuickSearchController();

        #endregion

        #region Properties


        /// <summary>
        /// Gets search result page URL.
        /// </summary>
        protected string SearchResultPageURL
        {
            get 
            {
                // Read from the start page, so every page searches through the same result page.
                PageReference searchResultPageLink = StartPageData["SearchResultPageLink"] as PageReference;
                return searchResultPageLink.GetFriendlyPageLink();
            }
        }

        #endregion

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindPopularSearches();
            }
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Binds popular searches.
        /// </summary>
        private void BindPopularSearches()
        {
            IList<Tag> tags = controller.GetPopularSearchPhrases(MaxNumberOfItem > 0 ? MaxNumberOfItem : DEFAULT_NUMBER_OF_ITEM).ToList();
            // Each item shows a shortened name but keeps the full phrase as its value, so
            // selecting it searches the whole phrase; with the defaults, 15 phrases are requested
            // and each is shortened with a limit of 30.
            var mappedList = controller.InsertDefaultItemAtFirst(tags).Select(tag => new
            {
                 Name = tag.Name.ToShorten(ItemMaxLength > 0 ? ItemMaxLength : DEFAULT_ITEM_LENGTH, true),
                 Code = tag.Name
            });
            PopularSearches.DataSource = mappedList;
            PopularSearches.DataTextField = "Name";
            PopularSearches.DataValueField = "Code";
            PopularSearches.DataBind();
        }

        /// <summary>
        /// Do a search.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        private void DoSearch(string searchText)
        {
            if (searchText == null) return;

            string trimmedSearchText = searchText.Trim();
            
            // Whitespace-only input ends here after trimming.
            if (trimmedSearchText.Length==0) return;

            // Text equal, ignoring case, to either translated prompt returns without recording or
            // redirecting.
            if (trimmedSearchText.Equals(Translate("/WineStore/Home/PopularSearches"), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            if (trimmedSearchText.Equals(Translate("/WineStore/Home/DefaultSearchText"), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            controller.AddPopularSearchPhrase(trimmedSearchText);

            // HttpUtility.UrlEncode turns red wine into red+wine before it is added under the
            // search key.
            string url = UriSupport.AddQueryString(SearchResultPageURL, SEARCH_QUERY_STRING, HttpUtility.UrlEncode(trimmedSearchText));

            Response.Redirect(url);

        }

        #endregion

        #region SearchButton Events

        protected void SearchSubmitButton_Click(object sender, EventArgs e)
        {
            DoSearch(SearchText.Text.Trim());           
        }

        protected void PopularSearches_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Passes the full phrase, not the shortened display text.
            DoSearch(PopularSearches.SelectedItem.Value);
        }
        #endregion
    }
}
