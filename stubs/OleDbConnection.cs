// Stand-in for the Jet engine behind OleDbConnection, which Mono does not implement: hands on to SQLite
// (Mono.Data.Sqlite) with the same connection string, whose Provider key SQLite ignores. Compiled into
// the app, it takes the place of System.Data's class for the back end's code.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : Common.DbConnection
    {
        private readonly SqliteConnection connection = new SqliteConnection();

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        public override string Database => connection.Database;
        public override string DataSource => connection.DataSource;
        public override string ServerVersion => connection.ServerVersion;
        public override ConnectionState State => connection.State;

        public override void ChangeDatabase(string databaseName) => connection.ChangeDatabase(databaseName);
        public override void Close() => connection.Close();
        public override void Open() => connection.Open();
        protected override Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => connection.BeginTransaction(isolationLevel);
        protected override Common.DbCommand CreateDbCommand() => connection.CreateCommand();
    }
}
