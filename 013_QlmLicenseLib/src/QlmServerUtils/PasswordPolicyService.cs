/*
 * Reads password rules from the SecurityPolicy table and turns them into a PasswordPolicySettings
 * object, then copies that object onto ASP.NET Core Identity password options.
 * GetPasswordPolicyFromDatabase starts from a new settings object with its own defaults. It hands
 * each row's key and value to ApplyPolicyValue, which recognizes six keys and parses their values
 * with ParseBool or ParseInt. Errors are only logged through Trace, so callers always get a
 * settings object back. ConfigurePasswordOptions is meant to run afterwards with that result.
 */
using Microsoft.AspNetCore.Identity;
using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace QlmServerUtils;

/// <summary>
/// Service for managing password policy settings loaded from the database SecurityPolicy table.
/// </summary>
public class PasswordPolicyService
{
    private const string SecurityCategory = "security";
    /// <summary>Load password policy settings from the database SecurityPolicy table.</summary>
    public static PasswordPolicySettings GetPasswordPolicyFromDatabase(string connectionString)
    {
        DbParameter? parameter = null;
        PasswordPolicySettings settings = new();
        // A null or empty connection string skips the database and returns the defaults unchanged.
        if (string.IsNullOrEmpty(connectionString))
        {
            return settings;
        }
        try
        {
            // Removes a case-insensitive "Persist Security Info=True" entry and the semicolon
            // before it, so "Server=x;Persist Security Info=True;Database=y" becomes
            // "Server=x;Database=y".
            connectionString = Regex.Replace(connectionString, @";?\s*Persist Security Info\s*=\s*True", "", RegexOptions.IgnoreCase);
            Log(@"Loading password policy from database via AdoNetHelper...");
            using (DbConnection connection = AdoNetHelper.CreateConnection(connectionString))
            {
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"SELECT PolicyKey, PolicyValue, Category
                                                          FROM SecurityPolicy";
                    parameter = command.CreateParameter();
                    parameter.ParameterName = @"@key";
                    parameter.Value = @"";
                    command.Parameters.Add(parameter);

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Rows are applied in read order onto the same object, so a key that
                        // appears twice ends with the value of the later row.
                        while (reader.Read())
                        {
                            string key = reader[@"PolicyKey"]?.ToString() ?? string.Empty;
                            string value = reader[@"PolicyValue"]?.ToString() ?? string.Empty;
                            string category = reader[@"Category"]?.ToString() ?? string.Empty;

                            ApplyPolicyValue(settings, key, value, category);
                        }
                    }
                    return settings;
                }
            }
        }
        catch (Exception ex)
        {
            // The settings object is changed in place, so if reading fails partway the rows
            // already applied stay and the rest keep their defaults.
            Log(@"Error loading password policy from database: " + ex.Message);
            Log(@"Using default password policy settings instead.");
        }
        return settings;
    }
    private static void ApplyPolicyValue(PasswordPolicySettings settings, string key, string value, string category)
    {
        try
        {
            // Keys are matched case-insensitively, and unrecognized keys are ignored. A value that
            // won't parse keeps the current value, so a RequiredLength of "abc" leaves it at 6.
            switch (key.ToLowerInvariant())
            {
                case @"requiredigit":
                    settings.RequireDigit = ParseBool(value, settings.RequireDigit);
                    break;
                case @"requirelowercase":
                    settings.RequireLowercase = ParseBool(value, settings.RequireLowercase);
                    break;
                case @"requireuppercase":
                    settings.RequireUppercase = ParseBool(value, settings.RequireUppercase);
                    break;
                case @"requirenonalphanumeric":
                    settings.RequireNonAlphanumeric = ParseBool(value, settings.RequireNonAlphanumeric);
                    break;
                case @"requiredlength":
                    settings.RequiredLength = ParseInt(value, settings.RequiredLength);
                    break;
                case @"requireduniquechars":
                    settings.RequiredUniqueChars = ParseInt(value, settings.RequiredUniqueChars);
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            Log(string.Concat(@"Error applying password policy from key ", key, @", database configuration overriding values set from file  with value ", ex.Message));
        }
    }
    /// <summary>
    /// bool.TryParse accepts "true" or "false" in any case, and "1" and "0" are also accepted.
    /// Anything else, such as "yes", returns defaultValue.
    /// </summary>
    private static bool ParseBool(string text, bool defaultValue)
    {
        if (string.IsNullOrEmpty(text))
        {
            return defaultValue;
        }
        if (bool.TryParse(text, out bool result))
        {
            return result;
        }
        // Accept common string representations
        if (text == @"1")
        {
            return true;
        }
        if (text == @"0")
        {
            return false;
        }
        return defaultValue;
    }
    /// <summary>
    /// No range check is made, so a stored "0" or "-3" passes straight into the settings.
    /// </summary>
    private static int ParseInt(string text, int defaultValue)
    {
        if (string.IsNullOrEmpty(text))
        {
            return defaultValue;
        }
        if (int.TryParse(text, out int result))
        {
            return result;
        }
        return defaultValue;
    }
    /// <summary>Configure Identity password options from settings.</summary>
    public static void ConfigurePasswordOptions(IdentityOptions options, PasswordPolicySettings settings)
    {
        // Copies all six settings. Identity then applies these options when it validates
        // passwords.
        options.Password.RequireDigit = settings.RequireDigit;
        options.Password.RequireLowercase = settings.RequireLowercase;
        options.Password.RequireUppercase = settings.RequireUppercase;
        options.Password.RequireNonAlphanumeric = settings.RequireNonAlphanumeric;
        options.Password.RequiredLength = settings.RequiredLength;
        options.Password.RequiredUniqueChars = settings.RequiredUniqueChars;
    }
    private static void Log(string message)
    {
        // Messages only appear where trace listeners are configured.
        Trace.WriteLine(message);
    }
}
