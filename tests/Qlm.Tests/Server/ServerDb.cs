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
            Environment.GetEnvironmentVariable("QLM_TEST_ODBC") ?? "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=qlm;User=qlm;Password=qlm;Option=2";

        /// <summary>Runs the call with the collector paused and asserts that it leaves no more open handles than before (a
        /// connection left open is a socket; a pool may close an idle one meanwhile).</summary>
        public static async System.Threading.Tasks.Task AssertNoConnectionLeft(Func<System.Threading.Tasks.Task> call)
        {
            GC.Collect(); GC.WaitForPendingFinalizers();
            Xunit.Assert.True(GC.TryStartNoGCRegion(100_000_000));
            int open = Directory.GetFiles("/proc/self/fd").Length;
            await call();
            int after = Directory.GetFiles("/proc/self/fd").Length;
            GC.EndNoGCRegion();
            Xunit.Assert.InRange(after, 0, open);
        }

        /// <summary>Starts the calls at one instant: each reads the table, which another connection holds for 2 s (no write
        /// until then); returns them ended.</summary>
        public static async System.Threading.Tasks.Task<T> AtOnce<T>(string table, Func<T> start) where T : System.Threading.Tasks.Task
        {
            using var hold = new MySqlConnection(ConnectionString);
            hold.Open(); new MySqlCommand("LOCK TABLES " + table + " READ", hold).ExecuteNonQuery();
            T all = start();
            await System.Threading.Tasks.Task.Delay(2000); new MySqlCommand("UNLOCK TABLES", hold).ExecuteNonQuery();
            await all;
            return all;
        }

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

        // Written for the tests: the schema load (and engine choice), and the server property set, that many tests repeated.
        public static void LoadSchema(bool odbc = false)
        {
            RunScript("002_QlmWebService/src/QlmWebService/QlmServerSchema.mariadb.sql");
            if (odbc) ZallaTra.ZallaTraFactory.Initialize("odbc");
        }

        /// <summary>Sets a server property without removing it first (the test database is shared by the runs of other checkouts).</summary>
        public static void SetProperty(string category, string name, string value)
        {
            Scalar("DELETE FROM ServerProperties WHERE Category=@c AND PropertyName=@n AND PropertyValue<>@v", ("@c", category), ("@n", name), ("@v", value));
            Scalar("INSERT INTO ServerProperties (Category, PropertyName, PropertyValue, PropertyType) SELECT @c, @n, @v, 'bool' FROM DUAL " +
                "WHERE NOT EXISTS (SELECT 1 FROM ServerProperties WHERE Category=@c AND PropertyName=@n)", ("@c", category), ("@n", name), ("@v", value));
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
