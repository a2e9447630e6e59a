// Stand-in for the community host library (EPiServer.Common.Rating): ratings of ratable entities.
using System;
using System.Data;
using System.Globalization;
using EPiServer.Business.Commerce.DynamicEntities;

namespace EPiServer.Common.Rating
{
    public interface IRatableEntity : IEntity
    {
    }

    public interface IRating
    {
        int RatingValue { get; }
    }

    internal sealed class StoredRating : IRating
    {
        public StoredRating(int ratingValue)
        {
            RatingValue = ratingValue;
        }

        public int RatingValue { get; private set; }
    }

    /// <summary>Ratings (1 to 5), one per author and entity, kept in the CommunityRating table; authors are told apart by e-mail.</summary>
    public class RatingHandler
    {
        private static readonly RatingHandler _instance = new RatingHandler();

        protected RatingHandler()
        {
        }

        public static RatingHandler Instance
        {
            get { return _instance; }
        }

        /// <summary>The rating the author gave the entity, or null if none.</summary>
        public virtual IRating GetRating(IRatableEntity entity, IAuthor author)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (author == null)
            {
                throw new ArgumentNullException("author");
            }
            var table = CommunityData.Table(
                "SELECT RatingValue FROM CommunityRating WHERE EntityId = @EntityId AND AuthorEmail = @AuthorEmail",
                CommunityData.Parameter("EntityId", EntityIdOf(entity)),
                CommunityData.Parameter("AuthorEmail", author.Email ?? string.Empty));
            return table.Rows.Count == 0 ? null : new StoredRating(Convert.ToInt32(table.Rows[0][0], CultureInfo.InvariantCulture));
        }

        /// <summary>Stores the author's rating (1 to 5) of the entity, replacing the author's earlier one.</summary>
        public virtual void Rate(IRatableEntity entity, IAuthor author, int ratingValue)
        {
            if (entity == null || author == null)
            {
                throw new ArgumentNullException(entity == null ? "entity" : "author");
            }
            if (ratingValue < 1 || ratingValue > 5)
            {
                throw new ArgumentOutOfRangeException("ratingValue", "A rating is 1 to 5.");
            }
            CommunityData.Execute(
                "INSERT OR REPLACE INTO CommunityRating (EntityId, AuthorName, AuthorEmail, RatingValue, Created) VALUES (@EntityId, @AuthorName, @AuthorEmail, @RatingValue, @Created)",
                CommunityData.Parameter("EntityId", EntityIdOf(entity)),
                CommunityData.Parameter("AuthorName", CommunityData.NameOf(author) ?? author.Email),
                CommunityData.Parameter("AuthorEmail", author.Email ?? string.Empty),
                CommunityData.Parameter("RatingValue", ratingValue),
                CommunityData.Parameter("Created", DateTime.Now));
        }

        /// <summary>Average rating and number of ratings of the entity (0 and 0 when it has none).</summary>
        internal void GetSummary(IRatableEntity entity, out double average, out int count)
        {
            var table = CommunityData.Table(
                "SELECT COUNT(*), AVG(RatingValue) FROM CommunityRating WHERE EntityId = @EntityId",
                CommunityData.Parameter("EntityId", EntityIdOf(entity)));
            count = Convert.ToInt32(table.Rows[0][0], CultureInfo.InvariantCulture);
            average = count == 0 || table.Rows[0][1] == DBNull.Value ? 0 : Convert.ToDouble(table.Rows[0][1], CultureInfo.InvariantCulture);
        }

        private static int EntityIdOf(IRatableEntity entity)
        {
            var product = entity as ProductEntity;
            return product != null ? product.CatalogEntryId : entity.ID;
        }
    }
}
