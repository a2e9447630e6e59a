/*
 * Lets the visitor pick the site currency: the first load lists all currencies with the current
 * one selected, and a change stores the new code in SiteContext and reloads the same URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EPiServer.Business.WineStore.Extensions;

using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Website;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class CurrencyPicker : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                var currencyDto = CurrencyManager.GetCurrencyDto();

                if (currencyDto != null)
                {
                    currencySelect.DataSource = currencyDto.Currency;
                    currencySelect.DataTextField = "Name";
                    currencySelect.DataValueField = "CurrencyCode";

                    //Set Selected Currency 
                    currencySelect.SelectedValue = SiteContext.Current.CurrencyCode;
                    currencySelect.DataBind();
                }
            }
        }

        protected void currencySelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            SiteContext.Current.CurrencyCode = currencySelect.SelectedValue;

            // Appends the posted hashTag value to the raw URL; for example /wines?p=2 and #tab2
            // give /wines?p=2#tab2.
            Response.Redirect(UriSupport.ResolveUrlBySettings(string.Format("{0}{1}", Request.RawUrl, hashTag.Value)));
        }
    }
}
