/*
 * Loads a password policy from the ServerProperties table and applies it to ASP.NET Core Identity
 * options. GetPasswordPolicyFromDatabase starts from a PasswordPolicySettings with built-in
 * defaults, reads each matching row and passes it to ParsePasswordPolicyProperty, which overwrites
 * one setting per recognized name. ParseBool and ParseInt take the setting's current value as
 * their fallback, so an unreadable value leaves whatever was already there.
 * ConfigurePasswordOptions then copies the six settings onto IdentityOptions.Password, so it
 * should be given the object returned from the database read.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.Text.RegularExpressions;

namespace QlmServerUtils
{
    /// <summary>
    /// Service to read password policy settings from ServerProperties table
    /// Reads from "security" category with passwordPolicy_ prefix
    /// </summary>
    public class PasswordPolicyService
    {
        private const string SECURITY_CATEGORY = "security";

        /// <summary>
        /// Get password policy settings from database
        /// </summary>
        public static PasswordPolicySettings GetPasswordPolicyFromDatabase(string connectionString)
        {
            // Created before any checks so that every exit path, including the catch, returns a
            // usable object.
            var settings = new PasswordPolicySettings();

            if (string.IsNullOrEmpty(connectionString))
            {
                return settings; // Return defaults
            }

            try
            {
                // Strip Provider parameter from connection string
                connectionString = Regex.Replace(connectionString, @"Provider\s*=\s*[^;]+;?\s*", "", RegexOptions.IgnoreCase);

                // Initialize ZallaTraFactory for SQL Server
                Dal.ZallaTraFactory.Initialize("System.Data.SqlClient");

                using (var connection = Dal.ZallaTraFactory.CreateConnection(connectionString))
                {
                    connection.Open();

                    using (var command = connection.CreateCommand())
                    {
                        // Only rows in the security category whose names begin with the policy
                        // prefix are returned; rows come back in no guaranteed order.
                        command.CommandText = @"
                        SELECT PropertyName, PropertyValue, PropertyType 
                        FROM ServerProperties 
                        WHERE PropertyCategory = @Category 
                        AND PropertyName LIKE 'passwordPolicy_%'";

                        var param = command.CreateParameter();
                        param.ParameterName = "@Category";
                        param.Value = SECURITY_CATEGORY;
                        command.Parameters.Add(param);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A NULL column comes back as DBNull, whose ToString is an empty
                                // string, which the parsers then treat as "keep the current
                                // value".
                                string propertyName = reader["PropertyName"]?.ToString() ?? string.Empty;
                                string propertyValue = reader["PropertyValue"]?.ToString() ?? string.Empty;
                                string propertyType = reader["PropertyType"]?.ToString() ?? string.Empty;

                                // Rows are applied one after another, so if two rows map to the
                                // same setting the one read last wins.
                                ParsePasswordPolicyProperty(settings, propertyName, propertyValue, propertyType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Log error but don't fail - use defaults
                Console.WriteLine($"Warning: Failed to read password policy from database: {ex.Message}");
                // Rows applied before the failure keep their values, so the result can mix
                // database values with defaults.
                Console.WriteLine("Using default password policy settings.");
            }

            return settings;
        }

        /// <summary>
        /// Parse a password policy property and update settings
        /// </summary>
        private static void ParsePasswordPolicyProperty(PasswordPolicySettings settings, string propertyName, string value, string propertyType)
        {
            try
            {
                // The name is lowercased so that matching ignores case; a name that fits none of
                // the cases leaves the settings unchanged.
                switch (propertyName.ToLowerInvariant())
                {
                    case "passwordpolicy_requiredigit":
                        // The current value is the fallback, so a bad row keeps the default or the
                        // value set by an earlier row.
                        settings.RequireDigit = ParseBool(value, settings.RequireDigit);
                        break;

                    case "passwordpolicy_requirelowercase":
                        settings.RequireLowercase = ParseBool(value, settings.RequireLowercase);
                        break;

                    case "passwordpolicy_requireuppercase":
                        settings.RequireUppercase = ParseBool(value, settings.RequireUppercase);
                        break;

                    case "passwordpolicy_requirenonalphanumeric":
                        settings.RequireNonAlphanumeric = ParseBool(value, settings.RequireNonAlphanumeric);
                        break;

                    case "passwordpolicy_requiredlength":
                        settings.RequiredLength = ParseInt(value, settings.RequiredLength);
                        break;

                    case "passwordpolicy_requireduniquechars":
                        settings.RequiredUniqueChars = ParseInt(value, settings.RequiredUniqueChars);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only an exception while handling this row is reported; the caller goes on to the
                // next row.
                Console.WriteLine($"Warning: Failed to parse password policy property '{propertyName}': {ex.Message}");
            }
        }

        /// <summary>
        /// Parse boolean value from string
        /// </summary>
        private static bool ParseBool(string value, bool defaultValue)
        {
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            // bool.TryParse accepts "true" and "false" in any letter case; anything else falls
            // through to the numeric forms below.
            if (bool.TryParse(value, out bool result))
                return result;

            // Accepts 0 and 1 as well, e.g. "1" gives true, while "yes" or "2" return
            // defaultValue.
            if (value == "1") return true;
            if (value == "0") return false;

            return defaultValue;
        }

        /// <summary>
        /// Parse integer value from string
        /// </summary>
        private static int ParseInt(string value, int defaultValue)
        {
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            // Any value that int.TryParse accepts is returned unchanged, e.g. "8" gives 8 and "-1"
            // gives -1, while "8.5" or "eight" return defaultValue.
            if (int.TryParse(value, out int result))
                return result;

            return defaultValue;
        }

        /// <summary>
        /// Configure ASP.NET Core Identity password options with database settings
        /// </summary>
        public static void ConfigurePasswordOptions(IdentityOptions options, PasswordPolicySettings settings)
        {
            // All six options are overwritten every time, so any value set on options earlier for
            // these properties is replaced.
            options.Password.RequireDigit = settings.RequireDigit;
            options.Password.RequireLowercase = settings.RequireLowercase;
            options.Password.RequireUppercase = settings.RequireUppercase;
            options.Password.RequireNonAlphanumeric = settings.RequireNonAlphanumeric;
            options.Password.RequiredLength = settings.RequiredLength;
            options.Password.RequiredUniqueChars = settings.RequiredUniqueChars;
        }
    }

    /// <summary>
    /// Password policy settings model
    /// </summary>
    public class PasswordPolicySettings
    {
        /// <summary>
        /// These starting values are used for any setting that has no valid row in the database,
        /// and for all of them when the read fails.
        /// </summary>
        public bool RequireDigit { get; set; } = true;
        public bool RequireLowercase { get; set; } = true;
        public bool RequireUppercase { get; set; } = true;
        public bool RequireNonAlphanumeric { get; set; } = true;
        public int RequiredLength { get; set; } = 6;
        public int RequiredUniqueChars { get; set; } = 1;

        public override string ToString()
        {
            return $"PasswordPolicy: RequireDigit={RequireDigit}, RequireLowercase={RequireLowercase}, " +
                   $"RequireUppercase={RequireUppercase}, RequireNonAlphanumeric={RequireNonAlphanumeric}, " +
                   $"RequiredLength={RequiredLength}, RequiredUniqueChars={RequiredUniqueChars}";
        }
    }
}
