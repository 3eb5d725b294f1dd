/*
 * Loads a password policy from the configuration table of a database and maps it onto ASP.NET Core
 * Identity password options. GetPasswordPolicyFromDatabase starts from a PasswordPolicySettings
 * holding the defaults, reads every row of the "security" container and passes each one to
 * ProcessPasswordSetting, which overwrites the matching property. ConfigurePasswordOptions then
 * copies the six values onto IdentityOptions.Password. Any failure falls back to whatever settings
 * exist at that point rather than throwing.
 */
using IsUtils;
using ZallaTra;
using System;
using System.Data.Common;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using System.Text.RegularExpressions;


namespace QlmServerUtils
{
    public class PasswordPolicyService
    {
        /// <summary>
        /// Matched against the containername column, so only rows in this container are read.
        /// </summary>
        private const string SecuritySettingsContainer = "security";

        public static PasswordPolicySettings GetPasswordPolicyFromDatabase(string connectionString)
        {
            DbParameter parameter;
            var settings = new PasswordPolicySettings();

            // A null or empty connection string returns the defaults without touching the
            // database.
            if (string.IsNullOrEmpty(connectionString))
                return settings;

            try
            {
                // Removes every character outside printable ASCII (0x20 to 0x7E), so a trailing
                // newline or tab pasted into the configuration never reaches the provider.
                connectionString = Regex.Replace(connectionString, "[^\\x20-\\x7E]", "", RegexOptions.IgnoreCase);

                // The factory is initialized on every call, before a connection is requested from
                // it.
                ZallaTraFactory.Initialize("qlmdal");
                using (DbConnection connection = ZallaTraFactory.CreateConnection(connectionString))
                {
                    connection.Open();

                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        // The three-part name targets the QLMLicenseServer database even if the
                        // connection string names another catalog.
                        cmd.CommandText = @"
                            SELECT [description], [intvalue], [stringvalue]
                            FROM [QLMLicenseServer].[dbo].[tonlineconfiguration]
                            WHERE containername = @containerName";

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@containerName";
                        parameter.Value = SecuritySettingsContainer;
                        cmd.Parameters.Add(parameter);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A NULL column comes back as DBNull, whose ToString is empty, so
                                // the parsers keep the current value for it.
                                string propertyName = reader["description"]?.ToString() ?? string.Empty;
                                string intValue = reader["intvalue"]?.ToString() ?? string.Empty;
                                string stringValue = reader["stringvalue"]?.ToString() ?? string.Empty;

                                // Both the bool and the int settings are parsed from the intvalue
                                // column. If the same name appears twice, the later row wins.
                                ProcessPasswordSetting(settings, propertyName, intValue, stringValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows already processed before the failure stay applied, so the result may mix
                // database values with defaults.
                Console.WriteLine($"Błąd podczas pobierania ustawień polityki haseł: {ex.Message}");
                // W przypadku błędu zwracamy domyślne ustawienia
                Console.WriteLine("Zwracane są domyślne ustawienia polityki haseł.");
            }

            return settings;
        }

        private static void ProcessPasswordSetting(PasswordPolicySettings settings, string propertyName, string propertyValue, string propertyType)
        {
            try
            {
                // Names are compared case-insensitively. Unknown names fall through and are
                // ignored.
                switch (propertyName.ToLowerInvariant())
                {
                    case "passwordrequiredigit":
                        settings.RequireDigit = ParseBoolValue(propertyValue, settings.RequireDigit);
                        break;
                    case "passwordrequirelowercase":
                        settings.RequireLowercase = ParseBoolValue(propertyValue, settings.RequireLowercase);
                        break;
                    case "passwordrequireuppercase":
                        settings.RequireUppercase = ParseBoolValue(propertyValue, settings.RequireUppercase);
                        break;
                    case "passwordrequirenonalphanumeric":
                        settings.RequireNonAlphanumeric = ParseBoolValue(propertyValue, settings.RequireNonAlphanumeric);
                        break;
                    case "passwordrequiredlength":
                        settings.RequiredLength = ParseIntValue(propertyValue, settings.RequiredLength);
                        break;
                    case "passwordrequireduniquechars":
                        settings.RequiredUniqueChars = ParseIntValue(propertyValue, settings.RequiredUniqueChars);
                        break;
                }
            }
            catch (Exception ex)
            {
                // One bad row only leaves its own property unchanged; the reader loop goes on to
                // the next row.
                Console.WriteLine($"Błąd podczas przetwarzania ustawienia {propertyName}: {ex.Message}");
                // Zachowujemy domyślną wartość w przypadku błędu
            }
        }

        /// <summary>
        /// Accepts "true"/"false" in any case, or "1"/"0". Any other text keeps the default; for
        /// example "2" or "yes" returns defaultValue.
        /// </summary>
        private static bool ParseBoolValue(string value, bool defaultValue)
        {
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            // Próba konwersji wartości tekstowej na bool
            if (bool.TryParse(value, out bool result))
                return result;

            // Obsługa alternatywnych reprezentacji wartości logicznych
            if (value == "1")
                return true;

            if (value == "0")
                return false;

            return defaultValue;
        }

        /// <summary>
        /// Any text int.TryParse rejects keeps the default; "abc" and "99999999999" (overflow) both
        /// do. Negative numbers such as "-5" parse and are kept as they are.
        /// </summary>
        private static int ParseIntValue(string value, int defaultValue)
        {
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            if (int.TryParse(value, out int result))
                return result;

            return defaultValue;
        }

        // Metoda pomocnicza ułatwiająca konfigurację Identity
        public static void ConfigurePasswordOptions(IdentityOptions options, PasswordPolicySettings settings)
        {
            // Every policy field is copied, so values left at their defaults also overwrite
            // whatever options held before.
            options.Password.RequireDigit = settings.RequireDigit;
            options.Password.RequireLowercase = settings.RequireLowercase;
            options.Password.RequireUppercase = settings.RequireUppercase;
            options.Password.RequireNonAlphanumeric = settings.RequireNonAlphanumeric;
            options.Password.RequiredLength = settings.RequiredLength;
            options.Password.RequiredUniqueChars = settings.RequiredUniqueChars;
        }
    }

    /// <summary>
    /// The initializers are the policy used when there is no connection string, no matching row, or
    /// a read error: all four character classes required, at least 6 characters, at least 1
    /// distinct character.
    /// </summary>
    public class PasswordPolicySettings
    {
        public bool RequireDigit { get; set; } = true;
        public bool RequireLowercase { get; set; } = true;
        public bool RequireUppercase { get; set; } = true;
        public bool RequireNonAlphanumeric { get; set; } = true;
        public int RequiredLength { get; set; } = 6;
        public int RequiredUniqueChars { get; set; } = 1;

        public override string ToString()
        {
            // Lists all six values in declaration order on a single line.
            return $"RequireDigit: {RequireDigit}, RequireLowercase: {RequireLowercase}, RequireUppercase: {RequireUppercase}, RequireNonAlphanumeric: {RequireNonAlphanumeric}, RequiredLength: {RequiredLength}, RequiredUniqueChars: {RequiredUniqueChars}";
        }
    }
}
