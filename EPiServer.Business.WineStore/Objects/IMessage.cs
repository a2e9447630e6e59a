/*
 * Result contract: a success flag plus a message text.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public interface IMessage
    {
        bool IsSuccess { get; set; }
        string Message { get; set; }
    }
}
