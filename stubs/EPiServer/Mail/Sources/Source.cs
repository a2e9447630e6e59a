// Stand-in for the mail host library (EPiServer.Mail.Sources.Internal): the standard recipient source.
using System;
using EPiServer.Mail.Core;

namespace EPiServer.Mail.Sources.Internal
{
    /// <summary>The "Standard" recipient source: mailing lists kept by the mail module itself.</summary>
    public class Source : IRecipientSource, IRecipientStore
    {
        /// <summary>The list with that name, or null.</summary>
        public RecipientContainer GetRecipientContainer(string name)
        {
            throw new NotImplementedException();
        }

        /// <summary>Creates the list; returns it, or null on failure.</summary>
        public RecipientContainer AddRecipientContainer(RecipientContainer container)
        {
            throw new NotImplementedException();
        }

        public RecipientCollection GetRecipients(RecipientContainer container)
        {
            throw new NotImplementedException();
        }

        public void UnsubscribeRecipient(Recipient recipient, bool unsubscribe)
        {
            throw new NotImplementedException();
        }
    }
}
