// Stand-in for NHibernate's SQL Server driver (SQL Server can't be had here): gives NHibernate
// the SqlServerConnection and SqlServerCommand pair, to be used with NHibernate's SQLiteDialect.
using NHibernate.Driver;
using System.Data.Common;

namespace SqlServer
{
    public class SqlServerDriver : DriverBase
    {
        public override DbConnection CreateConnection()
        {
            return new SqlServerConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlServerCommand();
        }

        public override bool UseNamedPrefixInSql { get { return true; } }
        public override bool UseNamedPrefixInParameter { get { return true; } }
        public override string NamedPrefix { get { return "@"; } }
    }
}
