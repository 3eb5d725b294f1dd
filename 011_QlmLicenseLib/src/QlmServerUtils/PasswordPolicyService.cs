using System;
using Serilog;
using System.Text.Json;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;

namespace QlmServerUtils
{
    /// <summary>
    /// Handles password policy configuration for SysTray
    /// </summary>
    public class PasswordPolicyService
    {
        private const string SettingsKeyPrefix = "security";

        /// <summary>
        /// Retrieves password policy settings from the database.
        /// </summary>
        public static PasswordPolicySettings GetPasswordPolicyFromDatabase(string connectionString)
        {
            // Starts from the defaults (all four character kinds required, length 6, one distinct
            // character), so rows that are missing or can't be parsed keep these values.
            var settings = new PasswordPolicySettings();

            // With no connection string, the defaults are returned without any logging or database
            // access.
            if (string.IsNullOrEmpty(connectionString))
            {
                return settings;
            }

            try
            {
                // Remove driver prefix if present
                connectionString = System.Text.RegularExpressions.Regex.Replace(connectionString, @"^Driver=\{SQL Server\}(?!\s*Mars_Connection=Yes).*?;", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                Log.Information("Connecting to database for password policy settings");

                using (var connection = SqlConnectionHelper.CreateConnection(connectionString))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT CONFIGITEMNAME, CONFIGITEM, VALUE FROM CONFIGSYSTEM WHERE CONFIGITEM LIKE @configItem";

                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "@configItem";
                        // A LIKE prefix match, so every CONFIGITEM beginning with "security" is
                        // returned, in no guaranteed order.
                        parameter.Value = "security%";
                        command.Parameters.Add(parameter);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string name = reader["CONFIGITEMNAME"]?.ToString() ?? string.Empty;
                                string key = reader["CONFIGITEM"]?.ToString() ?? string.Empty;
                                string value = reader["VALUE"]?.ToString() ?? string.Empty;

                                // Rows are applied one by one. If several rows hit the same
                                // setting, the last row read wins.
                                ConfigurePasswordPolicy(settings, name, value, key);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error retrieving password policy from database: " + ex.Message);
                Log.Error("Falling back to default password policy settings");
            }

            return settings;
        }

        /// <summary>
        /// Configures the settings values based on the configuration item.
        /// </summary>
        private static void ConfigurePasswordPolicy(PasswordPolicySettings settings, string key, string value, string description)
        {
            try
            {
                // The match is a case-insensitive substring test, so any name containing, for
                // example, "minlength" counts.
                string configKey = key.ToLower();

                // Only the first matching branch runs. A name holding two tokens is applied to the
                // earlier one in this chain. Names matching no token are ignored silently.
                if (configKey.Contains("requiredigit"))
                {
                    settings.RequireDigit = ParseBoolSetting(value, settings.RequireDigit);
                }
                else if (configKey.Contains("requirelower"))
                {
                    settings.RequireLowercase = ParseBoolSetting(value, settings.RequireLowercase);
                }
                else if (configKey.Contains("requireupper"))
                {
                    settings.RequireUppercase = ParseBoolSetting(value, settings.RequireUppercase);
                }
                else if (configKey.Contains("requirenonalpha"))
                {
                    settings.RequireNonAlphanumeric = ParseBoolSetting(value, settings.RequireNonAlphanumeric);
                }
                else if (configKey.Contains("minlength"))
                {
                    settings.RequiredLength = ParseIntSetting(value, settings.RequiredLength);
                }
                else if (configKey.Contains("uniquechars"))
                {
                    settings.RequiredUniqueChars = ParseIntSetting(value, settings.RequiredUniqueChars);
                }
            }
            catch (Exception ex)
            {
                // A failure here skips only this row. The caller keeps reading the rest.
                Log.Error("Error configuring password setting '" + key + "'. Error " + ex.Message);
            }
        }

        /// <summary>
        /// Parses a boolean setting from configuration.
        /// </summary>
        private static bool ParseBoolSetting(string value, bool defaultValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            // bool.TryParse accepts "true" or "false" in any case, with surrounding whitespace.
            if (bool.TryParse(value, out bool result))
            {
                return result;
            }

            // Any value containing a "1" is read as true, and this check runs before the "0"
            // check, so "10" gives true. Values such as "yes" fall through to the default.
            if (value.Contains("1"))
            {
                return true;
            }

            if (value.Contains("0"))
            {
                return false;
            }

            return defaultValue;
        }

        /// <summary>
        /// Parses an integer setting from configuration.
        /// </summary>
        private static int ParseIntSetting(string value, int defaultValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            // Negative or zero numbers are accepted as they are, with no range check. Non-integer
            // text such as "8.0" keeps the default.
            if (int.TryParse(value, out int result))
            {
                return result;
            }

            return defaultValue;
        }

        /// <summary>
        /// Configures ASP.NET Core Identity password options based on the password policy settings.
        /// </summary>
        public static void ConfigurePasswordOptions(IdentityOptions options, PasswordPolicySettings settings)
        {
            // Values are copied to Identity exactly as stored. Identity then enforces them when
            // validating passwords.
            options.Password.RequireDigit = settings.RequireDigit;
            options.Password.RequireLowercase = settings.RequireLowercase;
            options.Password.RequireUppercase = settings.RequireUppercase;
            options.Password.RequireNonAlphanumeric = settings.RequireNonAlphanumeric;
            options.Password.RequiredLength = settings.RequiredLength;
            options.Password.RequiredUniqueChars = settings.RequiredUniqueChars;
        }
    }

    /// <summary>
    /// Represents the password policy settings.
    /// </summary>
    public class PasswordPolicySettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether passwords should require at least one digit.
        /// </summary>
        public bool RequireDigit { get; set; } = true;
        /// <summary>
        /// Gets or sets a value indicating whether passwords should require at least one lowercase letter.
        /// </summary>
        public bool RequireLowercase { get; set; } = true;
        /// <summary>
        /// Gets or sets a value indicating whether passwords should require at least one uppercase letter.
        /// </summary>
        public bool RequireUppercase { get; set; } = true;
        /// <summary>
        /// Gets or sets a value indicating whether passwords should require at least one non-alphanumeric character.
        /// </summary>
        public bool RequireNonAlphanumeric { get; set; } = true;
        /// <summary>
        /// Gets or sets the minimum required password length.
        /// </summary>
        public int RequiredLength { get; set; } = 6;
        /// <summary>
        /// Gets or sets the minimum number of unique characters required in a password.
        /// </summary>
        public int RequiredUniqueChars { get; set; } = 1;

        /// <summary>
        /// Returns a string representation of the password policy settings.
        /// </summary>
        public override string ToString()
        {
            return $"PasswordPolicySettings {{ RequireDigit: {RequireDigit}, RequireLowercase: {RequireLowercase}, " +
                   $"RequireUppercase: {RequireUppercase}, RequireNonAlphanumeric: {RequireNonAlphanumeric}, " +
                   $"RequiredLength: {RequiredLength}, RequiredUniqueChars: {RequiredUniqueChars} }}";
        }
    }

}
