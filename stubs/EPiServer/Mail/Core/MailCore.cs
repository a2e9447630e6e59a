// Stand-in for the mail host library (EPiServer.Mail.Core): mailing lists (recipient containers), recipients and recipient sources.
using System;
using System.Collections.Generic;

namespace EPiServer.Mail.Core
{
    /// <summary>A source of recipient lists.</summary>
    public interface IRecipientSource
    {
    }

    /// <summary>A recipient source whose lists can be changed.</summary>
    public interface IRecipientStore
    {
        RecipientCollection GetRecipients(RecipientContainer container);
    }

    /// <summary>Extra named values of a recipient.</summary>
    public class AttributeCollection : Dictionary<string, string>
    {
    }

    public class Recipient
    {
        public Recipient(string email, bool isUnsubscribed, AttributeCollection attributes)
            : this(Guid.Empty, email, isUnsubscribed, 0, attributes)
        {
        }

        public Recipient(Guid id, string email, bool isUnsubscribed, int recipientContainerId, AttributeCollection attributes)
        {
            Id = id;
            Email = email;
            IsUnsubscribed = isUnsubscribed;
            RecipientContainerId = recipientContainerId;
            Attributes = attributes;
        }

        public Guid Id { get; private set; }

        public string Email { get; private set; }

        public bool IsUnsubscribed { get; internal set; }

        public int RecipientContainerId { get; internal set; }

        public AttributeCollection Attributes { get; private set; }
    }

    public class RecipientCollection : List<Recipient>
    {
    }

    /// <summary>A mailing list kept in a recipient store.</summary>
    public class RecipientContainer
    {
        public RecipientContainer(string name, IRecipientStore store)
        {
            Name = name;
            Store = store;
        }

        public int ID { get; internal set; }

        public string Name { get; private set; }

        public int NumOfRecipients { get; internal set; }

        internal IRecipientStore Store { get; set; }

        /// <summary>Subscribed members of the list (null without a store).</summary>
        public RecipientCollection GetRecipients()
        {
            return Store == null ? null : Store.GetRecipients(this);
        }
    }

    public static class EPiServerMailModule
    {
        /// <summary>The recipient source registered under that name.</summary>
        public static IRecipientSource GetRecipientSource(string name)
        {
            return string.Equals(name, "Standard", StringComparison.OrdinalIgnoreCase) ? new EPiServer.Mail.Sources.Internal.Source() : null;
        }
    }
}
