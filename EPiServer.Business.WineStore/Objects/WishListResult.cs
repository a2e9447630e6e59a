/*
 * Wraps the wish-list lines returned to the client with a success flag and a message.
 */
using System.Collections.Generic;

namespace EPiServer.Business.WineStore.Objects
{
    public class WishListResult
    {
        public IEnumerable<WishListItem> Items { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }
    }
}
