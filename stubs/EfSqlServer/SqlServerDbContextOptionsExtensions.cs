// Stand-in for Microsoft.EntityFrameworkCore.SqlServer: SQL Server is not to be had on these machines, so
// UseSqlServer hands the connection string on to the MariaDB provider (Pomelo). Schemas such as "dbo" are
// dropped from table names, since MariaDB has none (and from the SQL a context runs as written:
// SqlServerSchemaInterceptor). An ODBC "Driver=" entry (a host whose one connection string also feeds its ODBC
// adapters, as the customer site's does) is dropped, as the hosts drop an OLE DB "Provider=" entry.
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        private static readonly ServerVersion MariaDb = new MariaDbServerVersion(new Version(10, 5));
        private static readonly SqlServerSchemaInterceptor SchemaNames = new SqlServerSchemaInterceptor();

        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            connectionString = string.Join(";", connectionString.Split(';')
                .Where(x => !x.Trim().StartsWith("Driver=", StringComparison.OrdinalIgnoreCase)));
            return optionsBuilder.UseMySql(connectionString, MariaDb, o => o.SchemaBehavior(MySqlSchemaBehavior.Ignore))
                .AddInterceptors(SchemaNames);
        }

        public static DbContextOptionsBuilder<TContext> UseSqlServer<TContext>(this DbContextOptionsBuilder<TContext> optionsBuilder, string connectionString)
            where TContext : DbContext
        {
            return (DbContextOptionsBuilder<TContext>)UseSqlServer((DbContextOptionsBuilder)optionsBuilder, connectionString);
        }
    }
}
