// Stand-in for the community host library (EPiServer.Common.Data): direct database access with transactions.
using System;
using System.Data;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace EPiServer.Common.Data
{
    /// <summary>Runs SQL on the commerce database (the community tables live there). Positional arguments bind as @p0, @p1, ...;
    /// a stored procedure name runs the SQL the database stand-in holds for it. A transaction is per thread.</summary>
    public class DatabaseHandler
    {
        private static readonly DatabaseHandler _instance = new DatabaseHandler();

        [ThreadStatic]
        private static TransactionScope _transaction;

        protected DatabaseHandler()
        {
        }

        public static DatabaseHandler Instance
        {
            get { return _instance; }
        }

        public virtual bool InTransaction
        {
            get { return _transaction != null; }
        }

        public virtual void BeginTransaction()
        {
            if (_transaction != null) throw new InvalidOperationException("A transaction is already open.");
            _transaction = new TransactionScope();
        }

        public virtual void Commit()
        {
            End(true);
        }

        public virtual void Rollback()
        {
            End(false);
        }

        private static void End(bool commit)
        {
            var transaction = _transaction;
            if (transaction == null) throw new InvalidOperationException("No transaction is open.");
            _transaction = null;
            if (commit) transaction.Complete();
            transaction.Dispose();
        }

        /// <summary>Runs a stored procedure (isStoredProcedure true) or SQL text with positional arguments; first column of the first row.</summary>
        public virtual object GetScalar(bool isStoredProcedure, string commandText, params object[] args)
        {
            var table = DataService.LoadTable(Command(isStoredProcedure, commandText, args));
            return table.Rows.Count == 0 || table.Columns.Count == 0 ? null : table.Rows[0][0];
        }

        /// <summary>Runs a stored procedure (isStoredProcedure true) or SQL text with positional arguments; rows affected.</summary>
        public virtual int ExecuteNonQuery(bool isStoredProcedure, string commandText, params object[] args)
        {
            return DataService.ExecuteNonExec(Command(isStoredProcedure, commandText, args));
        }

        private static DataCommand Command(bool isStoredProcedure, string commandText, object[] args)
        {
            var command = new DataCommand
            {
                ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                CommandType = isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text,
                CommandText = commandText,
                Parameters = new DataParameters()
            };
            for (int i = 0; i < (args == null ? 0 : args.Length); i++)
            {
                command.Parameters.Add(new DataParameter("p" + i, args[i], DataParameterType.NVarChar));
            }
            return command;
        }
    }
}
