using System;
using System.IO;
using MySqlConnector;

namespace Qlm.Tests.Server
{
    /// <summary>The MariaDB database of the server tests (.ci/run starts it; QLM_TEST_DB overrides the connection).</summary>
    internal static class ServerDb
    {
        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("QLM_TEST_DB") ?? "Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm";

        /// <summary>The same database through the ODBC driver that the server's ZallaTraFactory engine uses.</summary>
        public static string OdbcConnectionString =>
            Environment.GetEnvironmentVariable("QLM_TEST_ODBC") ?? "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm";

        public static string RepoFile(string relativePath)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Qlm.sln"))) dir = dir.Parent;
            return Path.Combine(dir!.FullName, relativePath);
        }

        public static void RunScript(string relativePath)
        {
            using var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = File.ReadAllText(RepoFile(relativePath));
            cmd.ExecuteNonQuery();
        }

        public static object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (name, value) in parameters) cmd.Parameters.AddWithValue(name, value);
            return cmd.ExecuteScalar();
        }
    }
}
