/*
 * Reads password rules stored as property rows in a SQL table and copies them onto ASP.NET Core
 * Identity password options. LoadSettingsAsync takes the DefaultConnection string and runs
 * GetPasswordPolicyFromDatabase on a thread-pool thread. That method starts from built-in
 * defaults, queries every row whose group equals pcy, and hands each row to SetPasswordPolicy,
 * which overwrites only the matching setting. ConfigurePasswordOptions then copies the six
 * resulting values into IdentityOptions.Password. Errors are written to the console and leave the
 * defaults, or the values read so far, in place.
 */
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Identity;
using ZallaTra;

namespace QlmServerUtils;

/// <summary>
/// Password policy settings loaded from tb_generals_properties
/// </summary>
public class PasswordPolicySettings
{
    /// <summary>
    /// These defaults stay in effect when the connection string is empty, the query fails, or no
    /// row overrides a value.
    /// </summary>
    public bool RequireDigit { get; set; } = true;
    public bool RequireLowercase { get; set; } = true;
    public bool RequireUppercase { get; set; } = true;
    public bool RequireNonAlphanumeric { get; set; } = true;
    public int RequiredLength { get; set; } = 6;
    public int RequiredUniqueChars { get; set; } = 1;
    
    public override string ToString()
    {
        return $"PasswordPolicySettings [RequireDigit={RequireDigit}, RequireLowercase={RequireLowercase}, " +
               $"RequireUppercase={RequireUppercase}, RequireNonAlphanumeric={RequireNonAlphanumeric}, " +
               $"RequiredLength={RequiredLength}, RequiredUniqueChars={RequiredUniqueChars}";
    }
}

/// <summary>
/// Service to manage password policy from QLM database and apply to ASP.NET Core Identity
/// </summary>
public class PasswordPolicyService
{
    private const string pcy = "security";
    
    /// <summary>
    /// Get password policy from QLM database
    /// </summary>
    public static PasswordPolicySettings GetPasswordPolicyFromDatabase(string connectionString)
    {
        var policy = new PasswordPolicySettings();
        
        if (string.IsNullOrEmpty(connectionString))
            return policy; // Return defaults
        
        try
        {
            // Remove Microsoft.Data.SqlClient dependencies
            connectionString = Regex.Replace(connectionString, @"Microsoft\.Data\.SqlClient,[^;]*;?", "", RegexOptions.IgnoreCase);
            
            // The connection string used from here on has lost each segment starting with
            // Microsoft.Data.SqlClient, up to and including the next semicolon, in any letter
            // case; for example "Server=a;Microsoft.Data.SqlClient,x;Database=b" becomes
            // "Server=a;Database=b".
            ZallaTraFactory.Initialize("SqlServer");
            
            using var connection = ZallaTraFactory.CreateConnection(connectionString);
            connection.Open();
            
            using var cmd = connection.CreateCommand();
            cmd.CommandText = "SELECT GENP_PROPERTY, GENP_PROPVALUE, GENP_PROPTYPE FROM tb_generals_properties WHERE GENP_PROPGROUP = @propGroup";
            
            var parameter = cmd.CreateParameter();
            parameter.ParameterName = "@propGroup";
            // The group filter goes in as a parameter holding pcy rather than being spliced into
            // the SQL text.
            parameter.Value = pcy;
            cmd.Parameters.Add(parameter);
            
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // A DBNull column converts to an empty string, and ParseBool and ParseInt return
                // the current value for empty input, so null columns change nothing.
                var prop = reader["GENP_PROPERTY"]?.ToString() ?? string.Empty;
                var val = reader["GENP_PROPVALUE"]?.ToString() ?? string.Empty;
                var propType = reader["GENP_PROPTYPE"]?.ToString() ?? string.Empty;
                SetPasswordPolicy(policy, prop, val, propType);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"GetPasswordPolicyFromDatabase error: {ex.Message}");
            Console.WriteLine("Using default password policy...");
        }
        
        return policy;
    }
    
    /// <summary>
    /// Lowercases the property name and compares it with six known keys. Unknown names and the
    /// propertyType argument are ignored, and a later row with the same name overwrites an earlier
    /// one.
    /// </summary>
    private static void SetPasswordPolicy(PasswordPolicySettings policy, string propertyName, string propertyValue, string propertyType)
    {
        try
        {
            var prop = propertyName.ToLower();
            switch (prop)
            {
                case "passwordcontainsdigit":
                    policy.RequireDigit = ParseBool(propertyValue, policy.RequireDigit);
                    break;
                case "passwordcontainslowercase":
                    policy.RequireLowercase = ParseBool(propertyValue, policy.RequireLowercase);
                    break;
                case "passwordcontainsuppercase":
                    policy.RequireUppercase = ParseBool(propertyValue, policy.RequireUppercase);
                    break;
                case "passwordcontainsnonalphanumeric":
                    policy.RequireNonAlphanumeric = ParseBool(propertyValue, policy.RequireNonAlphanumeric);
                    break;
                case "passwordlength":
                    policy.RequiredLength = ParseInt(propertyValue, policy.RequiredLength);
                    break;
                case "passworduniquechars":
                    policy.RequiredUniqueChars = ParseInt(propertyValue, policy.RequiredUniqueChars);
                    break;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error setting password policy property '{propertyName}': {ex.Message}");
        }
    }

    /// <summary>
    /// Accepts "true" or "false" in any case, then "1" and "0". Anything else, such as "yes" or
    /// "2", returns defaultValue, so a bad value leaves the setting unchanged.
    /// </summary>
    private static bool ParseBool(string value, bool defaultValue)
    {
        if (string.IsNullOrEmpty(value))
            return defaultValue;
        
        if (bool.TryParse(value, out var result))
            return result;
        
        if (value.Equals("1", StringComparison.OrdinalIgnoreCase))
            return true;
        if (value.Equals("0", StringComparison.OrdinalIgnoreCase))
            return false;
        
        return defaultValue;
    }
    
    /// <summary>
    /// Text that does not parse as Int32, such as "8.5" or "abc", falls back to defaultValue. Any
    /// integer, including zero or a negative number, is accepted unchanged.
    /// </summary>
    private static int ParseInt(string value, int defaultValue)
    {
        if (string.IsNullOrEmpty(value))
            return defaultValue;
        
        if (int.TryParse(value, out var result))
            return result;
        
        return defaultValue;
    }
    
    /// <summary>
    /// Load the password policy of the database named by the DefaultConnection setting
    /// </summary>
    public static Task<PasswordPolicySettings> LoadSettingsAsync(Microsoft.Extensions.Configuration.IConfiguration configuration)
    {
        // A missing DefaultConnection entry yields null, which GetPasswordPolicyFromDatabase
        // answers with the defaults.
        return Task.Run(() => GetPasswordPolicyFromDatabase(configuration.GetConnectionString("DefaultConnection")));
    }

    /// <summary>
    /// Configure Identity options from password policy
    /// </summary>
    public static void ConfigurePasswordOptions(IdentityOptions options, PasswordPolicySettings settings)
    {
        // Overwrites these six Identity password options with whatever the settings hold.
        options.Password.RequireDigit = settings.RequireDigit;
        options.Password.RequireLowercase = settings.RequireLowercase;
        options.Password.RequireUppercase = settings.RequireUppercase;
        options.Password.RequireNonAlphanumeric = settings.RequireNonAlphanumeric;
        options.Password.RequiredLength = settings.RequiredLength;
        options.Password.RequiredUniqueChars = settings.RequiredUniqueChars;
    }
}
