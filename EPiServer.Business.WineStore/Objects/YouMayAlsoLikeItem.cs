/*
 * Association item extended with percentage and rounded ratings, both held as strings.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public class YouMayAlsoLikeItem : AssociationItem
    {
        public string PercentageRating { get; set; }

        public string RoundedRating { get; set; }
    }
}
