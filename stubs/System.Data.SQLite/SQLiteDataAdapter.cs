// Stands in for System.Data.SQLite (its native part does not load under Mono on Linux): hands on to Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter _Adapter;

        public SQLiteDataAdapter(string commandText, SQLiteConnection connection)
        {
            _Adapter = new SqliteDataAdapter(commandText, connection.Connection);
        }

        public int Fill(DataSet dataSet)
        {
            return _Adapter.Fill(dataSet);
        }

        public void Dispose()
        {
            _Adapter.Dispose();
        }
    }
}
