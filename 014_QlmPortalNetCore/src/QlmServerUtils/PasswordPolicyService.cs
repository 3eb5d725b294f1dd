/*
 * Reads password rules stored under the "security" category of the qlmsettings table and builds a
 * PasswordPolicySettings object from them. ConfigurePasswordOptions then copies that object onto
 * ASP.NET Core Identity options. GetPasswordPolicyFromDatabase starts from the object's defaults,
 * queries the rows of that category and hands each name/value pair to ApplyPasswordPolicy.
 * ApplyPasswordPolicy picks the matching property and parses the text with ParseBoolValue or
 * ParseIntValue. A failure keeps the current value instead of throwing, so
 * GetPasswordPolicyFromDatabase returns a settings object even when reading fails.
 */
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Identity;

namespace QlmServerUtils
{
    /// <summary>
    /// Service that manages password policies for QLM portal
    /// </summary>
    public class PasswordPolicyService
    {
        // Category that identifies password policy settings in QlmSettings table
        private const string ConfigurationCategory = "security";

        /// <summary>
        /// Get password policy from database QlmSettings table directly
        /// </summary>
        public static PasswordPolicySettings GetPasswordPolicyFromDatabase(string connectionString)
        {
            var settings = new PasswordPolicySettings();

            // With no connection string the defaults are returned untouched: no required character
            // classes, a length of 8 and one unique character.
            if (string.IsNullOrEmpty(connectionString)) return settings;

            try
            {
                // Strips a named instance beginning with \SQL from the Data Source value, so "Data
                // Source=host\SQLEXPRESS;..." becomes "Data Source=host;...". The lookahead needs
                // a following semicolon, so a Data Source at the very end of the string is left as
                // is.
                connectionString = Regex.Replace(connectionString, @"(?<=Data Source=[^;]+)\\SQL[^;]*(?=;)", "", RegexOptions.IgnoreCase);
                // Initialization runs on every call, before the connection is created.
                ZallaTra.ZallaTraFactory.Initialize("server");
                using (var connection = ZallaTra.ZallaTraFactory.CreateConnection(connectionString))
                {
                    connection.Open();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = 
                            "SELECT propertyname, propertyvalue, propertytype " +
                            "FROM qlmsettings " +
                            "WHERE category = @Category";
                        
                        // The category is bound as a parameter rather than concatenated into the
                        // SQL text.
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "@Category";
                        parameter.Value = ConfigurationCategory;
                        command.Parameters.Add(parameter);

                        using (var reader = command.ExecuteReader())
                        {
                            // Rows are applied one by one onto the same object, so if a key
                            // appears twice the later valid value wins. An unparsable later value
                            // leaves the earlier one in place, because the current value serves as
                            // the fallback.
                            while (reader.Read())
                            {
                                // A database NULL becomes an empty string here, which the parsers
                                // treat as "keep the current value".
                                string propertyName = reader["propertyname"]?.ToString() ?? string.Empty;
                                string propertyValue = reader["propertyvalue"]?.ToString() ?? string.Empty;
                                string propertyType = reader["propertytype"]?.ToString() ?? string.Empty;

                                // Apply policy based on property name
                                ApplyPasswordPolicy(settings, propertyName, propertyValue, propertyType);
                            }
                        }
                    }
                }

            }
            catch (Exception ex) 
            {
                // Rows applied before the failure stay applied, so a read that fails midway
                // returns a mix of stored and default values.
                Console.WriteLine("Error getting password policy from database: " + ex.Message);
                Console.WriteLine("Using default password policy settings.");
            }

            return settings;
        }

        /// <summary>
        /// Apply password policy based on configuration key
        /// </summary>
        private static void ApplyPasswordPolicy(PasswordPolicySettings settings, string propertyName, string propertyValue, string propertyType)
        {
            try
            {
                // Lowercasing makes key matching case-insensitive, so "RequiredLength" and
                // "REQUIREDLENGTH" both reach the same case.
                switch (propertyName.ToLowerInvariant())
                {
                    case "requiredigit":
                        settings.RequireDigit = ParseBoolValue(propertyValue, settings.RequireDigit);
                        break;
                    case "requirelowercase":
                        settings.RequireLowercase = ParseBoolValue(propertyValue, settings.RequireLowercase);
                        break;
                    case "requireuppercase":
                        settings.RequireUppercase = ParseBoolValue(propertyValue, settings.RequireUppercase);
                        break;
                    case "requirenonalphanumeric":
                        settings.RequireNonAlphanumeric = ParseBoolValue(propertyValue, settings.RequireNonAlphanumeric);
                        break;
                    case "requiredlength":
                        settings.RequiredLength = ParseIntValue(propertyValue, settings.RequiredLength);
                        break;
                    case "requireduniquechars":
                        settings.RequiredUniqueChars = ParseIntValue(propertyValue, settings.RequiredUniqueChars);
                        break;
                    default:
                        // Ignore unknown password policy options
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catching per key lets one bad row be logged without stopping the remaining rows.
                Console.WriteLine($"Error applying password policy key '{propertyName}': " + ex.Message);
            }
        }

        /// <summary>
        /// Parse boolean value from string
        /// </summary>
        private static bool ParseBoolValue(string value, bool defaultValue)
        {
            if (string.IsNullOrEmpty(value)) return defaultValue;

            // bool.TryParse accepts "true" or "false" in any letter case. Other text falls through
            // to the exact "1"/"0" checks, so "yes" or " 1" yields the default.
            if (bool.TryParse(value, out bool result)) return result;

            // Handle numeric values (1/0)
            if (value == "1") return true;
            if (value == "0") return false;

            return defaultValue;
        }

        /// <summary>
        /// Parse integer value from string
        /// </summary>
        private static int ParseIntValue(string value, int defaultValue)
        {
            if (string.IsNullOrEmpty(value)) return defaultValue;

            // No range check is made: "12" gives 12 and "-3" gives -3, while "abc" or a value
            // beyond Int32 such as "3000000000" keeps the default.
            if (int.TryParse(value, out int result)) return result;

            return defaultValue;
        }

        /// <summary>
        /// Configure Identity password options based on policy settings
        /// </summary>
        public static void ConfigurePasswordOptions(IdentityOptions options, PasswordPolicySettings settings)
        {
            // Apply password policy settings to Identity options
            options.Password.RequireDigit = settings.RequireDigit;
            options.Password.RequireLowercase = settings.RequireLowercase;
            options.Password.RequireUppercase = settings.RequireUppercase;
            options.Password.RequireNonAlphanumeric = settings.RequireNonAlphanumeric;
            // The length arrives exactly as stored; with no matching row it stays at the default
            // of 8.
            options.Password.RequiredLength = settings.RequiredLength;
            options.Password.RequiredUniqueChars = settings.RequiredUniqueChars;
        }
    }
}
