/*
 * Wraps product overviews with the IMessage success flag and message, a separate product count and
 * a catalog node message.
 */
using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    public class ProductOverviewResult : IMessage
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public IEnumerable<ProductOverview> Items { get; set; }

        public int ProductCount { get; set; }

        public string CatalogNodeMessage { get; set; }
    }
}
