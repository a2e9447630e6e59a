/*
 * Internal contract for messages that carry an anti-forgery token key.
 */
namespace EPiServer.Business.WineStore.Objects
{
    internal interface IAntiForgeryMessage
    {
        string TokenKey { get; set; }
    }
}
