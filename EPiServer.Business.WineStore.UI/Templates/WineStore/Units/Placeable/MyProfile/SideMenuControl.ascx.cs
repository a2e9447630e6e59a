/*
 * Builds the profile section's side menu from the site map. It lists the siblings of the current
 * page, or the root's children when there is no current node, keeping only pages visible in menus.
 * Each item's value is the page id, and GetMenuIndex picks the item to highlight from the "id"
 * query parameter, or from the start page's order page when an order detail page is shown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;
using EPiServer.Web;

namespace EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile
{
	public class SideMenuControl : ControlBase
	{
		private const string OrderDetailPageTypeName = "[WineStore] Order Detail Page";

		protected ListView MenuListView;
		protected SiteMapDataSource MenuDataSource;

		protected void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void CreateChildControls()
		{
			// The flag stops the menu from being bound twice when CreateChildControls is reached
			// more than once in a request.
			if (!ChildControlsCreated)
			{
				BindMenu();

				base.CreateChildControls();
				ChildControlsCreated = true;
			}
		}

		private void BindMenu()
		{
			List<MenuItem> items = GetMenuItems();

			MenuListView.DataSource = items;

			int index = GetMenuIndex(items);

			// An index of -1 means no match, so the list keeps no selected item.
			if (index >= 0)
			{
				MenuListView.SelectedIndex = index;
			}

			MenuListView.DataBind();
		}


		private List<MenuItem> GetMenuItems()
		{
			List<MenuItem> items = new List<MenuItem>();

			if (MenuDataSource.Provider.RootNode != null)
			{
				var dataItems = new List<SiteMapNode>();

				SiteMapNode currentNode = MenuDataSource.Provider.CurrentNode;

				// With no current node the root's children are used, and when the current node has
				// a parent its siblings are used. A current node without a parent keeps its own
				// children.
				if (currentNode == null)
				{
					currentNode = MenuDataSource.Provider.RootNode;
				}
				else if (currentNode.ParentNode != null)
				{
					currentNode = currentNode.ParentNode;
				}

				foreach (SiteMapNode node in currentNode.ChildNodes)
				{
					int pageId = 0;

					// A key that is not a number leaves pageId at 0, so that node is dropped.
					int.TryParse(node.Key, out pageId);

					if (pageId != 0)
					{
						var page = DataFactory.Instance.GetPage(new PageReference(pageId));

						if (page != null && page.VisibleInMenu)
						{
							dataItems.Add(node);
						}
					}
				}

				items = CreateMenuItems(dataItems);
			}

			return items;
		}

		private static List<MenuItem> CreateMenuItems(IList<SiteMapNode> nodes)
		{
			var items = new List<MenuItem>();

			for (int i = 0; i < nodes.Count; i++)
			{
				var node = nodes[i];
				// The node key, the page id as text, becomes the item value that GetMenuIndex
				// matches against.
				var newItem = new MenuItem(node.Title, node.Key)	{NavigateUrl = node.Url};

				items.Add(newItem);
			}

			return items;
		}

		private PageReference GetPageReferencePropertyValue(string propertyName)
		{
			var property = StartPageData.Property[propertyName];

			// Returns the value only when the property exists, is set and holds a PageReference;
			// otherwise returns null.
			if (property != null && !property.IsNull && property.PropertyValueType == typeof(PageReference))
			{
				return property.Value as PageReference;
			}

			return null;
		}

		protected int GetMenuIndex(List<MenuItem> items)
		{
			string id = Request.QueryString["id"] ?? String.Empty;

			// Check if this page is a OrderDetail page type
			PageType pageTypeOrderDetail = PageType.Load(OrderDetailPageTypeName);
			// Order detail pages are not menu entries, so the orders page referenced by the start
			// page's "MyOrderPage" property stands in for them and keeps that entry highlighted.
			if (CurrentPage.PageTypeID == pageTypeOrderDetail.ID)
			{
				// Get the order page set on the start page
				PageReference pageRef = GetPageReferencePropertyValue("MyOrderPage");
				if (!PageReference.IsNullOrEmpty(pageRef))
				{
					id = pageRef.ID.ToString();
				}
			}

			if (string.IsNullOrEmpty(id))
			{
				return -1;
			}

			int result = 0;

			// Returns the position of the first item whose value equals the id exactly; for
			// example, values "5" and "12" with id "12" give 1.
			foreach (MenuItem item in items)
			{
				if (item.Value.Equals(id))
				{
					return result;
				}
				result++;
			}

			return -1;
		}
	}
}
