// Stand-in for a SQL Server connection (SQL Server can't be had here): an ADO.NET connection
// that hands the work on to SQLite through Mono.Data.Sqlite. It holds no data of its own.
using Mono.Data.Sqlite;
using System.Data;
using System.Data.Common;

namespace SqlServer
{
    public class SqlServerConnection : DbConnection
    {
        public SqlServerConnection() : this(null)
        {
        }

        public SqlServerConnection(string connectionString)
        {
            Conexao = new SqliteConnection(connectionString);
        }

        internal SqliteConnection Conexao { get; private set; }

        public override string ConnectionString
        {
            get { return Conexao.ConnectionString; }
            set { Conexao.ConnectionString = value; }
        }

        public override string Database { get { return Conexao.Database; } }
        public override string DataSource { get { return Conexao.DataSource; } }
        /// <summary>
        /// Reports the SQLite library's version, not a SQL Server one.
        /// </summary>
        public override string ServerVersion { get { return Conexao.ServerVersion; } }
        public override ConnectionState State { get { return Conexao.State; } }

        public override void ChangeDatabase(string databaseName)
        {
            Conexao.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            Conexao.Open();
        }

        public override void Close()
        {
            Conexao.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Returns SQLite's own transaction, not a wrapper, which is the type
            // SqlServerCommand's transaction setter casts to.
            return Conexao.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Conexao.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
