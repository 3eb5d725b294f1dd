// Part of the stand-in for EF Core's SQL Server provider. SQL Server reads "dbo.X" as
// X in the default schema of the database connected to; MariaDB reads it as table X of a database named dbo. As
// UseSqlServer drops the schemas of the model's tables, this drops "dbo." ("[dbo].") from the SQL that a context
// runs as written (FromSqlRaw...), so the name means the table of the database connected to.
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Microsoft.EntityFrameworkCore
{
    internal sealed class SqlServerSchemaInterceptor : DbCommandInterceptor
    {
        private static readonly Regex Dbo = new Regex(@"(?<![\w.\]`])\[?dbo\]?\.", RegexOptions.IgnoreCase);

        public override InterceptionResult<DbDataReader> ReaderExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result)
        {
            command.CommandText = Dbo.Replace(command.CommandText, string.Empty);
            return result;
        }

        public override ValueTask<InterceptionResult<DbDataReader>> ReaderExecutingAsync(DbCommand command, CommandEventData eventData,
            InterceptionResult<DbDataReader> result, CancellationToken cancellationToken = default)
        {
            command.CommandText = Dbo.Replace(command.CommandText, string.Empty);
            return new ValueTask<InterceptionResult<DbDataReader>>(result);
        }
    }
}
