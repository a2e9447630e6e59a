// Stand-in for the mail host library (EPiServer.Mail.Sources.Internal): the standard recipient source.
using System;
using System.Data;
using System.Linq;
using EPiServer.Mail.Core;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace EPiServer.Mail.Sources.Internal
{
    /// <summary>The "Standard" recipient source: mailing lists kept by the mail module itself, in the tables
    /// MailRecipientContainer and MailRecipient of the commerce database.</summary>
    public class Source : IRecipientSource, IRecipientStore
    {
        /// <summary>The list with that name, or null.</summary>
        public RecipientContainer GetRecipientContainer(string name)
        {
            var rows = Load("SELECT ID, Name, NumOfRecipients FROM MailRecipientContainer WHERE Name = @p0", name).Rows;
            if (rows.Count == 0) return null;
            return new RecipientContainer((string)rows[0]["Name"], this) { ID = (int)rows[0]["ID"], NumOfRecipients = (int)rows[0]["NumOfRecipients"] };
        }

        /// <summary>Creates the list; returns it, or null on failure (no name, or a list of that name exists).</summary>
        public RecipientContainer AddRecipientContainer(RecipientContainer container)
        {
            if (container == null || string.IsNullOrEmpty(container.Name)) return null;
            using (var scope = new TransactionScope())
            {
                if (GetRecipientContainer(container.Name) != null) return null;
                DataService.ExecuteNonExec(Command("INSERT INTO MailRecipientContainer (Name, NumOfRecipients) VALUES (@p0, @p1)", container.Name, container.NumOfRecipients));
                container.ID = Convert.ToInt32(Load("SELECT last_insert_rowid()").Rows[0][0]);
                scope.Complete();
            }
            container.Store = this;
            return container;
        }

        /// <summary>The list's subscribed recipients (an unsubscribed one added again gets a new, subscribed row).</summary>
        public RecipientCollection GetRecipients(RecipientContainer container)
        {
            var recipients = new RecipientCollection();
            recipients.AddRange(Load("SELECT RecipientId, Email, IsUnsubscribed FROM MailRecipient WHERE RecipientContainerId = @p0 AND IsUnsubscribed = 0 ORDER BY rowid", container.ID).Rows
                .Cast<DataRow>().Select(r => new Recipient(new Guid(r[0].ToString()), (string)r[1], Convert.ToBoolean(r[2]), container.ID, new AttributeCollection())));
            return recipients;
        }

        public void UnsubscribeRecipient(Recipient recipient, bool unsubscribe)
        {
            DataService.ExecuteNonExec(Command("UPDATE MailRecipient SET IsUnsubscribed = @p0 WHERE RecipientId = @p1", unsubscribe, recipient.Id));
            recipient.IsUnsubscribed = unsubscribe;
        }

        private static DataTable Load(string sql, params object[] args)
        {
            return DataService.LoadTable(Command(sql, args));
        }

        private static DataCommand Command(string sql, params object[] args)
        {
            var command = new DataCommand { ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase, CommandType = CommandType.Text, CommandText = sql, Parameters = new DataParameters() };
            command.Parameters.AddRange(args.Select((a, i) => new DataParameter("p" + i, a, DataParameterType.NVarChar)));
            return command;
        }
    }
}
