/*
 * Renders the detail page for one catalog entry chosen by a code, taken from the Code property or
 * the "ec" query value. Page_Load first runs LoadProductDetailControl, which fetches the entry,
 * loads the user control named by the entry's template into ProductInfoHolder and records the code
 * as recently viewed. That step sets the _currentCatalogEntry field that the later steps read. It
 * then resolves a display name from the SEO row for the page language, and finally writes
 * description and keywords meta tags, falling back to text built from the site name, page title
 * and code. An unknown code ends in a 404 status with no product control.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Configuration;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Dto;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Pages
{
    public class WineDetail : PageBase
    {
        /// <summary>
        /// Starts empty so the Code getter falls back to the request value until something assigns
        /// a code.
        /// </summary>
        private string _code = string.Empty;
        /// <summary>
        /// Set only by LoadProductDetailControl and reset to null when the code matches no entry;
        /// it also stays null if no code is given or a template control is already present.
        /// </summary>
        private CatalogEntryDto _currentCatalogEntry;

        protected PlaceHolder ProductInfoHolder;

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public string Code
        {
            get
            {
                // An empty or null value reads Request["ec"] again on each get, so Code can still
                // come back null when the query value is missing.
                if (string.IsNullOrEmpty(_code))
                {
                    this._code = Request["ec"];
                }

                return this._code;
            }

            set
            {
                _code = value;
            }
        }

        #region Control methods
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Load the product detail control
            LoadProductDetailControl();

            // Needs LoadProductDetailControl to have run first, since that is the only place that
            // fills _currentCatalogEntry.
            if (_currentCatalogEntry != null && BreadcrumbsFactory.HavePageProvider())
            {
                CatalogEntryDto.CatalogItemSeoDataTable catalogItemSeoDataTable = this._currentCatalogEntry.CatalogItemSeo;
                // Picks the SEO row whose LanguageCode equals the page's LanguageBranch ignoring
                // case, so "EN" matches "en".
                CatalogEntryDto.CatalogItemSeoRow catalogItemSeoRow =
                    catalogItemSeoDataTable.FirstOrDefault(
                        s => string.Equals(s.LanguageCode, this.CurrentPage.LanguageBranch, StringComparison.OrdinalIgnoreCase));

                // Uses the SEO title when a matching row has a non-empty title, otherwise the name
                // of the first catalog entry.
                string displayName = catalogItemSeoRow != null && !string.IsNullOrEmpty(catalogItemSeoRow.Title) ? catalogItemSeoRow.Title : this._currentCatalogEntry.CatalogEntry[0].Name;
            }

            // Runs after the product load so the SEO lookup sees the fetched entry.
            this.AddMetaContent();
        }

        /// <summary>
        /// Adds the meta content.
        /// </summary>
        private void AddMetaContent()
        {
            CatalogEntryDto.CatalogItemSeoRow itemSeoRow = DetailPageRenderController.GetSearchItemByCurrentLanguage(this._currentCatalogEntry, this.CurrentPage.LanguageBranch);
            var descriptionMeta = new HtmlMeta
                                      {
                                          Name = "description"
                                      };
            var keywordsMeta = new HtmlMeta
                                   {
                                       Name = "keywords"
                                   };
            // Both tags are added to the header before their content is set; the branches below
            // fill them in.
            Page.Header.Controls.Add(descriptionMeta);
            Page.Header.Controls.Add(keywordsMeta);

            if (itemSeoRow == null || string.IsNullOrEmpty(itemSeoRow.Description.Trim()))
            {
                // The fallback joins three values with ", ", e.g. site "Store", title "Red" and
                // code "W1" give "Store, Red, W1".
                descriptionMeta.Content = string.Join(", ", Settings.Instance.SiteDisplayName, Page.Title, Code);
            }
            else
            {
                descriptionMeta.Content = itemSeoRow.Description;
            }

            if (itemSeoRow == null || string.IsNullOrEmpty(itemSeoRow.Keywords.Trim()))
            {
                // The fallback is the translated view-details text, then ", ", then the code.
                keywordsMeta.Content = string.Format("{0}, {1}", Translate("/WineStore/BundleDetail/ViewDetails"), Code);
            }
            else
            {
                keywordsMeta.Content = itemSeoRow.Keywords;
            }
        }

        #endregion

        #region private LoadProductDetailControl method
        /// <summary>
        /// Loads the product detail control.
        /// </summary>
        private void LoadProductDetailControl()
        {
            // With no code nothing is loaded and no status is set.
            if (!string.IsNullOrEmpty(Code))
            {
                DetailPageRenderController renderController = new DetailPageRenderController();

                // The holder is searched for a control with this ID; when one is found, the fetch,
                // the load and the history step are all skipped.
                string templateId = "Template" + this.ID;

                Control templateControl = ProductInfoHolder.FindControl(templateId);
                if (templateControl == null)
                {
                    // Get the CatalogEntryRow for the requested site context
                    _currentCatalogEntry = CatalogContext.Current.GetCatalogEntryDto(Code);

                    // A code that matches no entry, e.g. from an outdated link, is not found: the
                    // page is answered as such, without a product.
                    if (_currentCatalogEntry.CatalogEntry.Count == 0)
                    {
                        _currentCatalogEntry = null;
                        // Only the status is set; returning here means no template is loaded and
                        // no browse history is recorded.
                        Response.StatusCode = 404;
                        return;
                    }

                    // The template path comes from the TemplateName of the first catalog entry.
                    string templatePath = renderController.GetTemplatePath(_currentCatalogEntry.CatalogEntry[0].TemplateName);

                    if (string.IsNullOrEmpty(templatePath))
                    {
                        // A missing path stops the page with an exception whose translated message
                        // is formatted with the template name and the code.
                        throw new NullReferenceException(
                            string.Format(
                            Translate("/WineStore/catalog/catalogEntry/templateNotFound"),
                            this._currentCatalogEntry.CatalogEntry[0].TemplateName,
                            Code));
                    }

                    try
                    {
                        templateControl = LoadControl(templatePath);
                        DetailPageRenderController.LoadContextToControl(templateControl, Code);
                    }
                    catch (HttpException httpException)
                    {
                        // A 404 from LoadControl means the template file was not found, so it is
                        // rethrown as FileNotFoundException with the original kept as inner
                        // exception; other HTTP errors rethrow unchanged.
                        if (httpException.GetHttpCode() == 404)
                        {
                            throw new FileNotFoundException(Translate("/WineStore/catalog/catalogEntry/templateNotFound404"), httpException);
                        }

                        throw;
                    }

                    // Add control
                    ProductInfoHolder.Controls.Add(templateControl);

                    // History is recorded only after the control was loaded and added.
                    var controller = new RecentlyViewedController();
                    controller.AddBrowseHistory(Code);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the footer advertise.
        /// </summary>
        /// <value>The footer advertise.</value>
        protected string FooterAdvertise
        {
            get
            {
                return this.CurrentPage.GetXhtmlProperty("BottomAdvertise");
            }
        }
    }
}
