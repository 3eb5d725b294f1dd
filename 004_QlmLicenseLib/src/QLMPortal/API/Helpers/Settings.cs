using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;

namespace QLMPortal.API.Helpers
{
    /// <summary>
    /// Manages application settings using the native IConfiguration system.
    /// Reads from appsettings.json (and environment-specific variants) and
    /// exposes them as simple static properties for easy access anywhere in the app.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The IConfiguration instance populated at application startup from appsettings.json
        /// </summary>
        private static IConfiguration? _configuration;

        /// <summary>
        /// Set once the settings have been loaded
        /// </summary>
        private static bool _isInitialized;

        /// <summary>
        /// Initializes the settings by loading from the IConfiguration instance.
        /// This should be called once at application startup.
        /// </summary>
        /// <param name="configuration">The IConfiguration instance loaded from appsettings.json</param>
        public static void Initialize(IConfiguration configuration)
        {
            // The field must be set before LoadSettings runs, because LoadSettings reads it and
            // throws when it is null. If loading then fails, the field keeps the new configuration
            // while _isInitialized keeps its previous value.
            _configuration = configuration;
            // Properties are assigned one at a time without locking, so this should finish before
            // requests read them. A reader during loading can see a mix of old and new values.
            LoadSettings();
            // Reached only when every setting loaded without throwing. A second call reloads every
            // property from the given configuration and overwrites any values set at runtime
            // through the public setters.
            _isInitialized = true;
        }

