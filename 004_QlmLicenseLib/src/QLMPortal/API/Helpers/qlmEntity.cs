using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using QLMPortal.API.Models;

namespace QLMPortal.API.Helpers
{
    /// <summary>
    /// Without options, connects using the string resolved from configuration; Initialize should
    /// run before the first instance is created.
    /// </summary>
    public class qlmEntity : QlmDbContextCore
    {
        private static IConfiguration? _configuration;
        private static string? mg;

        // Initialize method to set configuration from external source (e.g., Program.cs)
        public static void Initialize(IConfiguration configuration)
        {
            _configuration = configuration;
            // Cache the connection string after initialization
            mg = GetConnectionStringFromConfiguration(configuration);
        }

        public qlmEntity() : base(GetCachedConnectionString()) { }
        public qlmEntity(Microsoft.EntityFrameworkCore.DbContextOptions<QlmDbContextCore> options) : base(options) { }

        /// <summary>
        /// Gets cached connection string - avoids repeated configuration lookups
        /// </summary>
        private static string GetCachedConnectionString()
        {
            // mg is cached only after Initialize or a configuration lookup; an empty value is
            // treated as not cached and looked up again.
            if (!string.IsNullOrEmpty(mg))
                return mg;
                
            if (_configuration != null)
            {
                mg = GetConnectionStringFromConfiguration(_configuration);
                return mg;
            }
            
            // If Initialize() wasn't called, fall back to Settings, otherwise throw
            if (!String.IsNullOrEmpty(Settings.qlmConnectionString))
            {
                // The Settings value is processed on every call and never stored in mg, so later
                // calls repeat this work.
                return ProcessConnectionString(Settings.qlmConnectionString);
            }
            throw new InvalidOperationException("Database connection string not configured. Call qlmEntity.Initialize(configuration) in Program.cs or set up Settings.qlmConnectionString.");
        }

        /// <summary>
        /// Extracts and processes connection string from IConfiguration
        /// </summary>
        private static string GetConnectionStringFromConfiguration(IConfiguration configuration)
        {
            // Try common connection string names
            string? connectionString = configuration.GetConnectionString("DefaultConnection") 
                ?? configuration.GetConnectionString("QlmConnection")
                ?? configuration.GetConnectionString("IdentityConnection");
            
            // The names are tried in order, and only a null value falls through to the next, so an
            // empty DefaultConnection is not skipped and fails here.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new InvalidOperationException("No connection string found. Please configure 'DefaultConnection', 'QlmConnection', or 'IdentityConnection' in appsettings.json.");
            }
            
            return ProcessConnectionString(connectionString);
        }

        /// <summary>
        /// Processes connection string to ensure EF Core specific settings
        /// </summary>
        private static string ProcessConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;
            
            // If it contains EF6 style application name, remove it for EF Core
            if (connectionString.IndexOf("App=EntityFramework", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Splitting on ';' assumes no value contains a quoted semicolon; such a value
                // would be cut apart.
                var parts = connectionString.Split(';');
                var newParts = new List<string>();
                foreach (var part in parts)
                {
                    var trimmedPart = part.Trim();
                    // Any entry whose text begins with App=EntityFramework is dropped,
                    // case-insensitively; other App= or Application Name entries are kept.
                    if (!trimmedPart.StartsWith("App=EntityFramework", StringComparison.OrdinalIgnoreCase))
                    {
                        // Empty pieces, such as one left by a trailing ';', are dropped, so the
                        // result has no trailing separator.
                        if (!String.IsNullOrEmpty(trimmedPart))
                            newParts.Add(trimmedPart);
                    }
                }
                return string.Join(";", newParts);
            }
            
            return connectionString;
        }

        public static string GetRawConnectionString()
        {
            return GetCachedConnectionString();
        }
    }
}
