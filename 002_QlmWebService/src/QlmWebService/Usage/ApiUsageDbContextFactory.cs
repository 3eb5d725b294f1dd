/*
 * Builds SQL Server database contexts from the "DefaultConnection" connection string. The
 * constructor normalizes that string once, and each Create call returns a new context from it,
 * keeping no reference, so the caller owns it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using QlmDbContext.Models;

namespace QlmWebService.Usage
{
    public sealed class ApiUsageDbContextFactory
    {
        private readonly string? _connectionString;

        public ApiUsageDbContextFactory(IConfiguration configuration)
        {
            _connectionString = NormalizeConnectionString(configuration.GetConnectionString("DefaultConnection"));
        }

        public QlmDbContext.Models.QlmDbContext Create()
        {
            var options = new DbContextOptionsBuilder<QlmDbContext.Models.QlmDbContext>()
                .UseSqlServer(_connectionString)
                .Options;

            return new QlmDbContext.Models.QlmDbContext(options);
        }

        private static string? NormalizeConnectionString(string? connectionString)
        {
            // A null or empty string, or one not starting with "provider=", passes through
            // unchanged.
            if (string.IsNullOrEmpty(connectionString) ||
                !connectionString.StartsWith("provider=", StringComparison.OrdinalIgnoreCase))
            {
                return connectionString;
            }

            // Drops every semicolon-separated part containing "provider=", so
            // "Provider=X;Server=s;Database=d" becomes "Server=s;Database=d".
            var sqlClientSettings = connectionString
                .Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Where(part =>
                    !part.Trim().Contains("provider=", StringComparison.OrdinalIgnoreCase));

            return string.Join(";", sqlClientSettings);
        }
    }
}
