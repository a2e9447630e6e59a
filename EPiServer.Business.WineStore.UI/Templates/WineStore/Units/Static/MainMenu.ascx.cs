/*
 * Builds the top menu from the start page followed by the visible children of the root page named
 * by TopMenuContainer. As each top item binds, the first item on the current page's path gets the
 * active class and its children are bound to a nested column repeater. Each column's binding
 * records its visible children in mapLevel1ToLevel3, which then supplies a random third-level link
 * for the top item, so the nested bind must finish before that link is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Configuration;
using EPiServer.Core;
using EPiServer.Web.WebControls;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PageList = EPiServer.Web.WebControls.PageList;

using EPiServer.Filters;
using EPiServer.PlugIn;

using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Dto;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Category = Mediachase.Commerce.Catalog.Objects.Category;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Static
{
    public partial class MainMenu : ControlBase
    {
        #region Constants
        
        private const string ACTIVE_CLASS = "enoActive";
        private const string DivSubID = "divSub";
        #endregion        
        #region Variables

        private PageReference prRootMenu;

        /// <summary>
        /// Lets only one item be marked active per request; the first match in bind order wins.
        /// </summary>
        private bool hasSetActiveMenuItem = false;
        #endregion

        #region Protected Methods

        /// <summary>
        /// A non-null but empty TopMenuContainer on the current page does not fall back to the
        /// start page, because ?? checks only for null; the menu then stays unbound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // get content that is rendered on the current page 
            if ((CurrentPage == null) || PageReference.IsNullOrEmpty(CurrentPage.PageLink))
            {
                // if no content is returned we shouldn't render the menu.
                return;
            }

            // determine the root page of the menu, either configured for the page or for entire site.
            prRootMenu = CurrentPage["TopMenuContainer"] as PageReference ?? StartPageData["TopMenuContainer"] as PageReference;

            //common case is that root page is not specified, just return.
            if (PageReference.IsNullOrEmpty(prRootMenu))
            {
                // if no ID was returned for root page we shouldn't render the menu.
                return;
            }

            // Binding happens only on the first load; on postbacks the repeater is restored from
            // view state and the item handlers do not run.
            if (!IsPostBack)
            {
                //Add Start Page to List Menu
                var menuItems = DataFactory.Instance.GetChildren(prRootMenu).Where(p => p.VisibleInMenu).ToList();
                menuItems.Insert(0, StartPageData);

                MenuContainer.DataSource = menuItems;
                MenuContainer.DataBind();
            }
        }

        protected void Menu_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var pageDataItem = e.Item.DataItem as PageData;
                if (pageDataItem == null) return;

                PagePath currentPagePath = GetAncestorsList(CurrentPage.PageLink, true);

                var isOnStartPage = ((pageDataItem.PageLink == StartPageData.PageLink) && (CurrentPage.PageLink == StartPageData.PageLink));
                // The start page item is kept out of this test because it can sit on the ancestor
                // path of every page and would otherwise be active everywhere. Example: for a wine
                // under Red under menu item Wines, the path holds Wines, so Wines becomes active.
                var isOnSubPage = ((pageDataItem.PageLink != StartPageData.PageLink) && (currentPagePath.Contains(pageDataItem.PageLink)));

                if (!hasSetActiveMenuItem)
                {
                    if (isOnStartPage || isOnSubPage)
                    {
                        HtmlGenericControl oLiTag = e.Item.FindControl("PageItem") as HtmlGenericControl;
                        AttributeCollection tagAttribute = oLiTag.Attributes;
                        // Appends to any class set in markup, leaving a leading space when there
                        // was none.
                        tagAttribute["class"] += " enoActive";

                        hasSetActiveMenuItem = true;
                    }
                }


                // The start page item gets no submenu and its link is left as set in markup.
                if (pageDataItem.PageLink.Equals(StartPageData.PageLink))
                    return;

                HtmlGenericControl oDivSub = (HtmlGenericControl)e.Item.FindControl(DivSubID);
                Repeater subItemsList = oDivSub.FindControl("ColumnContainer") as Repeater;

                // Used as returned, while the third level is filtered by VisibleInMenu; with no
                // children, divSub keeps the visibility set in markup.
                var secondLevelPages = GetChildren(pageDataItem.PageLink);

                if (secondLevelPages.Count > 0)
                {
                    subItemsList.DataSource = secondLevelPages;
                    subItemsList.DataBind();

                    oDivSub.Visible = true;
                }

                var menuLink = e.Item.FindControl("lnkMainMenuItem") as HyperLink;
                // Must follow the nested DataBind, since ColumnContainer_OnItemDataBound fills
                // mapLevel1ToLevel3 during it.
                menuLink.NavigateUrl = BuildRandomLinkOfLevel1MenuItem(pageDataItem);
            }
        }

        private PagePath GetAncestorsList(PageReference pageRefToGetFrom, bool includingItself)
        {
            PagePath path = DataFactory.Instance.GetParents(pageRefToGetFrom);
            if (includingItself)
            {
                path.Add(pageRefToGetFrom);
            }
            return path;
        }

        /// <summary>
        /// Keyed by a top item's link; collects the third-level pages of all that item's columns
        /// for the current request.
        /// </summary>
        private Dictionary<PageReference, PageDataCollection> mapLevel1ToLevel3 = new Dictionary<PageReference, PageDataCollection>();
        private string BuildRandomLinkOfLevel1MenuItem(PageData pageDataItem)
        {
            if (mapLevel1ToLevel3.ContainsKey(pageDataItem.PageLink))
            {
                var coll = mapLevel1ToLevel3[pageDataItem.PageLink];
                if (coll.Count > 0)
                {
                    var rand = new Random();
                    // Picks any of the collected pages with equal chance: columns of 3 and 2 pages
                    // give Count 5 and an index from 0 to 4. With no entry or no pages, the item's
                    // own URL is used.
                    int index = rand.Next(0, coll.Count);
                    return coll[index].LinkURL;
                }
            }

            return pageDataItem.LinkURL;
        }

        protected void ColumnContainer_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var pageDataItem = e.Item.DataItem as PageData;
            // Deferred query: the constructor below, Count() and DataBind each rerun the filter
            // over children fetched once.
            var thirdLevelPages = GetChildren(pageDataItem.PageLink).Where(p => p.VisibleInMenu);

            // Keyed by ParentLink, the top item's link, so later columns under the same item add
            // to one collection.
            if (mapLevel1ToLevel3.Keys.Contains(pageDataItem.ParentLink))
            {
                mapLevel1ToLevel3[pageDataItem.ParentLink].Add(new PageDataCollection(thirdLevelPages));
            }
            else
            {
                mapLevel1ToLevel3.Add(pageDataItem.ParentLink, new PageDataCollection(thirdLevelPages));

            }

            Repeater subItemsList = e.Item.FindControl("ItemContainer") as Repeater;
                        
            if (thirdLevelPages.Count() > 0)
            {
                subItemsList.DataSource = thirdLevelPages;
                subItemsList.DataBind();
            }
            else
            {
                subItemsList.Visible = false;
            }
        }

        #endregion
    }
}
