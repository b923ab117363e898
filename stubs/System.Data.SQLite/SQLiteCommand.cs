// Stands in for System.Data.SQLite (its native part does not load under Mono on Linux): hands on to Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteCommand : IDisposable
    {
        private readonly SqliteCommand _Command;

        public SQLiteCommand(SQLiteConnection connection)
        {
            _Command = connection.Connection.CreateCommand();
        }

        public string CommandText
        {
            get { return _Command.CommandText; }
            set { _Command.CommandText = value; }
        }

        public int ExecuteNonQuery()
        {
            return _Command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            _Command.Dispose();
        }
    }
}
