// Stands in for System.Data.SQLite (its native part does not load under Mono on Linux): hands on to Mono.Data.Sqlite.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    /// <summary>A connection to one SQLite file; the backslashes of a Windows path become the system's separator.</summary>
    public class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Connection;

        public SQLiteConnection(string connectionString)
        {
            Connection = new SqliteConnection(connectionString.Replace('\\', Path.DirectorySeparatorChar));
        }

        public ConnectionState State
        {
            get { return Connection.State; }
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        public SQLiteTransaction BeginTransaction()
        {
            return new SQLiteTransaction(Connection.BeginTransaction());
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
