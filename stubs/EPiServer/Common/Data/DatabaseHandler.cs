// Stand-in for the community host library (EPiServer.Common.Data): direct database access with transactions.
using System;

namespace EPiServer.Common.Data
{
    public class DatabaseHandler
    {
        private static readonly DatabaseHandler _instance = new DatabaseHandler();

        protected DatabaseHandler()
        {
        }

        public static DatabaseHandler Instance
        {
            get { return _instance; }
        }

        public virtual bool InTransaction
        {
            get { throw new NotImplementedException(); }
        }

        public virtual void BeginTransaction()
        {
            throw new NotImplementedException();
        }

        public virtual void Commit()
        {
            throw new NotImplementedException();
        }

        public virtual void Rollback()
        {
            throw new NotImplementedException();
        }

        /// <summary>Runs a stored procedure (isStoredProcedure true) or SQL text with positional arguments; first column of the first row.</summary>
        public virtual object GetScalar(bool isStoredProcedure, string commandText, params object[] args)
        {
            throw new NotImplementedException();
        }

        /// <summary>Runs a stored procedure (isStoredProcedure true) or SQL text with positional arguments; rows affected.</summary>
        public virtual int ExecuteNonQuery(bool isStoredProcedure, string commandText, params object[] args)
        {
            throw new NotImplementedException();
        }
    }
}