        /// <summary>
        /// Internal method to load all settings from the IConfiguration instance
        /// </summary>
        private static void LoadSettings()
        {
            if (_configuration == null)
            {
                // LoadSettings is called only from Initialize after the field is assigned, so this
                // is reached only when Initialize receives null. It throws before any property
                // changes.
                throw new InvalidOperationException("Configuration must be initialized before loading settings.");
            }

            // ParseInt and ParseBool do not throw, so this mostly catches failures from the
            // configuration provider itself. Any exception is rethrown as
            // InvalidOperationException with the original kept as the inner exception.
            try
            {
                // GetSection never returns null. If the section is absent, every key below reads
                // as null and takes its default. Key matching is case-insensitive, so the mixed
                // camelCase and PascalCase names below match either spelling in the file.
                var appSettings = _configuration.GetSection("APPSettings");

                // Load core settings
                communicationEncryptionKey = appSettings["communicationEncryptionKey"] ?? string.Empty;
                // Missing keys become string.Empty rather than null, so after a successful load
                // none of the string properties is null.
                adminEncryptionKey = appSettings["adminEncryptionKey"] ?? string.Empty;
                // sqlSyntax and dbEngine are separate keys that both default to "MSSQL" when
                // absent. Setting one does not change the other.
                sqlSyntax = appSettings["sqlSyntax"] ?? "MSSQL";
                webServiceUrl = appSettings["webServiceUrl"] ?? string.Empty;
                dbEngine = appSettings["dbEngine"] ?? "MSSQL";

                // Numeric and boolean settings with defaults
                loggingLevel = ParseInt(appSettings["loggingLevel"], 0);
                // The default and maximum trial durations are read independently, and nothing here
                // requires defaultTrialDuration to be at most maxTrialDuration. With both keys
                // missing the values are 15 and 30.
                defaultTrialDuration = ParseInt(appSettings["defaultTrialDuration"], 15);
                // Unlike the trial durations, a missing or unparsable value here gives 0.
                maxRegistrationsPerUser = ParseInt(appSettings["maxRegistrationsPerUser"], 0);
                maxTrialDuration = ParseInt(appSettings["maxTrialDuration"], 30);

                // Date settings
                defaultExpiryDate = appSettings["defaultExpiryDate"] ?? string.Empty;
                // Empty when missing. The path is kept as text and is not checked for existence
                // here.
                emailLicenseKeysDefaultEmailTemplate = appSettings["emailLicenseKeysDefaultEmailTemplate"] ?? string.Empty;
                whereClauseNotesField = appSettings["whereClauseNotesField"] ?? string.Empty;

                // Database connection strings from GetConnectionString
                qlmConnectionString = _configuration.GetConnectionString("QLMContext") ?? string.Empty;
                // The connection string comes from the top-level ConnectionStrings section, not
                // from APPSettings, while its provider is read from APPSettings.
                qlmConnectionProvider = appSettings["qlmConnectionProvider"] ?? string.Empty;

                // URL settings
                registerButtonDoneUrl = appSettings["registerButtonDoneUrl"] ?? string.Empty;
                qlmVersion = appSettings["qlmVersion"] ?? "Full";
                // The default name holds two composite-format placeholders, {0} and {1}.
                licenseFileName = appSettings["licenseFileName"] ?? "QLM-License-{0}-{1}.lic";
                offlineActivationSuccessMessage = appSettings["offlineActivationSuccessMessage"] ?? string.Empty;
                productPropertiesFilename = appSettings["productPropertiesFilename"] ?? string.Empty;
                pageOfflineActivation = appSettings["pageOfflineActivation"] ?? string.Empty;
                pageDeactivation = appSettings["pageDeactivation"] ?? string.Empty;
                pageLicenseInfo = appSettings["pageLicenseInfo"] ?? string.Empty;
                pageEmailLicenses = appSettings["pageEmailLicenses"] ?? string.Empty;

                // Boolean flag settings
                htmlFormat = ParseBool(appSettings["HTMLFormat"]);
                preventMultipleRegistrationsPerProduct = ParseBool(appSettings["preventMultipleRegistrationsPerProduct"]);
                preventMultipleRegistrationsPerMajorVersion = ParseBool(appSettings["preventMultipleRegistrationsPerMajorVersion"]);
                preventMultipleRegistrationsPerMinorVersion = ParseBool(appSettings["preventMultipleRegistrationsPerMinorVersion"]);
                preventMultipleRegistrationsPerDomain = ParseBool(appSettings["preventMultipleRegistrationsPerDomain"]);
                preventRegistrationsIfCustomer = ParseBool(appSettings["PreventRegistrationsIfCustomer"]);
                useThirdPartyRegistrationFields = ParseBool(appSettings["UseThirdPartyRegistrationFields"]);
                registerButtonTargetParent = ParseBool(appSettings["RegisterButtonTargetParent"]);
                isPhoneRequired = ParseBool(appSettings["IsPhoneRequired"]);
                isFullNameRequired = ParseBool(appSettings["IsFullNameRequired"]);
                isEmailRequired = ParseBool(appSettings["IsEmailRequired"]);
                isCompanyRequired = ParseBool(appSettings["IsCompanyRequired"]);
                enableCaptcha = ParseBool(appSettings["EnableCaptcha"]);
                allowGenericEmailProviders = ParseBool(appSettings["AllowGenericEmailProviders"]);
                isCountryRequired = ParseBool(appSettings["IsCountryRequired"]);
                jsonResponse = ParseBool(appSettings["JsonResponse"]);
                requireAuthentication = ParseBool(appSettings["RequireAuthentication"]);
                detectLanguage = ParseBool(appSettings["DetectLanguage"]);
                useLocalizedCaptions = ParseBool(appSettings["UseLocalizedCaptions"]);
                useLocalizedCustomPages = ParseBool(appSettings["UseLocalizedCustomPages"]);
                showGenerateLicenseFileCheckbox = ParseBool(appSettings["ShowGenerateLicenseFileCheckbox"]);
                setOrganizationFromCompany = ParseBool(appSettings["SetOrganizationFromCompany"]);
                setOrganizationFromEmail = ParseBool(appSettings["SetOrganizationFromEmail"]);
                showSubscribeToMailListCheckbox = ParseBool(appSettings["ShowSubscribeToMailListCheckbox"]);
                showComputerIDOnDeactivatePage = ParseBool(appSettings["ShowComputerIDOnDeactivatePage"]);
                showDeactivationVerificationCode = ParseBool(appSettings["ShowDeactivationVerificationCode"]);

                // Collection settings
                registrationArgs = ParseList(appSettings.GetSection("registrationArgs"));
                // Each load gives these lists new instances, filled from the matching configuration
                // arrays or left empty when absent. Code that kept a reference from an earlier Initialize call
                // still holds the old list, not the one now on the property.
                thirdPartyRegistrationFields = ParseList(appSettings.GetSection("thirdPartyRegistrationFields"));
                bannedEmailProviders = ParseList(appSettings.GetSection("bannedEmailProviders"));
                genericEmailProviders = ParseList(appSettings.GetSection("genericEmailProviders"));

                // Other settings
                azureService = ParseBool(appSettings["AzureService"]);
            }
            catch (Exception ex)
            {
                // The message puts a fixed prefix before the inner exception's own text.
                throw new InvalidOperationException($"Error loading configuration settings: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Reads the values of a configuration array section into a new list, empty when absent
        /// </summary>
        private static List<string> ParseList(IConfigurationSection section)
        {
            var list = new List<string>();
            foreach (var child in section.GetChildren())
            {
                if (child.Value != null)
                {
                    list.Add(child.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Safely parse a string to int with a default value
        /// </summary>
        private static int ParseInt(string? value, int defaultValue)
        {
            // Missing, empty or unparsable text yields the default, never an exception. Parsing
            // follows the current culture's integer rules: " 20 " gives 20 and "-5" gives -5.
            // "1,000", "20.0" and "3000000000" (beyond int.MaxValue) all fall back to the default.
            // No range is checked, so negative values pass through.
            return int.TryParse(value, out int result) ? result : defaultValue;
        }

        /// <summary>
        /// Safely parse a string to bool ("true"/"false"), false when it cannot be parsed
        /// </summary>
        private static bool ParseBool(string? value)
        {
            // Accepts only "true" or "false", in any letter case and with surrounding white space.
            // Missing values and anything else, such as "1", "yes" or "on", give false. Every flag
            // loaded with this is therefore off unless set explicitly.
            return bool.TryParse(value, out bool result) && result;
        }

        /// <summary>
        /// Encryption key used for communication between QLM and the API
        /// To Change in appsettings.json:
        /// "communicationEncryptionKey": "your-value-here"
        /// To update in QLM Admin app:  
        /// In QLMAdmin-xxx-Full/Lite:/config/settings/general-options page, under "ChangeCommunicationEncryptionKey"
        /// </summary>
        public static string communicationEncryptionKey { get; set; }

        /// <summary>
        /// Encryption key used for the communication between the API and the QLM Admin web application.
        /// To Change in appsettings.json:
        /// "adminEncryptionKey": "your-value-here"
        /// </summary>
        public static string adminEncryptionKey { get; set; }

        /// <summary>
        /// Defines the SQL syntax used in the database queries. Used to check if it is "MSSQL" or "MYSQL".
        /// To Change in appsettings.json:
        /// "sqlSyntax": "your-value-here" 
        /// To update in QLM Admin app:  
        /// In QLMAdmin-xxx-Full/Lite:/config/settings/general-options page, under "SQL Syntax Preference"
        /// </summary>
        public static string sqlSyntax { get; set; }

        /// <summary>
        /// URL of the web service API. Used for communication between the QLM and the API.
        /// To Change in appsettings.json:
        /// "webServiceUrl": "your-value-here"
        /// To update in QLM Admin app:  
        /// In QLMAdmin-xxx-Full/Lite:/config/settings/general-options page, under "Web Service URL"
        /// Value Example: http://qlmserver/qlmportalapi
        /// </summary>
        public static string webServiceUrl { get; set; }

        /// <summary>
        /// Log level: 0 = None, 1 = Errors only, 2 = Debug log
        /// To Change in appsettings.json:
        /// "loggingLevel": 0
        /// To update in QLM Admin app:  
        /// In QLMAdmin-xxx-Full/Lite:/config/settings/general-options page, under "Logging Level"
        /// </summary>
        public static int loggingLevel { get; set; }

        /// <summary>
        /// Database engine type: MSSQL, MYSQL, or FABRIC.
        /// To Change in appsettings.json:
        /// "dbEngine": "your-value-here"
        /// </summary>
        public static string dbEngine { get; set; }

        /// <summary>
        /// The JSON response sent back to the WebService will be html encoded
        /// or not depending on the value of this setting. Note that the HTML encoding
        /// is utilized only for a specific set of properties.
        /// To Change in appsettings.json:
        /// "HTMLFormat": false/true
        /// </summary>
        public static bool htmlFormat { get; set; }

        /// <summary>
        /// Default duration of the trial period in days.
        /// Default value: 15 days.
        /// To Change in appsettings.json:
        /// "defaultTrialDuration": 15
        /// To update in QLM Admin app:  
        /// In QLMAdmin-xxx-Full/Lite:/config/settings/general-options page, under "Default Trial Days"
        /// </summary>
        public static int defaultTrialDuration { get; set; }

        /// <summary>
        /// Default expiry date for product licenses.
        /// Leave empty to disable this setting.
        /// Format: "YYYY/M/D" or "yyyy-MM-dd"
        /// To Change in appsettings.json:
        /// "defaultExpiryDate": ""
        /// </summary>
        public static string defaultExpiryDate { get; set; }

        /// <summary>
        /// Third-party registration fields that can be populated via query strings in the URL.
        /// </summary>
        /// <example>http://yourserver/qlmlicenseweb/index.aspx?PRODUCTCODE=TEST&amp;EMAIL=john@example.com&amp;NAME=John&amp;PHONE=123&amp;COMPANY=ACME&amp;field6=value6&amp;field7=value7&amp;field8=value8&amp;field9=value9&amp;USEHTTPREFERER=N</example>
        public static List<string> thirdPartyRegistrationFields { get; set; }

        /// <summary>
        /// Prevent users from registering the same product more than once.
        /// If trial already registered, requests for new trial will be declined.
        /// If license already purchased, new trial requests may be declined (depending on configuration).
        /// If user already registered a license, attempts to register again will be declined.
        /// </summary>
        public static bool preventMultipleRegistrationsPerProduct { get; set; }

        /// <summary>
        /// Prevent users from registering different product major versions.
        /// </summary>
        public static bool preventMultipleRegistrationsPerMajorVersion { get; set; }

        /// <summary>
        /// Prevent users from registering different product minor versions.
        /// </summary>
        public static bool preventMultipleRegistrationsPerMinorVersion { get; set; }

        /// <summary>
        /// Prevent users from registering the same product more than once on the same domain.
        /// </summary>
        public static bool preventMultipleRegistrationsPerDomain { get; set; }

        /// <summary>
        /// Prevent registrations from e-mail addresses that are already a QLM Customer under your account.
        /// </summary>
        public static bool preventRegistrationsIfCustomer { get; set; }

        /// <summary>
        /// Maximum number of registrations allowed per user.
        /// </summary>
        public static int maxRegistrationsPerUser { get; set; }

        /// <summary>
        /// Use third-party registration fields. When enabled, the Name field is not required,
        /// and automatically extracted from E-mail or email passed from a query string.
        /// </summary>
        public static bool useThirdPartyRegistrationFields { get; set; }

        /// <summary>
        /// Make the final WebPage the TopWindow. Useful when loading the registration page in a frame.
        /// </summary>
        public static bool registerButtonTargetParent { get; set; }

        /// <summary>
        /// Custom parameters that the client can use to pass information to the server.
        /// </summary>
        /// <example>"http://qlm-server/qlmregister/index.aspx?PRODUCTCODE=QLMTEST&amp;DVR_ID=1001"</example>
        public static List<string> registrationArgs { get; set; }

        /// <summary>
        /// Is the Phone number a required field
        /// </summary>
        public static bool isPhoneRequired { get; set; }

        /// <summary>
        /// Whether to require Full Name. Ignored if using Third-Party Fields.
        /// </summary>
        public static bool isFullNameRequired { get; set; }

        /// <summary>
        /// Whether to require E-mail. Ignored if using Third-Party Fields.
        /// </summary>
        public static bool isEmailRequired { get; set; }

        /// <summary>
        /// Whether to require Company field.
        /// </summary>
        public static bool isCompanyRequired { get; set; }

        /// <summary>
        /// Enable CAPTCHA protection on forms to prevent bots from bombarding registration and online purchase forms.
        /// </summary>
        public static bool enableCaptcha { get; set; }

        /// <summary>
        /// Override email templates for individual license keys on generate email. Specify a relative or absolute path.
        /// </summary>
        /// <example>"../EmailTemplates/Template1.htm"</example>
        public static string emailLicenseKeysDefaultEmailTemplate { get; set; }

        /// <summary>
        /// Notes value that QlmUserRegistration leaves out when it looks for licences registered under the same
        /// e-mail domain (written: read there and set nowhere). "whereClauseNotesField": "your-value-here"
        /// </summary>
        public static string whereClauseNotesField { get; set; }

        /// <summary>
        /// Connection string to the database. Loaded from ConnectionStrings:QLMContext in appsettings.json.
        /// </summary>
        public static string qlmConnectionString { get; set; }

        /// <summary>
        /// Database connection provider type (e.g., "MSSQL", "MYSQL").
        /// </summary>
        public static string qlmConnectionProvider { get; set; }

        /// <summary>
        /// Final section to redirect to when the main button on the registration page is pushed.
        /// If empty, shows a confirmation message. Otherwise navigates to the specified URL.
        /// </summary>
        /// <example>
        /// Note: The URL must be whitelisted if Import Web Pages Security is enabled in QLM Admin.</example>
        public static string registerButtonDoneUrl { get; set; }

        /// <summary>
        /// QLM version setting: Full or Lite
        /// </summary>
        public static string qlmVersion { get; set; }

        /// <summary>
        /// Whether to expose generic email service providers (like Outlook.com, Gmail, Yahoo... etc.)
        /// as valid options when users fill in registration info.
        /// </summary>
        public static bool allowGenericEmailProviders { get; set; }

        /// <summary>
        /// License file naming format.
        /// </summary>
        /// <example>"QLM-License-{0}-{1}.lic"</example>
        public static string licenseFileName { get; set; }

        /// <summary>
        /// Custom success message to return when a user successfully activates this product.
        /// If not provided, the default message is used.
        /// </summary>
        /// <example>"Please restart the app before using it."</example>
        public static string offlineActivationSuccessMessage { get; set; }

        /// <summary>
        /// Max duration in days allowed to register a product on this QLM Server.
        /// Also used for online purchases.
        /// </summary>
        public static int maxTrialDuration { get; set; }

        /// <summary>
        /// Is the Country field required for registration?
        /// </summary>
        public static bool isCountryRequired { get; set; }

        /// <summary>
        /// Whether the JSON response should be compressed in cases where line breaks
        /// or tabs may cause issues with JSON parsers.
        /// </summary>
        public static bool jsonResponse { get; set; }

        /// <summary>
        /// Enable authentication for the API
        /// </summary>
        public static bool requireAuthentication { get; set; }

        /// <summary>
        /// Enable language detection second service based on Company and Email.
        /// </summary>
        public static bool detectLanguage { get; set; }

        /// <summary>
        /// Enable localized captions based on user language.
        /// </summary>
        public static bool useLocalizedCaptions { get; set; }

        /// <summary>
        /// Enable localized custom pages based on user language.
        /// Disable this feature to make the web service call the custom pages in the native language.
        /// </summary>
        public static bool useLocalizedCustomPages { get; set; }

        /// <summary>
        /// Offline activation file to reset product properties at runtime.
        /// </summary>
        public static string productPropertiesFilename { get; set; }

        /// <summary>
        /// Whether the web service should ask the user if they want to generate
        /// a backup license XML file when offline activating a product.
        /// </summary>
        public static bool showGenerateLicenseFileCheckbox { get; set; }

        /// <summary>
        /// Set organization name from company info entered in the registration form.
        /// </summary>
        public static bool setOrganizationFromCompany { get; set; }

        /// <summary>
        /// Extract the organization name from the email field entered in the registration form.
        /// </summary>
        public static bool setOrganizationFromEmail { get; set; }

        /// <summary>
        /// Show subscribe to mailing list checkbox on the registration page.
        /// </summary>
        public static bool showSubscribeToMailListCheckbox { get; set; }

        /// <summary>
        /// List of e-mail providers to exclude from the trial request form.
        /// Users with e-mail addresses from these providers will be rejected.
        /// </summary>
        /// <example>["hotmail.com", "gmail.com"]</example>
        public static List<string> bannedEmailProviders { get; set; }

        /// <summary>
        /// Show computer ID on the license deactivation page.
        /// </summary>
        public static bool showComputerIDOnDeactivatePage { get; set; }

        /// <summary>
        /// Show a yes/no checkbox to request a deactivation license file via email or download.
        /// </summary>
        public static bool showDeactivationVerificationCode { get; set; }

        /// <summary>
        /// List of generic e-mail service providers that can be exposed as valid options during registration.
        /// </summary>
        public static List<string> genericEmailProviders { get; set; }

        /// <summary>
        /// File name of custom page with details on how to offline activate the license on air-gapped systems.
        /// </summary>
        public static string pageOfflineActivation { get; set; }

        /// <summary>
        /// File name of custom page with details on how to deactivate the license from this machine.
        /// </summary>
        public static string pageDeactivation { get; set; }

        /// <summary>
        /// File name of custom page to display to the client with product information.
        /// </summary>
        public static string pageLicenseInfo { get; set; }

        /// <summary>
        /// File name of custom page with details about the status of lost license request.
        /// </summary>
        public static string pageEmailLicenses { get; set; }

        /// <summary>
        /// Using the Azure proxy service to access the WebService. Azure does not support
        /// fwd or x-fwd-for headers. This setting forces the use of HTTP_HOST field.
        /// To Change in appsettings.json:
        /// "AzureService": false/true
        /// </summary>
        public static bool azureService { get; set; }
    }
}
