// Stand-in for a SQL Server command (SQL Server can't be had here): an ADO.NET command over a
// SqliteCommand. In the command text, and nowhere else, it rewrites the SQL Server forms that
// SQLite lacks: varchar(max), select top N and + '%'. All else passes unchanged.
using Mono.Data.Sqlite;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace SqlServer
{
    public class SqlServerCommand : DbCommand
    {
        private readonly SqliteCommand comando = new SqliteCommand();
        private SqlServerConnection conexao;

        public override string CommandText
        {
            get { return comando.CommandText; }
            // The getter returns the rewritten text rather than the text that was set, unlike
            // SqlCommand.
            set { comando.CommandText = Traduzir(value); }
        }

        public override int CommandTimeout
        {
            get { return comando.CommandTimeout; }
            set { comando.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return comando.CommandType; }
            set { comando.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return comando.DesignTimeVisible; }
            set { comando.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return comando.UpdatedRowSource; }
            set { comando.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return conexao; }
            set
            {
                conexao = (SqlServerConnection)value;
                comando.Connection = conexao == null ? null : conexao.Conexao;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return comando.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return comando.Transaction; }
            set { comando.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            comando.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            return comando.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return comando.ExecuteScalar();
        }

        public override void Prepare()
        {
            comando.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return comando.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return comando.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                comando.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string Traduzir(string sql)
        {
            if (sql == null)
            {
                return null;
            }
            sql = Regex.Replace(sql, @"varchar\s*\(\s*max\s*\)", "text", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\+\s*'%'", "|| '%'");
            // Only a TOP at the very start of the statement becomes a trailing limit; for example,
            // "select top 5 * from Cliente" becomes "select * from Cliente limit 5".
            Match top = Regex.Match(sql, @"^(\s*select\s+)top\s+(\d+)\s+(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (top.Success)
            {
                sql = top.Groups[1].Value + top.Groups[3].Value + " limit " + top.Groups[2].Value;
            }
            return sql;
        }
    }
}
