using System;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    /// <summary>
    /// Connection settings read by IsDbUtils: the connection string of an open connection, the schema it works in,
    /// and the role that administrators of the database are given.
    /// </summary>
    public static class ConfigUtils
    {
        public const string ApplicationAdministratorRole = "QlmAdministrators";

        public static string GetConnectionString(DbConnection connection)
        {
            return connection == null ? string.Empty : connection.ConnectionString;
        }

        /// <summary>
        /// The schema named by the connection string (Schema=...), else the database (Database=... or
        /// Initial Catalog=...) on MySQL/MariaDB, else dbo.
        /// </summary>
        public static string GetSchema(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            try { builder.ConnectionString = connectionString ?? string.Empty; } catch (ArgumentException) { return "dbo"; }
            foreach (var key in new[] { "Schema", "Database", "Initial Catalog" })
            {
                if (builder.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value?.ToString()))
                    return value.ToString();
            }
            return "dbo";
        }
    }

    /// <summary>
    /// String helper of ZallaTraFactory's type mapping.
    /// </summary>
    public static class ZallaTraStringExtensions
    {
        public static string ReplaceCaseInsensitive(this string value, string oldValue, string newValue)
        {
            return Regex.Replace(value, Regex.Escape(oldValue), newValue.Replace("$", "$$"), RegexOptions.IgnoreCase);
        }
    }
}
