// Written for part 002: members of ZallaTra.ZallaTraFactory and ZallaTra.IsDbUtils that the licence service's pieces
// call (QlmLicenseService.Downloads/.DatabaseUpgrade/.EventCleanup.cs) and no copy holds: point an adapter's connection at a connection string, set a
// command's text, close a connection.
using System.Data;

namespace ZallaTra
{
    public partial class ZallaTraFactory
    {
        public static void SetConnection(IDbConnection connection, string connectionString)
        {
            if (connection != null && connection.State == ConnectionState.Closed)
                connection.ConnectionString = connectionString;
        }

        public static void SetCommandText(IDbCommand command, string commandText) => command.CommandText = commandText;

        public static void SetSelectCommand(System.Data.Common.DbDataAdapter adapter, System.Data.Common.DbCommand command) => adapter.SelectCommand = command;

        public static int Fill(System.Data.Common.DbDataAdapter adapter, DataSet dataSet) => adapter.Fill(dataSet);

        public static void CloseConnection(IDbConnection connection)
        {
            if (connection != null && connection.State != ConnectionState.Closed)
                connection.Close();
        }
    }

    public partial class IsDbUtils
    {
        public static void SetCommandText(IDbCommand command, string commandText) => command.CommandText = commandText;
    }
}
