/*
 * Builds links and queries for product reviews stored as comments. GetProductPageLink walks from a
 * comment to the entity it was posted on, then to a product entity, a catalog entry and finally a
 * resolved page URL, falling back to "#" whenever a step yields nothing. Each step goes through a
 * delegate field. The parameterless constructor wires the live catalog and URL services, and the
 * other constructor accepts replacements. The two static query builders need no instance and
 * return comment queries filtered by author email, newest first.
 */
using System;
using System.Collections.Generic;
using EPiServer.Common;
using EPiServer.Common.Comments;
using EPiServer.Common.Queries;
using EPiServer.Common.Sorting;
using EPiServer.Business.Commerce.DynamicEntities;
using EPiServer.Business.WineStore.Controllers;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Catalog.Objects;
using log4net;
using EPiServerComment = EPiServer.Common.Comments.IComment;
using EntityBase = EPiServer.Common.EntityBase;
using StringCriterion = EPiServer.Common.Queries.StringCriterion;

namespace EPiServer.Business.WineStore.Helpers
{
	public class ReviewHelper
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(ReviewHelper));
		/// <summary>
		/// These delegates are only assigned in the constructors. GetProductPageLink calls them in
		/// order: entity, product entity, catalog entry, entry path, URL resolution.
		/// </summary>
		private Func<Guid, int, ProductEntity> _getProductEntity;
		private Func<int, CatalogEntryResponseGroup, Entry> _getCatalogEntry;
		private Func<Entry, string> _getEntryUrl;
		private Func<string, String> _resolveUrlBySettings;
		private Func<EPiServerComment, IEntity> _getEntity;

		public ReviewHelper()
		{
			_getProductEntity = ProductEntityHandler.GetProductEntity;
			_getCatalogEntry = CatalogContext.Current.GetCatalogEntry;
			_getEntryUrl = new DefaultStoreHelper().GetEntryPath;
			_resolveUrlBySettings = UriSupport.ResolveUrlBySettings;
			// Defaults to the private GetEntity below, which returns null instead of throwing when
			// the comment or its commented entity is missing.
			_getEntity = GetEntity;
		}

		public ReviewHelper(Func<Guid, int, ProductEntity> getProductEntity, Func<int, CatalogEntryResponseGroup, Entry> getCatalogEntry,
			Func<Entry, string> getEntryUrl, Func<string, String> resolveUrlBySettings, Func<EPiServerComment, IEntity> getEntity)
		{
			_getProductEntity = getProductEntity;
			_getCatalogEntry = getCatalogEntry;
			_getEntryUrl = getEntryUrl;
			_resolveUrlBySettings = resolveUrlBySettings;
			_getEntity = getEntity;
		}

		private IEntity GetEntity(EPiServerComment comment)
		{
			if (comment != null && comment.CommentedEntity != null)
			{
				return comment.CommentedEntity.GetEntity();
			}
			return null;
		}

		/// <summary>
		/// Gets the product page link.
		/// </summary>
		/// <param name="comment">The comment.</param>
		/// <returns></returns>
		public virtual string GetProductPageLink(EPiServerComment comment)
		{
			_log.Info("Start GetProductPageLink method");
			const string defaultValue = "#";
			// Every failure path logs a warning and returns "#" rather than throwing.
			if (comment == null || comment.CommentedEntity == null || _getEntity(comment) == null)
			{
				_log.Warn("Either comment or CommentedEntity is null, or getEntity(comment) returns null");
				return defaultValue;
			}

			var commentedEntity = comment.CommentedEntity;
			// The product entity is looked up by the commented entity's UniqueID together with the
			// comment's CommentedEntity ID.
			var entity = _getProductEntity(_getEntity(comment).UniqueID, commentedEntity.ID);
			if (entity == null)
			{
				_log.Warn("Cannot get product entity related to the comment");
				return defaultValue;
			}
			
			// The product entity's CatalogEntryId selects the catalog entry, requested with the
			// CatalogEntryFull response group.
			var catalogEntry = _getCatalogEntry(entity.CatalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryFull));

			if (catalogEntry == null)
			{
				_log.Warn("Cannot get catalog entry related to the comment");
				return defaultValue;
			}

			_log.Info("GetProductPageLink function completed successfully");
			// The entry path is passed through URL resolution before it is returned, so the result
			// is whatever _resolveUrlBySettings makes of it.
			return _resolveUrlBySettings(_getEntryUrl(catalogEntry));
		}

		/// <summary>
		/// Creates the comment query.
		/// </summary>
		/// <param name="userEmail">The user email.</param>
		/// <returns>The query for fetching reviews which belonged to user</returns>
		public static CommentQuery CreateCommentQuery(string userEmail)
		{
			//no user email, so there is no going to be comments
			if (string.IsNullOrEmpty(userEmail))
			{
				// Callers get null, not an empty query, when no email is given, and must check for
				// it.
				return null;
			}

			// The empty DateTimeCriterion on Created adds no filter; it gives the sort order below
			// a field to sort on. Status combines the Approved and Pending flags, so a user's
			// reviews still awaiting approval are included.
			var commentQuery = new CommentQuery()
			{
				Created = new DateTimeCriterion(),
				Status = new EntityStatusCriterion { Value = EntityStatus.Approved | EntityStatus.Pending },
				Author = new AuthorCriterion
				{
					Email = new StringCriterion
					{
						Value = userEmail
					}
				}
			};
			commentQuery.OrderBy.Add(new CriterionSortOrder(commentQuery.Created, SortingDirection.Descending));
			return commentQuery;
		}

		/// <summary>
		/// Creates the company comment query.
		/// </summary>
		/// <param name="userEmails">The user emails.</param>
		/// <returns>The query for fetching reviews of the company</returns>
		public static CommentQuery CreateCompanyCommentQuery(IEnumerable<string> userEmails)
		{
			//no user emails, so there is no going to be comments
			if (userEmails == null)
			{
				// Only a null collection yields null; an empty one still produces a query whose
				// Includes list stays empty.
				return null;
			}

			// Unlike the single-user query, only Approved comments match, and the email filter is
			// an Includes list filled by the loop below rather than one exact value.
			var commentQuery = new CommentQuery
			{
				Created = new DateTimeCriterion(),
				Status = new EntityStatusCriterion { Value = EntityStatus.Approved },
				Author = new AuthorCriterion
				{
					Email = new StringCriterion
					{
						Includes = new CustomWildcardStringInCriterion()
					}
				}
			};
			commentQuery.OrderBy.Add(new CriterionSortOrder(commentQuery.Created, SortingDirection.Descending));
			foreach (var userEmail in userEmails)
			{
				// Each email is added as given; duplicates are not removed.
				commentQuery.Author.Email.Includes.Values.Add(userEmail);
			}
			return commentQuery;
		}
	}
}
