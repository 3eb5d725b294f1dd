/*
 * Extends the base options set with a key activation URL entry, answers whether an option name is
 * in a fixed required set, and checks a computer ID against a blocked list held in a server
 * property. The constructor runs the base constructor first and then stores its own entry.
 * IsFieldRequired is a pure name check and touches no instance state. IsComputerIDBlocked reads
 * the BlockedComputerIDs value through the property manager, splits it into lines and compares
 * each line with the given ID, logging each outcome and returning false whenever no match is
 * found.
 */
using System;
using QlmLicenseLib;
using QlmServerHelper;
using IsUtils;

namespace QlmServerUtils
{
    public class QlmOptions : IsUtils.IsOptions
    {
        const string ClassSource = "QlmOptions";

        public enum EAttributeCategory
        {
            Default
        }

        /// <summary>
        /// QLM Key Activation
        /// </summary>
        public const string OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

        /// <summary>
        /// Create an instance of an IsOptions object with default values for all optiones
        /// </summary>
        public QlmOptions()
            : base()
        {
            // The entry is stored under its own name, so lookups by OPTION_KEY_ACTIVATION_URL find
            // it; its value is IsApp.COMPANY_URL with the activation page path appended, and it is
            // typed Constant in the Default category.
            this[OPTION_KEY_ACTIVATION_URL] = new IsOption(OPTION_KEY_ACTIVATION_URL, OPTION_KEY_ACTIVATION_URL, (int)EAttributeCategory.Default, EAttributeType.Constant, IsApp.COMPANY_URL + "/Public/QlmPxAct2.aspx");
        }

        public static bool IsFieldRequired(string field)
        {
            // Returns true only when the field equals one of the listed option names, ignoring
            // case, so "logginglevel"-style casing still matches; any name not in the list returns
            // false.
            if (string.Compare(field, IsOptions.OPTION_LOGGING_LEVEL, true) != 0
                && string.Compare(field, IsOptions.OPTION_LOGGING_FORMAT, true) != 0
                && string.Compare(field, IsOptions.OPTION_SMTP_SETTINGS_ADVANCED, true) != 0
                && string.Compare(field, IsOptions.OPTION_SMTP_SETTINGS_DEFAULT, true) != 0
                && string.Compare(field, IsOptions.OPTION_CHANGES_MADE, true) != 0
                && string.Compare(field, IsOptions.OPTION_ALLOW_REMOTE_ACCESS, true) != 0
                && string.Compare(field, IsOptions.OPTION_LOG_REQUEST, true) != 0
                && string.Compare(field, IsOptions.OPTION_LOG_RESPONSE_SUCC, true) != 0
                && string.Compare(field, IsOptions.OPTION_LOG_RESPONSE_FAIL, true) != 0
                && string.Compare(field, IsOptions.OPTION_OFFLINE_KEYS_ENABLED, true) != 0
                && string.Compare(field, IsOptions.OPTION_CLEANUP_DAYS_SETTING, true) != 0
                && string.Compare(field, IsOptions.OPTION_CLEANUP_DAYS, true) != 0
                && string.Compare(field, IsOptions.OPTION_VALIDATE_SITE_CERT, true) != 0
                // Backup settings
                && string.Compare(field, IsOptions.OPTION_LOG_RESPONSE_ENDPOINT_FAIL, true) != 0
                && string.Compare(field, IsOptions.OPTION_LOG_RESPONSE_ENDPOINT_SUCC, true) != 0
                && string.Compare(field, IsOptions.OPTION_LOG_REQUEST_ENDPOINT, true) != 0
                && string.Compare(field, IsOptions.OPTION_BACKUP_ENABLED, true) != 0
            )
                return false;
            return true;
        }
        /// <summary>
        /// Returns true if we find a matching computer ID in the blocked computer ID option.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="spMgr"></param>
        /// <param name="computerID"></param>
        /// <param name="loggingLevel"></param>
        /// <returns></returns>
        public static bool IsComputerIDBlocked(
            QlmServerHelper.QlmContext qlmContext, 
            QlmServerPropertyMgr spMgr,
            string computerID, 
            int loggingLevel)
        {
            try
            {
                Log.Write(qlmContext, "QlmOptions.IsComputerIDBlocked", loggingLevel, 5, QlmEventType.Verbose, "QlmOption class",
                    String.Empty, "Looking up computerID " + computerID);
                // Get the option
                
                string optValue = QlmServerPropertyMgr.GetValueForOption(spMgr, "", "BlockedComputerIDs", "");
                // A null or empty option value skips the search entirely and the method ends by
                // returning false.
                if (!String.IsNullOrEmpty(optValue)) // fix error on null
                    {
                    string[] stringSeparators = new string[] {"\r\n"};
        
                    // Splits only on CRLF and drops blank lines, so "A\r\n\r\nB" gives ["A","B"];
                    // entries separated by a bare LF stay in one line and cannot match a single
                    // ID.
                    string[] optLines = optValue.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                    
                    string lookupComputerID = string.Empty;
                    int i = 0;
                    while (i < optLines.Length)
                    {
                        lookupComputerID = optLines[i];
                        // The comparison is case-sensitive and nothing is trimmed, so a stored
                        // line "abc " does not match the ID "abc".
                        if (String.Compare(computerID, lookupComputerID) == 0)
                        {
                            Log.Write(qlmContext, "QlmOptions.IsComputerIDBlocked", loggingLevel, 10, QlmEventType.Verbose, "QlmOption class",
                                String.Empty, String.Format("Found blocked computer ID match. There were {0} lines in option named '{1}'. Matched '{2}'",
                                optLines.Length, optValue, computerID));
                            // Stops at the first matching line; later lines are not examined.
                            return true;
                        }
                        i++;
                    }
                }
                else
                {
                    Log.Write(qlmContext, "QlmOptions.IsComputerIDBlocked", loggingLevel, 15, QlmEventType.Verbose, "QlmOption class",
                        String.Empty, "Server option named BlockedComputerIDs was not found.");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so execution continues to the no-match
                // log below and the ID is reported as not blocked.
                Log.Write(qlmContext, "QlmOptions.IsComputerIDBlocked", loggingLevel, 20, QlmEventType.Error, "QlmOption class",
                    String.Empty, ex.ToString());
            }
            // Reached when no line matched, when the option was empty, or after an exception was
            // caught.
            Log.Write(qlmContext, "QlmOptions.IsComputerIDBlocked", loggingLevel, 25, QlmEventType.Verbose, "QlmOption class",
                String.Empty, "Did not find blocked computer ID match in option BlockedComputerIDs for " + computerID);
            return false;
        }
    }
}
