// Stands in for System.Data.SQLite (its native part does not load under Mono on Linux): hands on to Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteTransaction : IDisposable
    {
        private readonly SqliteTransaction _Transaction;

        internal SQLiteTransaction(SqliteTransaction transaction)
        {
            _Transaction = transaction;
        }

        public void Commit()
        {
            _Transaction.Commit();
        }

        public void Dispose()
        {
            _Transaction.Dispose();
        }
    }
}
