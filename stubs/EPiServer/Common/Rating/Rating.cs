// Stand-in for the community host library (EPiServer.Common.Rating): ratings of ratable entities.
using System;

namespace EPiServer.Common.Rating
{
    public interface IRatableEntity : IEntity
    {
    }

    public interface IRating
    {
        int RatingValue { get; }
    }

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
            throw new NotImplementedException();
        }
    }
}
