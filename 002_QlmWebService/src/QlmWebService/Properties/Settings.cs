/*
 * Exposes the web service's configuration as typed properties read from a static IConfiguration
 * that the host assigns to _config. Most getters call hasConfigValue for their key. When it
 * passes, they return the raw string, convert the text with GetValue<bool> or GetValue<int>, or
 * bind a string array into a new StringCollection; otherwise they return a literal fallback
 * written in the getter. Nothing is cached, so each read reflects what _config holds at that
 * moment, and while _config is null the fallbacks are returned. Callers reach the properties
 * through the shared Default instance, which holds no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Extensions.Configuration;
using QlmWebService.Properties;

namespace QlmWebService.Properties
{
    public partial class Settings
    {
        /// <summary>
        /// Must be assigned before the first property read that should see real configuration;
        /// until then every hasConfigValue call returns false and the getters fall back. Keys are
        /// looked up by name at the configuration root, so an entry placed inside a nested section,
        /// for example Settings:queryTimeout, is not found by these getters. The standard
        /// configuration providers match keys without regard to letter case.
        /// </summary>
        public static Microsoft.Extensions.Configuration.IConfiguration _config;

        /// <summary>
        /// Created by the static field initializer when the type is first used. The class declares
        /// no instance fields, so any instance would return the same values; this one gives callers
        /// a common handle.
        /// </summary>
        private static Settings _default = new Settings();

        /// <summary>
        /// Returns the same instance on every call. There is no lazy creation or locking to reason
        /// about, because the static field is initialized before this getter can run.
        /// </summary>
        public static Settings Default
        {
            get
            {
                return _default;
            }
        }

        /// <summary>
        /// A key counts as configured only when _config is set and the key's value is not null,
        /// empty or whitespace, or the key holds child entries (a list). So a value of "   " falls
        /// back to the default exactly as a missing key does.
        /// </summary>
        private static bool hasConfigValue(String tag)
        {
            // GetSection does not return null even for an absent key, so the child check needs no
            // null test and yields an empty sequence when nothing is there. Example: a JSON entry
            // "trackReferrerCollection": ["ref"] gives the key itself no value but one child,
            // trackReferrerCollection:0, so the test passes through the second operand.
            // "queryTimeout": "" fails both operands, and the caller's fallback applies.
            if ((_config != null) && (!String.IsNullOrWhiteSpace(_config[tag]) || System.Linq.Enumerable.Any(_config.GetSection(tag).GetChildren())))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// DebuggerNonUserCodeAttribute appears on only some getters here; with Just My Code
        /// enabled, the debugger steps over those getters instead of into them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string communicationEncryptionKey
        {
            get
            {
                if (hasConfigValue("communicationEncryptionKey"))
                {
                    return  _config["communicationEncryptionKey"];
                }
                else
                {
                    return "";
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string dataEncryptionKey
        {
            get
            {
                if (hasConfigValue("dataEncryptionKey"))
                {
                    return  _config["dataEncryptionKey"];
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Unlike the list settings further down, which have preset fallbacks, this one returns
        /// null when the key is absent or blank, so a caller iterating it has to test for null
        /// first. A configured JSON array comes back as a collection holding the bound items in
        /// index order.
        /// </summary>
        public System.Collections.Specialized.StringCollection genericEmailProviders
        {
            get
            {
                if (hasConfigValue("genericEmailProviders"))
                {
                    // A fresh collection is built on every read, so items a caller adds or removes
                    // never show up on the next access.
                    var coll = new StringCollection();
                    // A plain value with no list items binds to null, which leaves the collection
                    // empty, as for registrationArgs.
                    var arr = _config.GetSection("genericEmailProviders").Get<string[]>();
                    if (arr != null)
                        coll.AddRange(arr);
                    return coll;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shares genericEmailProviders' contract: null when the key is absent or blank, otherwise
        /// a new collection holding the configured items. The two keys are read independently, so
        /// listing a value in one has no effect on the other.
        /// </summary>
        public System.Collections.Specialized.StringCollection bannedEmailProviders
        {
            get
            {
                if (hasConfigValue("bannedEmailProviders"))
                {
                    var coll = new StringCollection();
                    var arr = _config.GetSection("bannedEmailProviders").Get<string[]>();
                    if (arr != null)
                        coll.AddRange(arr);
                    return coll;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The configured text is returned untrimmed. " sales " passes the blank test and keeps its
        /// spaces, while "   " fails it and gives "dbo". The same rule applies to the other string
        /// settings read straight from _config.
        /// </summary>
        public string defaultDbSchema
        {
            get
            {
                if (hasConfigValue("defaultDbSchema"))
                {
                    return  _config["defaultDbSchema"];
                }
                else
                {
                    return "dbo";
                }
            }
        }

        /// <summary>
        /// Kept as text and never parsed here, so "10.30" and "10.3" stay distinct strings. This
        /// key is separate from qlmVersion, and the two fallbacks differ: "0" here, "10.3" there.
        /// </summary>
        public string defaultQlmVersion
        {
            get
            {
                if (hasConfigValue("defaultQlmVersion"))
                {
                    return  _config["defaultQlmVersion"];
                }
                else
                {
                    return "0";
                }
            }
        }

        public string emailLicenseKeysDefaultEmailTemplate
        {
            get
            {
                if (hasConfigValue("emailLicenseKeysDefaultEmailTemplate"))
                {
                    return  _config["emailLicenseKeysDefaultEmailTemplate"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public string qlmVersion
        {
            get
            {
                if (hasConfigValue("qlmVersion"))
                {
                    return  _config["qlmVersion"];
                }
                else
                {
                    return "10.3";
                }
            }
        }

        public string offlineActivationSuccessMessage
        {
            get
            {
                if (hasConfigValue("offlineActivationSuccessMessage"))
                {
                    return  _config["offlineActivationSuccessMessage"];
                }
                else
                {
                    return "";
                }
            }
        }

        public string licenseFileName
        {
            get
            {
                if (hasConfigValue("licenseFileName"))
                {
                    return  _config["licenseFileName"];
                }
                else
                {
                    return "license.dat";
                }
            }
        }

        /// <summary>
        /// Separate from defaultProductPropertiesFile further down: this one falls back to a fixed
        /// file name, that one to an empty string, and neither getter checks that the file exists.
        /// </summary>
        public string productPropertiesFilename
        {
            get
            {
                if (hasConfigValue("productPropertiesFilename"))
                {
                    return  _config["productPropertiesFilename"];
                }
                else
                {
                    return "qlmlicensefile.xml";
                }
            }
        }

        public bool enableMultiByte
        {
            get
            {
                if (hasConfigValue("enableMultiByte"))
                {
                    // GetValue<bool> converts the text with the boolean type converter. "true",
                    // "False" or "TRUE" parse, but "1" or "yes" fail and throw an
                    // InvalidOperationException instead of falling back to true. The same
                    // conversion applies to every bool setting in this class.
                    return  _config.GetValue<bool>("enableMultiByte");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableCaptcha
        {
            get
            {
                if (hasConfigValue("enableCaptcha"))
                {
                    return  _config.GetValue<bool>("enableCaptcha");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool showGenerateLicenseFileCheckbox
        {
            get
            {
                if (hasConfigValue("showGenerateLicenseFileCheckbox"))
                {
                    return  _config.GetValue<bool>("showGenerateLicenseFileCheckbox");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool showDeactivationVerificationCode
        {
            get
            {
                if (hasConfigValue("showDeactivationVerificationCode"))
                {
                    return  _config.GetValue<bool>("showDeactivationVerificationCode");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool showComputerIDOnDeactivatePage
        {
            get
            {
                if (hasConfigValue("showComputerIDOnDeactivatePage"))
                {
                    return  _config.GetValue<bool>("showComputerIDOnDeactivatePage");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool useLocalizedCaptions
        {
            get
            {
                if (hasConfigValue("useLocalizedCaptions"))
                {
                    return  _config.GetValue<bool>("useLocalizedCaptions");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool useLocalizedCustomPages
        {
            get
            {
                if (hasConfigValue("useLocalizedCustomPages"))
                {
                    return  _config.GetValue<bool>("useLocalizedCustomPages");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Because the fallback is true, only an explicit false in configuration disables this. A
        /// blank value counts as unset and keeps it on.
        /// </summary>
        public bool enableUpgradeDatabase
        {
            get
            {
                if (hasConfigValue("enableUpgradeDatabase"))
                {
                    return  _config.GetValue<bool>("enableUpgradeDatabase");
                }
                else
                {
                    return true;
                }
            }
        }

        public int queryTimeout
        {
            get
            {
                if (hasConfigValue("queryTimeout"))
                {
                    // GetValue<int> parses with the invariant culture: "600" gives 600, while
                    // "3,600" or "60s" fail and throw. If the key carries only child entries,
                    // hasConfigValue passes but the section itself has no value, so GetValue
                    // returns 0 instead of 3600.
                    return  _config.GetValue<int>("queryTimeout");
                }
                else
                {
                    return 3600;
                }
            }
        }

        public string sqlSyntax
        {
            get
            {
                if (hasConfigValue("sqlSyntax"))
                {
                    return  _config["sqlSyntax"];
                }
                else
                {
                    return "T-SQL";
                }
            }
        }

        public bool encryptServerPropertiesPasswordValues
        {
            get
            {
                if (hasConfigValue("encryptServerPropertiesPasswordValues"))
                {
                    return  _config.GetValue<bool>("encryptServerPropertiesPasswordValues");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool writeBOM
        {
            get
            {
                if (hasConfigValue("writeBOM"))
                {
                    return  _config.GetValue<bool>("writeBOM");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// No range or unit check happens here. Zero or a negative number such as -1 is handed to
        /// callers exactly as configured.
        /// </summary>
        public int webMethodMaximumDelay
        {
            get
            {
                if (hasConfigValue("webMethodMaximumDelay"))
                {
                    return  _config.GetValue<int>("webMethodMaximumDelay");
                }
                else
                {
                    return 600;
                }
            }
        }

        public bool useNewEncryption
        {
            get
            {
                if (hasConfigValue("useNewEncryption"))
                {
                    return  _config.GetValue<bool>("useNewEncryption");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This key and useDurationToSetExpiryDateWhenActivating are separate, with the same
        /// fallback of true; turning one off in configuration leaves the other on.
        /// </summary>
        public bool useDurationToSetExpiryDate
        {
            get
            {
                if (hasConfigValue("useDurationToSetExpiryDate"))
                {
                    return  _config.GetValue<bool>("useDurationToSetExpiryDate");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The grace periods have different fallbacks, 60 here and 30 for
        /// maintenancePlanGracePeriod, each read from its own key.
        /// </summary>
        public int subscriptionGracePeriod
        {
            get
            {
                if (hasConfigValue("subscriptionGracePeriod"))
                {
                    return  _config.GetValue<int>("subscriptionGracePeriod");
                }
                else
                {
                    return 60;
                }
            }
        }

        public bool useDurationToSetExpiryDateWhenActivating
        {
            get
            {
                if (hasConfigValue("useDurationToSetExpiryDateWhenActivating"))
                {
                    return  _config.GetValue<bool>("useDurationToSetExpiryDateWhenActivating");
                }
                else
                {
                    return true;
                }
            }
        }

        public string sqlDateFormat
        {
            get
            {
                if (hasConfigValue("sqlDateFormat"))
                {
                    return  _config["sqlDateFormat"];
                }
                else
                {
                    // The fallback is a complete SQL expression meant to be embedded in a
                    // statement, not a pattern of format specifiers like sqlDateTimeFormat. A
                    // configured value replaces it verbatim.
                    return "now() at time zone 'utc'";
                }
            }
        }

        public string sqlDateTimeFormat
        {
            get
            {
                if (hasConfigValue("sqlDateTimeFormat"))
                {
                    return  _config["sqlDateTimeFormat"];
                }
                else
                {
                    // This is a .NET custom pattern. MM and dd are the zero-padded month and day,
                    // yyyy is the four-digit year, h is the unpadded 12-hour hour, and tt is the
                    // AM/PM designator of the formatting culture, so a culture with no designator
                    // leaves tt empty.
                    return "MM/dd/yyyy h:mm:ss tt";
                }
            }
        }

        public bool safeLiteral
        {
            get
            {
                if (hasConfigValue("safeLiteral"))
                {
                    return  _config.GetValue<bool>("safeLiteral");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool releaseLicenseUseAdminEncryptionKey
        {
            get
            {
                if (hasConfigValue("releaseLicenseUseAdminEncryptionKey"))
                {
                    return  _config.GetValue<bool>("releaseLicenseUseAdminEncryptionKey");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool processUserData
        {
            get
            {
                if (hasConfigValue("processUserData"))
                {
                    return  _config.GetValue<bool>("processUserData");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool processDateInGetDataSet
        {
            get
            {
                if (hasConfigValue("processDateInGetDataSet"))
                {
                    return  _config.GetValue<bool>("processDateInGetDataSet");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Configured numbers pass through unchecked, so -5 or 0 reach callers as written; this
        /// class attaches no meaning to negatives, including the -1 fallback.
        /// </summary>
        public int numberOfTrialLicensesAllowedPerClient
        {
            get
            {
                if (hasConfigValue("numberOfTrialLicensesAllowedPerClient"))
                {
                    return  _config.GetValue<int>("numberOfTrialLicensesAllowedPerClient");
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Read independently of maxActivationsEnforcedOnVMsOnly below; each key keeps its own
        /// fallback, -1 here and true there.
        /// </summary>
        public int maxActivationsPerSystem
        {
            get
            {
                if (hasConfigValue("maxActivationsPerSystem"))
                {
                    return  _config.GetValue<int>("maxActivationsPerSystem");
                }
                else
                {
                    return -1;
                }
            }
        }

        public bool maxActivationsEnforcedOnVMsOnly
        {
            get
            {
                if (hasConfigValue("maxActivationsEnforcedOnVMsOnly"))
                {
                    return  _config.GetValue<bool>("maxActivationsEnforcedOnVMsOnly");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// An integer returned with no check that it is positive. Its fallback is 365, and
        /// maintenancePlanGracePeriod below is a separate key.
        /// </summary>
        public int maintenancePlanPeriodInDays
        {
            get
            {
                if (hasConfigValue("maintenancePlanPeriodInDays"))
                {
                    return  _config.GetValue<int>("maintenancePlanPeriodInDays");
                }
                else
                {
                    return 365;
                }
            }
        }

        public int maintenancePlanGracePeriod
        {
            get
            {
                if (hasConfigValue("maintenancePlanGracePeriod"))
                {
                    return  _config.GetValue<int>("maintenancePlanGracePeriod");
                }
                else
                {
                    return 30;
                }
            }
        }

        /// <summary>
        /// An integer, not a name. A configured "3" parses, while a level word such as "Warning"
        /// fails conversion and throws.
        /// </summary>
        public int loggingLevel
        {
            get
            {
                if (hasConfigValue("loggingLevel"))
                {
                    return  _config.GetValue<int>("loggingLevel");
                }
                else
                {
                    return 3;
                }
            }
        }

        public bool torbeRelCreateContact
        {
            get
            {
                if (hasConfigValue("torbeRelCreateContact"))
                {
                    return  _config.GetValue<bool>("torbeRelCreateContact");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool fixDateFormat
        {
            get
            {
                if (hasConfigValue("fixDateFormat"))
                {
                    return  _config.GetValue<bool>("fixDateFormat");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Independent of numberOfTrialLicensesAllowedPerClient: this flag has its own key and
        /// falls back to false even when a trial limit is configured.
        /// </summary>
        public bool enforceMaxTrialsWhenActivating
        {
            get
            {
                if (hasConfigValue("enforceMaxTrialsWhenActivating"))
                {
                    return  _config.GetValue<bool>("enforceMaxTrialsWhenActivating");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool encryptArgs
        {
            get
            {
                if (hasConfigValue("encryptArgs"))
                {
                    return  _config.GetValue<bool>("encryptArgs");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// This flag and the next five each fall back to true. A missing or blank key leaves the
        /// feature on, and only a literal false turns it off; each must be switched off through its
        /// own key.
        /// </summary>
        public bool enableUpgradeLicense
        {
            get
            {
                if (hasConfigValue("enableUpgradeLicense"))
                {
                    return  _config.GetValue<bool>("enableUpgradeLicense");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableRenewSubscriptionHttp
        {
            get
            {
                if (hasConfigValue("enableRenewSubscriptionHttp"))
                {
                    return  _config.GetValue<bool>("enableRenewSubscriptionHttp");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableReleaseKeyHttp
        {
            get
            {
                if (hasConfigValue("enableReleaseKeyHttp"))
                {
                    return  _config.GetValue<bool>("enableReleaseKeyHttp");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableGetLatestVersionHttp
        {
            get
            {
                if (hasConfigValue("enableGetLatestVersionHttp"))
                {
                    return  _config.GetValue<bool>("enableGetLatestVersionHttp");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableCreateActivationKey
        {
            get
            {
                if (hasConfigValue("enableCreateActivationKey"))
                {
                    return  _config.GetValue<bool>("enableCreateActivationKey");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableGetActivationKey
        {
            get
            {
                if (hasConfigValue("enableGetActivationKey"))
                {
                    return  _config.GetValue<bool>("enableGetActivationKey");
                }
                else
                {
                    return true;
                }
            }
        }

        public string defaultVendor
        {
            get
            {
                if (hasConfigValue("defaultVendor"))
                {
                    return  _config["defaultVendor"];
                }
                else
                {
                    return "Vendor0";
                }
            }
        }

        public string eCommerceProviderDateFormat
        {
            get
            {
                if (hasConfigValue("eCommerceProviderDateFormat"))
                {
                    return  _config["eCommerceProviderDateFormat"];
                }
                else
                {
                    // A custom pattern with no separators. yyyy, MM, dd, HH, mm, ss and fff
                    // contribute 4+2+2+2+2+2+3 characters, so every formatted value is 17 digits
                    // long and, for four-digit years, sorts in time order as plain text.
                    return "yyyyMMddHHmmssfff";
                }
            }
        }

        public bool demoLicenseServer
        {
            get
            {
                if (hasConfigValue("demoLicenseServer"))
                {
                    return  _config.GetValue<bool>("demoLicenseServer");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The fallback is 0, and the configured value is passed on with no lower or upper bound
        /// applied here.
        /// </summary>
        public int dbMaxRecords
        {
            get
            {
                if (hasConfigValue("dbMaxRecords"))
                {
                    return  _config.GetValue<int>("dbMaxRecords");
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returned as stored. Key lookup ignores letter case, but the value keeps its own, so
        /// "SqlClient" and the fallback "sqlClient" are different strings.
        /// </summary>
        public string dbEngine
        {
            get
            {
                if (hasConfigValue("dbEngine"))
                {
                    return  _config["dbEngine"];
                }
                else
                {
                    return "sqlClient";
                }
            }
        }

        public string dateFormat
        {
            get
            {
                if (hasConfigValue("dateFormat"))
                {
                    return  _config["dateFormat"];
                }
                else
                {
                    // G is the .NET standard general date/time specifier: the culture's short date
                    // followed by its long time, so the output depends on the culture that does
                    // the formatting.
                    return "G";
                }
            }
        }

        /// <summary>
        /// Each custom message has its own key. A message made only of spaces counts as unset, and
        /// the fallback is returned in its place.
        /// </summary>
        public string customMessage_Res_LicenseKeyReleased
        {
            get
            {
                if (hasConfigValue("customMessage_Res_LicenseKeyReleased"))
                {
                    return  _config["customMessage_Res_LicenseKeyReleased"];
                }
                else
                {
                    return "";
                }
            }
        }

        public string customMessage_Res_LicenseKeyAlreadyActivated4
        {
            get
            {
                if (hasConfigValue("customMessage_Res_LicenseKeyAlreadyActivated4"))
                {
                    return  _config["customMessage_Res_LicenseKeyAlreadyActivated4"];
                }
                else
                {
                    return "";
                }
            }
        }

        public string customMessage_Res_AllKeysActivated
        {
            get
            {
                if (hasConfigValue("customMessage_Res_AllKeysActivated"))
                {
                    return  _config["customMessage_Res_AllKeysActivated"];
                }
                else
                {
                    return "";
                }
            }
        }

        public bool clearDurationWhenSettingExpiryDate
        {
            get
            {
                if (hasConfigValue("clearDurationWhenSettingExpiryDate"))
                {
                    return  _config.GetValue<bool>("clearDurationWhenSettingExpiryDate");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool azureService
        {
            get
            {
                if (hasConfigValue("azureService"))
                {
                    return  _config.GetValue<bool>("azureService");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// authenticationRequired and requireAuthentication further down are separate keys with
        /// opposite fallbacks, false here and true there. Setting one in configuration leaves the
        /// other at its fallback.
        /// </summary>
        public bool authenticationRequired
        {
            get
            {
                if (hasConfigValue("authenticationRequired"))
                {
                    return  _config.GetValue<bool>("authenticationRequired");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool allowMultipleProductVersionsOnSameSystem
        {
            get
            {
                if (hasConfigValue("allowMultipleProductVersionsOnSameSystem"))
                {
                    return  _config.GetValue<bool>("allowMultipleProductVersionsOnSameSystem");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool affiliatesPortalCompatibility
        {
            get
            {
                if (hasConfigValue("affiliatesPortalCompatibility"))
                {
                    return  _config.GetValue<bool>("affiliatesPortalCompatibility");
                }
                else
                {
                    return false;
                }
            }
        }

        public string adminEncryptionKey
        {
            get
            {
                if (hasConfigValue("adminEncryptionKey"))
                {
                    return  _config["adminEncryptionKey"];
                }
                else
                {
                    return "adminEncryptionKey";
                }
            }
        }

        /// <summary>
        /// useProxy and useProxyHost are separate flags, both false by default. The proxy host,
        /// port, user and domain getters below return their values whether or not either flag is
        /// set.
        /// </summary>
        public bool useProxy
        {
            get
            {
                if (hasConfigValue("useProxy"))
                {
                    return  _config.GetValue<bool>("useProxy");
                }
                else
                {
                    return false;
                }
            }
        }

        public string proxyDomain
        {
            get
            {
                if (hasConfigValue("proxyDomain"))
                {
                    return  _config["proxyDomain"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public string proxyHost
        {
            get
            {
                if (hasConfigValue("proxyHost"))
                {
                    return  _config["proxyHost"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        /// <summary>
        /// Kept as a string. A non-numeric entry is returned unchanged, so any conversion to a port
        /// number happens outside this getter.
        /// </summary>
        public string proxyPort
        {
            get
            {
                if (hasConfigValue("proxyPort"))
                {
                    return  _config["proxyPort"];
                }
                else
                {
                    return "8080";
                }
            }
        }

        public string proxyPwd
        {
            get
            {
                if (hasConfigValue("proxyPwd"))
                {
                    return  _config["proxyPwd"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public string proxyUser
        {
            get
            {
                if (hasConfigValue("proxyUser"))
                {
                    return  _config["proxyUser"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool useProxyHost
        {
            get
            {
                if (hasConfigValue("useProxyHost"))
                {
                    return  _config.GetValue<bool>("useProxyHost");
                }
                else
                {
                    return false;
                }
            }
        }

        public string sqlDateValueFormat
        {
            get
            {
                if (hasConfigValue("sqlDateValueFormat"))
                {
                    return  _config["sqlDateValueFormat"];
                }
                else
                {
                    // A composite-format template: string.Format with this pattern wraps its first
                    // argument in single quotes, so an argument v becomes 'v'. A configured
                    // replacement needs to keep a {0} placeholder, or the argument is dropped from
                    // the result.
                    return "'{0}'";
                }
            }
        }

        public string sqlDateFieldFormat
        {
            get
            {
                if (hasConfigValue("sqlDateFieldFormat"))
                {
                    return  _config["sqlDateFieldFormat"];
                }
                else
                {
                    // {0} receives a column expression, so a column C becomes COALESCE(C, CAST(...
                    // AS DateTime)), which substitutes the fixed literal when C is NULL. Braces
                    // meant literally in a configured value must be doubled, as composite
                    // formatting requires.
                    return "COALESCE({0}, CAST('1900-01-01' AS DateTime))";
                }
            }
        }

        public bool enableViewServerProperties
        {
            get
            {
                if (hasConfigValue("enableViewServerProperties"))
                {
                    return  _config.GetValue<bool>("enableViewServerProperties");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// This flag and the other enableUpload settings around it each fall back to true under
        /// their own key. Disabling all of them takes one explicit false per key.
        /// </summary>
        public bool enableUploadVendors
        {
            get
            {
                if (hasConfigValue("enableUploadVendors"))
                {
                    return  _config.GetValue<bool>("enableUploadVendors");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableUploadUserAccounts
        {
            get
            {
                if (hasConfigValue("enableUploadUserAccounts"))
                {
                    return  _config.GetValue<bool>("enableUploadUserAccounts");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableUploadServerProperties
        {
            get
            {
                if (hasConfigValue("enableUploadServerProperties"))
                {
                    return  _config.GetValue<bool>("enableUploadServerProperties");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableUploadProducts
        {
            get
            {
                if (hasConfigValue("enableUploadProducts"))
                {
                    return  _config.GetValue<bool>("enableUploadProducts");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableUploadECommerceProviders
        {
            get
            {
                if (hasConfigValue("enableUploadECommerceProviders"))
                {
                    return  _config.GetValue<bool>("enableUploadECommerceProviders");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableUploadAffiliates
        {
            get
            {
                if (hasConfigValue("enableUploadAffiliates"))
                {
                    return  _config.GetValue<bool>("enableUploadAffiliates");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableRegisterLicense
        {
            get
            {
                if (hasConfigValue("enableRegisterLicense"))
                {
                    return  _config.GetValue<bool>("enableRegisterLicense");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableUploadEmailTemplates
        {
            get
            {
                if (hasConfigValue("enableUploadEmailTemplates"))
                {
                    return  _config.GetValue<bool>("enableUploadEmailTemplates");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool enableProductOverwrite
        {
            get
            {
                if (hasConfigValue("enableProductOverwrite"))
                {
                    return  _config.GetValue<bool>("enableProductOverwrite");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Read independently of demoLicenseServer. The fallback applies whenever this key is
        /// unset, even if demoLicenseServer is configured as true.
        /// </summary>
        public string demoLicenseServer_ServerProperties_Filter
        {
            get
            {
                if (hasConfigValue("demoLicenseServer_ServerProperties_Filter"))
                {
                    return  _config["demoLicenseServer_ServerProperties_Filter"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool dashboardInfoUseAdminEncryptionKey
        {
            get
            {
                if (hasConfigValue("dashboardInfoUseAdminEncryptionKey"))
                {
                    return  _config.GetValue<bool>("dashboardInfoUseAdminEncryptionKey");
                }
                else
                {
                    return true;
                }
            }
        }

        public string webServiceUrl
        {
            get
            {
                if (hasConfigValue("webServiceUrl"))
                {
                    return  _config["webServiceUrl"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public string computerID
        {
            get
            {
                if (hasConfigValue("computerID"))
                {
                    return  _config["computerID"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        /// <summary>
        /// The default and enforce pairs for the maintenance plan, generic licenses and expiry
        /// duration are six separate keys, all falling back to false or 0. Setting an enforce flag
        /// to true does not configure its matching default value, which keeps its own fallback
        /// unless that key is also set.
        /// </summary>
        public bool defaultMaintenancePlanValue
        {
            get
            {
                if (hasConfigValue("defaultMaintenancePlanValue"))
                {
                    return  _config.GetValue<bool>("defaultMaintenancePlanValue");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool enforceMaintenancePlan
        {
            get
            {
                if (hasConfigValue("enforceMaintenancePlan"))
                {
                    return  _config.GetValue<bool>("enforceMaintenancePlan");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool defaultGenericLicenseValue
        {
            get
            {
                if (hasConfigValue("defaultGenericLicenseValue"))
                {
                    return  _config.GetValue<bool>("defaultGenericLicenseValue");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool enforceGenericLicense
        {
            get
            {
                if (hasConfigValue("enforceGenericLicense"))
                {
                    return  _config.GetValue<bool>("enforceGenericLicense");
                }
                else
                {
                    return false;
                }
            }
        }

        public int defaultExpiryDuration
        {
            get
            {
                if (hasConfigValue("defaultExpiryDuration"))
                {
                    return  _config.GetValue<int>("defaultExpiryDuration");
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool enforceExpiryDuration
        {
            get
            {
                if (hasConfigValue("enforceExpiryDuration"))
                {
                    return  _config.GetValue<bool>("enforceExpiryDuration");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool updateExistingCustomer
        {
            get
            {
                if (hasConfigValue("updateExistingCustomer"))
                {
                    return  _config.GetValue<bool>("updateExistingCustomer");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool skipEmailsWithNoAffiliate
        {
            get
            {
                if (hasConfigValue("skipEmailsWithNoAffiliate"))
                {
                    return  _config.GetValue<bool>("skipEmailsWithNoAffiliate");
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A third generic-license key, independent of defaultGenericLicenseValue and
        /// enforceGenericLicense; each of the three falls back to false on its own.
        /// </summary>
        public bool enableGenericLicenses
        {
            get
            {
                if (hasConfigValue("enableGenericLicenses"))
                {
                    return  _config.GetValue<bool>("enableGenericLicenses");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool setClientCulture
        {
            get
            {
                if (hasConfigValue("setClientCulture"))
                {
                    return  _config.GetValue<bool>("setClientCulture");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool setClientTimezone
        {
            get
            {
                if (hasConfigValue("setClientTimezone"))
                {
                    return  _config.GetValue<bool>("setClientTimezone");
                }
                else
                {
                    return false;
                }
            }
        }

        public string gridCookieVersion
        {
            get
            {
                if (hasConfigValue("qlm.programmability.Properties.Settings.GridCookieVersion"))
                {
                    return  _config["GridCookieVersion"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        /// <summary>
        /// Independent of useProfileQuery below, which falls back to true under its own key
        /// regardless of whether a query is configured here.
        /// </summary>
        public string defaultQuery
        {
            get
            {
                if (hasConfigValue("defaultQuery"))
                {
                    return  _config["defaultQuery"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool useProfileQuery
        {
            get
            {
                if (hasConfigValue("useProfileQuery"))
                {
                    return  _config.GetValue<bool>("useProfileQuery");
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// A single string rather than a StringCollection. Any separator between field names stays
        /// in the text for the caller to split.
        /// </summary>
        public string customerRequiredFields
        {
            get
            {
                if (hasConfigValue("customerRequiredFields"))
                {
                    return  _config["customerRequiredFields"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool requireAuthentication
        {
            get
            {
                if (hasConfigValue("requireAuthentication"))
                {
                    return  _config.GetValue<bool>("requireAuthentication");
                }
                else
                {
                    return true;
                }
            }
        }

        public string registrationCustomResponse
        {
            get
            {
                if (hasConfigValue("registrationCustomResponse"))
                {
                    return  _config["registrationCustomResponse"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool jsonResponse
        {
            get
            {
                if (hasConfigValue("jsonResponse"))
                {
                    return  _config.GetValue<bool>("jsonResponse");
                }
                else
                {
                    return false;
                }
            }
        }

        public string logo
        {
            get
            {
                if (hasConfigValue("logo"))
                {
                    return  _config["logo"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public string title
        {
            get
            {
                if (hasConfigValue("title"))
                {
                    return  _config["title"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool enableCustomerLogin
        {
            get
            {
                if (hasConfigValue("enableCustomerLogin"))
                {
                    return  _config.GetValue<bool>("enableCustomerLogin");
                }
                else
                {
                    return false;
                }
            }
        }

        public string defaultLicenseFile
        {
            get
            {
                if (hasConfigValue("defaultLicenseFile"))
                {
                    return  _config["defaultLicenseFile"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public bool detectLanguage
        {
            get
            {
                if (hasConfigValue("detectLanguage"))
                {
                    return  _config.GetValue<bool>("detectLanguage");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool allowGenericEmailProviders
        {
            get
            {
                if (hasConfigValue("allowGenericEmailProviders"))
                {
                    return  _config.GetValue<bool>("allowGenericEmailProviders");
                }
                else
                {
                    return true;
                }
            }
        }

        public string disposableEmailDetectorUrl
        {
            get
            {
                // The key is spelled with a capital D while the property name starts in lowercase.
                // Configuration keys match without regard to case, so either spelling in a
                // settings file is found.
                if (hasConfigValue("DisposableEmailDetectorUrl"))
                {
                    return  _config["DisposableEmailDetectorUrl"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        /// <summary>
        /// Paired in name with maxTrialDuration below, but the two are separate integer keys with
        /// fallbacks of 1 and 30, and neither is range-checked.
        /// </summary>
        public int maxRegistrationsPerUser
        {
            get
            {
                if (hasConfigValue("maxRegistrationsPerUser"))
                {
                    return  _config.GetValue<int>("maxRegistrationsPerUser");
                }
                else
                {
                    return 1;
                }
            }
        }

        public int maxTrialDuration
        {
            get
            {
                if (hasConfigValue("maxTrialDuration"))
                {
                    return  _config.GetValue<int>("maxTrialDuration");
                }
                else
                {
                    return 30;
                }
            }
        }

        /// <summary>
        /// The four preventMultipleRegistrationsPer settings have mixed fallbacks: Domain and
        /// MinorVersion fall back to false, Product and MajorVersion to true. Each is its own key,
        /// so enabling one never changes another.
        /// </summary>
        public bool preventMultipleRegistrationsPerDomain
        {
            get
            {
                if (hasConfigValue("preventMultipleRegistrationsPerDomain"))
                {
                    return  _config.GetValue<bool>("preventMultipleRegistrationsPerDomain");
                }
                else
                {
                    return false;
                }
            }
        }

        public bool preventRegistrationsIfCustomer
        {
            get
            {
                if (hasConfigValue("preventRegistrationsIfCustomer"))
                {
                    return  _config.GetValue<bool>("preventRegistrationsIfCustomer");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool preventMultipleRegistrationsPerProduct
        {
            get
            {
                if (hasConfigValue("preventMultipleRegistrationsPerProduct"))
                {
                    return  _config.GetValue<bool>("preventMultipleRegistrationsPerProduct");
                }
                else
                {
                    return true;
                }
            }
        }

        public bool preventMultipleRegistrationsPerMajorVersion
        {
            get
            {
                if (hasConfigValue("preventMultipleRegistrationsPerMajorVersion"))
                {
                    return  _config.GetValue<bool>("preventMultipleRegistrationsPerMajorVersion");
                }
                else
                {
                    return true;
                }
            }
        }

        public string qlmConnectionString
        {
            get
            {
                // Two keys are tried in order: the long dotted name first, then the short one, and
                // the first that passes hasConfigValue wins. Dots are not configuration
                // separators, so the long name must appear as one literal top-level key. With both
                // keys set, the dotted key's value is returned and the short one is ignored.
                if (hasConfigValue("qlm.programmability.Properties.Settings.qlmConnectionString"))
                {
                    return  _config["qlm.programmability.Properties.Settings.qlmConnectionString"];
                }
                else if (hasConfigValue("qlmConnectionString"))
                {
                    return  _config["qlmConnectionString"];
                }
                else
                {
                    // Reached only when neither connection-string key passes hasConfigValue. This
                    // literal uses integrated security, so it carries no user name or password.
                    return @"Data Source=USER-COMPUTER\SQLEXPRESS;Initial Catalog=QLMXML;Integrated Security=True";
                }
            }
        }

        public bool preventMultipleRegistrationsPerMinorVersion
        {
            get
            {
                if (hasConfigValue("preventMultipleRegistrationsPerMinorVersion"))
                {
                    return  _config.GetValue<bool>("preventMultipleRegistrationsPerMinorVersion");
                }
                else
                {
                    return false;
                }
            }
        }

        public System.Collections.Specialized.StringCollection registrationArgs
        {
            get
            {
                // A configured list replaces the preset instead of merging with it.
                // ["user[Email]"] yields a one-item collection, not twelve items.
                if (hasConfigValue("registrationArgs"))
                {
                    var arr = _config.GetSection("registrationArgs").Get<string[]>();
                    var coll = new StringCollection();
                    if (arr != null)
                    {
                        coll.AddRange(arr);
                    }
                    return coll;
                }
                else
                {
                    StringCollection coll = new StringCollection();
                    // Eleven preset field names are returned when the key is absent or blank. They
                    // are kept exactly as written, including their mixed casing.
                    coll.AddRange(new String[] {"user[FirstName]", "user[LastName]", "user[Organization]", "user[Email]", "user_creditCard[cardCode]", "user_creditCard[cardNumber]", "user_creditcard[month]", "user_creditcard[year]", "user_creditcard[holderFirstName]", "user_creditcard[holderLastName]", "user_creditcard[companyName]"});
                    return coll;
                }
            }
        }

        public bool setOrganizationFromEmail
        {
            get
            {
                if (hasConfigValue("setOrganizationFromEmail"))
                {
                    return  _config.GetValue<bool>("setOrganizationFromEmail");
                }
                else
                {
                    return true;
                }
            }
        }

        public string thirdPartyJsonTag
        {
            get
            {
                if (hasConfigValue("thirdPartyJsonTag"))
                {
                    return  _config["thirdPartyJsonTag"];
                }
                else
                {
                    return "qlm";
                }
            }
        }

        public System.Collections.Specialized.StringCollection thirdPartyRegistrationFields
        {
            get
            {
                // As with registrationArgs, a configured list replaces the preset entirely, and a
                // blank key falls back to it.
                if (hasConfigValue("thirdPartyRegistrationFields"))
                {
                    var arr = _config.GetSection("thirdPartyRegistrationFields").Get<string[]>();
                    StringCollection coll = new StringCollection();
                    if (arr != null)
                    {
                        coll.AddRange(arr);
                    }
                    return coll;
                }
                else
                {
                    StringCollection coll = new StringCollection();
                    // Eight preset entries, each prefixed with RegistrationInput.userInput, are
                    // used when the key is unset.
                    coll.AddRange(new String[] {"RegistrationInput.userInput[firstName]", "RegistrationInput.userInput[lastName]", "RegistrationInput.userInput[company]", "RegistrationInput.userInput[address]", "RegistrationInput.userInput[email]", "RegistrationInput.userInput[phone]", "RegistrationInput.userInput[city]", "RegistrationInput.userInput[country]"});
                    return coll;
                }
            }
        }

        public System.Collections.Specialized.StringCollection trackReferrerCollection
        {
            get
            {
                if (hasConfigValue("trackReferrerCollection"))
                {
                    var arr = _config.GetSection("trackReferrerCollection").Get<string[]>();
                    StringCollection coll = new StringCollection();
                    if (arr != null)
                    {
                        coll.AddRange(arr);
                    }
                    return coll;
                }
                else
                {
                    StringCollection coll = new StringCollection();
                    // Six preset parameter names are returned when the key is absent or blank. A
                    // configured list of any length replaces all six.
                    coll.AddRange(new String[] {"idMelbenoOrder", "referralCode", "partnerId", "ref", "referrer", "refid"});
                    return coll;
                }
            }
        }

        /// <summary>
        /// Falls back to false. thirdPartyRegistrationFields still returns its list whatever this
        /// flag holds, because that getter does not consult it.
        /// </summary>
        public bool useThirdPartyRegistrationFields
        {
            get
            {
                if (hasConfigValue("useThirdPartyRegistrationFields"))
                {
                    return  _config.GetValue<bool>("useThirdPartyRegistrationFields");
                }
                else
                {
                    return false;
                }
            }
        }

        public string thirdPartyPayloadType
        {
            get
            {
                if (hasConfigValue("thirdPartyPayloadType"))
                {
                    return  _config["thirdPartyPayloadType"];
                }
                else
                {
                    return "urlencoded";
                }
            }
        }

        public string defaultProductPropertiesFile
        {
            get
            {
                if (hasConfigValue("defaultProductPropertiesFile"))
                {
                    return  _config["defaultProductPropertiesFile"];
                }
                else
                {
                    return global::System.String.Empty;
                }
            }
        }

        public string ConnectionStrings
        {
            get
            {
                // Same order as qlmConnectionString: the dotted key first, then the short
                // ConnectionStrings key, then the literal fallback. Dots here are part of the key
                // name, not a path.
                if (hasConfigValue("qlm.programmability.Properties.Settings.ConnectionStrings"))
                {
                    return  _config["qlm.programmability.Properties.Settings.ConnectionStrings"];
                }
                else if (hasConfigValue("ConnectionStrings"))
                {
                    return  _config["ConnectionStrings"];
                }
                else
                {
                    return "MyConnectionString";
                }
            }
        }

        /// <summary>
        /// The XML in DefaultSettingValueAttribute is not read by this getter. Its two-name
        /// fallback is written out again below, so both need editing together to stay alike.
        /// </summary>
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>OrderID</string>\r\n  <string>ReceiptID</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection activationByFieldAllowedFields
        {
            get
            {
                // Created before the branch so that both paths fill and return one fresh instance;
                // a configured plain value leaves it empty.
                StringCollection coll = new StringCollection();
                if (hasConfigValue("activationByFieldAllowedFields"))
                {
                    // A plain value with no list items binds to null and adds nothing.
                    var arr = _config.GetSection("activationByFieldAllowedFields").Get<string[]>();
                    if (arr != null)
                        coll.AddRange(arr);
                    return coll;
                }
                else
                {
                    coll.AddRange(new String[] {"OrderID", "ReceiptID"});
                    return coll;
                }
            }
        }

        /// <summary>
        /// ApplicationScopedSettingAttribute and DefaultSettingValueAttribute are
        /// System.Configuration metadata. Nothing here reads them, so the values returned come only
        /// from _config or from the literals inside each getter.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection sharedFields
        {
            get
            {
                StringCollection coll = new StringCollection();
                if (hasConfigValue("sharedFields"))
                {
                    // A plain value with no list items binds to null and adds nothing.
                    var arr = _config.GetSection("sharedFields").Get<string[]>();
                    if (arr != null)
                        coll.AddRange(arr);
                    return coll;
                }
                else
                {
                    // Fifteen preset entries mix five bare table names with ten aliased column
                    // expressions, and they are returned verbatim. A configured list replaces all
                    // fifteen, so any entry still needed must be listed again.
                    coll.AddRange(new String[] {"QLM_Users", "QLM_Users_Organizations", "QLM_Users_CreditCards", "QLM_Systems", "QLM_Organizations", "QLM_Organizations.idVendor AS org_idVendor", "QLM_Organizations.idOrganization AS org_idOrganization", "QLM_Users.idOrganization AS user_idOrganization", "QLM_Users.idUser AS user_idUser", "QLM_Users_Organizations.idOrganization AS assoc_idOrganization", "QLM_Users_Organizations.idUser AS assoc_idUser", "QLM_Users_CreditCards.idUser AS card_idUser", "QLM_Users_CreditCards.idOrganization AS card_idOrganization", "QLM_Systems.idOrganization aS system_idOrganization", "QLM_Systems.idUser AS system_idUser"});
                    return coll;
                }
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string invalidXmlCharactersRegExPattern
        {
            get
            {
                return "";
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool showPasswordInLogs
        {
            get
            {
                if (hasConfigValue("showPasswordInLogs"))
                {
                    return  _config.GetValue<bool>("showPasswordInLogs");
                }
                else
                {
                    return false;
                }
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool testSuiteMode
        {
            get
            {
                if (hasConfigValue("testSuiteMode"))
                {
                    return  _config.GetValue<bool>("testSuiteMode");
                }
                else
                {
                    return false;
                }
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public int securityProtocol
        {
            get
            {
                if (hasConfigValue("securityProtocol"))
                {
                    // Parsed as a plain integer, so configuration must hold the number itself. A
                    // symbolic name fails conversion and throws instead of falling back.
                    return  _config.GetValue<int>("securityProtocol");
                }
                else
                {
                    return 3072;
                }
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.0")]
        public string updateLicenseHttpVersion
        {
            get
            {
                // Returned as text. The DefaultSettingValueAttribute above holds the same literal,
                // but the getter does not read it, so changing one leaves the other as it was.
                if (hasConfigValue("updateLicenseHttpVersion"))
                {
                    return  _config["updateLicenseHttpVersion"];
                }
                else
                {
                    return "2.0";
                }
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool getLicensesHttpRequiresStrictAuthentication
        {
            get
            {
                // Falls back to true, so an absent or blank entry keeps this flag on, and only a
                // configured false turns it off.
                if (hasConfigValue("getLicensesHttpRequiresStrictAuthentication"))
                {
                    return  _config.GetValue<bool>("getLicensesHttpRequiresStrictAuthentication");
                }
                else
                {
                    return true;
                }
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool getActivationLogHttpRequiresStrictAuthentication
        {
            get
            {
                // Same rule as getLicensesHttpRequiresStrictAuthentication, under its own key;
                // configuring one does not affect the other.
                if (hasConfigValue("getActivationLogHttpRequiresStrictAuthentication"))
                {
                    return  _config.GetValue<bool>("getActivationLogHttpRequiresStrictAuthentication");
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
