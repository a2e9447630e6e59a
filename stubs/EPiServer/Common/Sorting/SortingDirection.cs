// Stand-in for the community host library (EPiServer.Common.Sorting): sort direction of a query.
namespace EPiServer.Common.Sorting
{
    public enum SortingDirection
    {
        Descending
    }
}
