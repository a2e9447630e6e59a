// Stand-in for the commerce vendor library (EPiServer.Business.Commerce.Extensions): extension methods for pages, users, comments and entries.
using System;
using System.Globalization;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Common.Reporting;
using EPiServer.Common.Security;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Objects;
using Comment = EPiServer.Business.Commerce.Services.Comment;

namespace EPiServer.Business.Commerce.Extensions
{
    public static class ExtensionMethods
    {
        /// <summary>Adds a script element for url to the page, once per key.</summary>
        public static void RegisterClientScriptFile(this Page page, string key, string url)
        {
            page.ClientScript.RegisterClientScriptInclude(typeof(ExtensionMethods), key, url);
        }

        /// <summary>Adds a stylesheet link for url to the page head, once per key.</summary>
        public static void RegisterStyleSheetFile(this Page page, string key, string url)
        {
            var itemKey = typeof(ExtensionMethods).FullName + ".StyleSheet." + key;
            if (page.Items.Contains(itemKey))
            {
                return;
            }
            if (page.Header == null)
            {
                throw new InvalidOperationException("Registering a stylesheet needs a <head runat=\"server\"> on the page.");
            }
            var link = new HtmlLink { Href = url };
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            page.Header.Controls.Add(link);
            page.Items[itemKey] = true;
        }

        /// <summary>The object as a JSON string.</summary>
        public static string ToSerializableString(this object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }

        /// <summary>
        /// The community comment as the serialisable comment of the store's services: HtmlBody is the body
        /// HTML-encoded with line breaks as &lt;br /&gt;, AuthorName the author's user name, PageName the name of the
        /// commented catalog entry (null when it is gone), IsReported whether anyone reported the comment.
        /// </summary>
        public static Comment ToSerializable(this IComment comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }
            var product = comment.CommentedEntity == null ? null : comment.CommentedEntity.GetEntity() as ProductEntity;
            var entry = product == null ? null : CatalogContext.Current.GetCatalogEntry(product.CatalogEntryId);
            var body = comment.Body ?? string.Empty;
            return new Comment
            {
                Id = comment.ID,
                Header = comment.Header,
                Body = comment.Body,
                HtmlBody = HttpUtility.HtmlEncode(body).Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "<br />"),
                Postdate = comment.Created,
                PostdateString = comment.Created.ToString("d", CultureInfo.CurrentCulture),
                AuthorId = comment.Author == null ? 0 : comment.Author.EntityID,
                AuthorName = CommunityData.NameOf(comment.Author),
                Status = comment.Status,
                IsReported = comment.ID > 0 && ReportHandler.Instance.CountReports(comment) > 0,
                PageName = entry == null ? null : entry.Name
            };
        }

        /// <summary>
        /// Profile of the user as a plain object, serialised to JSON for page scripts; an anonymous visitor (no
        /// user) has an empty profile.
        /// </summary>
        public static object GetUserProfile(this IUser user)
        {
            return user == null
                ? new { ID = 0, UserName = string.Empty, EMail = string.Empty }
                : new { user.ID, user.UserName, user.EMail };
        }

        /// <summary>True when the user has the ASP.NET role "Administrators".</summary>
        public static bool IsAdmin(this IUser user)
        {
            return user != null && System.Web.Security.Roles.Enabled && System.Web.Security.Roles.IsUserInRole(user.UserName, "Administrators");
        }

        /// <summary>True when the user may delete the comment: an administrator or its author.</summary>
        public static bool HasRemoveAccessRights(this IUser user, IComment comment)
        {
            if (user == null || comment == null)
            {
                return false;
            }
            return user.IsAdmin() || (comment.Author != null && comment.Author.EntityID == user.ID);
        }

        /// <summary>True when the catalog entry can be offered: it exists, is active and is within its dates.</summary>
        public static bool IsAvailable(this Entry entry)
        {
            var now = DateTime.UtcNow;
            return entry != null && entry.IsActive && entry.StartDate <= now && entry.EndDate >= now;
        }
    }
}
