// Stand-in for the OLE DB provider (Mono leaves System.Data.OleDb unimplemented), compiled in only
// off Windows: the members BT55DoorLock calls, handed on to SQLite through Mono.Data.Sqlite. The
// connection string is SQLite's. As in OLE DB, parameters bind to the ? marks by position and
// their names are ignored.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbConnection
    {
        private readonly SqliteConnection connection = new SqliteConnection();

        public string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(connection.CreateCommand());
        }
    }

    internal class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(SqliteCommand command)
        {
            this.command = command;
            Parameters = new OleDbParameterCollection(command.Parameters);
        }

        public string CommandText
        {
            get { return command.CommandText; }
            set { command.CommandText = value; }
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(command.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }
    }

    internal class OleDbParameterCollection
    {
        private readonly SqliteParameterCollection parameters;

        public OleDbParameterCollection(SqliteParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        public void AddWithValue(string parameterName, object value)
        {
            // Left unnamed, SQLite binds the parameter to the next ? in order.
            SqliteParameter parameter = new SqliteParameter();
            parameter.Value = value;
            parameters.Add(parameter);
        }
    }

    internal class OleDbDataReader
    {
        private readonly SqliteDataReader reader;

        public OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public object this[string name]
        {
            get { return reader[name]; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
