/*
 * Basic service reply with a success flag, a message text and an anti-forgery token key.
 */
namespace EPiServer.Business.WineStore.Objects
{
    public class ResultMessage : IMessage, IAntiForgeryMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string TokenKey { get; set; }
    }
}
