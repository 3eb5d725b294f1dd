/*
 * Defines the application's general option set and two static checks used while handling
 * activations. The constructor registers one text option, the key activation URL, with a default
 * built from the company URL. IsFieldRequired decides whether a named field must be filled in for
 * web self-activation by matching it against a fixed list of optional names. IsComputerIDBlocked
 * reads a comma-separated list of regular expressions from a server property and reports whether
 * any of them matches a computer ID, logging each stage to the shared event log.
 */
using System;
using System.Data.Common;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Net.Mail;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using QlmCommonLib;
using QlmLicenseLib;
using IsUtils;
using QlmUtils;

namespace QlmServerUtils
{
    // Application class for general options
    public class QlmOptions : IsOptions
    {

        /// <summary>
        /// Category numbers passed when registering attributes; the one option here uses Default.
        /// </summary>
        public enum EAttributeCategory
        {
            Default = 0
        }

        const string instanceName = "QlmOptions";
        /// <summary>
        /// Public key for the activation URL option; the constructor passes it as both of the first
        /// two arguments.
        /// </summary>
        public const string OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

        // Default Constructor
        public QlmOptions()
        {
            // The default value is the company URL with the KeyActivation page path appended.
            AddStringAttribute(OPTION_KEY_ACTIVATION_URL, OPTION_KEY_ACTIVATION_URL, (int)EAttributeCategory.Default,
                EAttributeType.Text, IsApp.COMPANY_URL + "/IsAccount/KeyActivation.aspx");

        }

        /// <summary>
        /// Check whether a field is required for web-based self-activations
        /// </summary>
        /// <param name="field">The field name</param>
        /// <returns>False if the field is in the list of optional fields, true otherwise</returns>
        public static bool IsFieldRequired(string field)
        {
            // Optional fields
            if ((String.Compare("DailyMail", field, true) == 0)
                || (String.Compare("Fax", field, true) == 0)
                || (String.Compare("Web", field, true) == 0)
                || (String.Compare("License", field, true) == 0)
                || (String.Compare("Description", field, true) == 0)
                || (String.Compare("OrgName", field, true) == 0)
                || (String.Compare("OrgDesc", field, true) == 0)
                || (String.Compare("OrgNotifyEmail", field, true) == 0)
                || (String.Compare("OrgUrl", field, true) == 0)
                || (String.Compare("OrgAdminName", field, true) == 0)
                || (String.Compare("OrgAdminPhone", field, true) == 0)
                || (String.Compare("OrgCode", field, true) == 0)
                || (String.Compare("UDField1", field, true) == 0)
                || (String.Compare("UDField2", field, true) == 0)
                || (String.Compare("UDField3", field, true) == 0)
                || (String.Compare("UDField4", field, true) == 0)
                || (String.Compare("UDField5", field, true) == 0)
                || (String.Compare("UDField6", field, true) == 0)
                || (String.Compare("OrgUDField1", field, true) == 0)
                || (String.Compare("OrgUDField2", field, true) == 0)
                || (String.Compare("OrgUDField3", field, true) == 0)
                || (String.Compare("OrgUDField4", field, true) == 0)
                || (String.Compare("OrgUDField5", field, true) == 0)
                || (String.Compare("OrgUDField6", field, true) == 0)
                || (String.Compare("OrgUDField7", field, true) == 0)
                || (String.Compare("OrgUDField8", field, true) == 0))
                return false;

            // Matching is case-insensitive, so "fax" and "FAX" are both optional. Any name not in
            // the list is required, including null, which compares unequal to every literal.
            return true;
        }

        /// <summary>
        /// Check whether a computer ID is blocked based on a server property.
        /// </summary>
        /// <param name="qlmContext">The context</param>
        /// <param name="spMgr">The Server Property Manager</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="loggingLevel">The logging level</param>
        /// <returns>True if the computer ID is on the blocked list</returns>
        public static bool IsComputerIDBlocked(QlmServerHelper.QlmContext qlmContext, QlmServerPropertyMgr spMgr, string computerID, int loggingLevel)
        {
            try
            {
                QlmDbUtils.LogEvent(qlmContext, Constants.qlmLogTag2, loggingLevel, 6, QlmEventType.Info, Constants.qlmLogSource, "", "IS_BLOCKED_PC_REGEX, Computer Id: " + computerID);
                // A missing or empty property means nothing is blocked, so the method logs that
                // and returns false.
                string blockedComputerListString = spMgr.GetServerProperty("", QlmServerPropertyMgr.ePropName.IS_BLOCKED_PC_REGEX, Constants.qlmTrue, "");
                if (!string.IsNullOrEmpty(blockedComputerListString))
                {
                    string[] separators = { ", ", "," };
                    // Splitting on ", " before "," removes one space after each comma, so "AB.*,
                    // ^X1$" yields "AB.*" and "^X1$". Any further spaces stay part of the next
                    // pattern, and empty entries such as those from ",," are dropped.
                    string[] blockedComputerIDArr = blockedComputerListString.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    QlmDbUtils.LogEvent(qlmContext, Constants.qlmLogTag2, loggingLevel, 6, QlmEventType.Info, Constants.qlmLogSource, "", "Found " + blockedComputerIDArr.Length + " blocked computers: " + blockedComputerListString + "  Computer Id: " + computerID);
                    int index = 0;
                    while (index < blockedComputerIDArr.Length)
                    {
                        string pattern = blockedComputerIDArr[index];
                        // Each entry is a regular expression, and IsMatch succeeds on a match
                        // anywhere in the ID, so "AB" blocks "XABY" unless the pattern is anchored
                        // with ^ and $. The loop stops at the first match.
                        if (Regex.IsMatch(computerID, pattern))
                        {
                            return true;
                        }
                        index++;
                    } /* while ( index < blockedComputerIDArr.Length ) */
                }
                else
                    QlmDbUtils.LogEvent(qlmContext, Constants.qlmLogTag2, loggingLevel, 6, QlmEventType.Info, Constants.qlmLogSource, "", "Blocked computer string is empty");
            }
            catch (Exception e)
            {
                // An invalid pattern, or a null computer ID once patterns exist, makes Regex
                // throw. The error is logged and control falls through to the accepted path, so
                // the ID is reported as not blocked.
                QlmDbUtils.LogEvent(qlmContext, Constants.qlmLogTag2, loggingLevel, 6, QlmEventType.Error, Constants.qlmLogSource, "", e.Message);
            }
            // Reached when no pattern matched, when the list was empty, or after a caught
            // exception.
            QlmDbUtils.LogEvent(qlmContext, Constants.qlmLogTag2, loggingLevel, 6, QlmEventType.Info, Constants.qlmLogSource, "", "Computer Id accepted: " + computerID);
            return false;
        }
    }

}
