/*
 * Holds server-side option helpers built on IsOptions. The constructor registers one constant
 * option: a URL template made from IsApp.COMPANY_URL with {KeyID} and {ActivationID} placeholders.
 * Two static helpers share no state beyond class constants and can be called in any order.
 * IsFieldRequired decides by field name alone. IsComputerIDBlocked checks a computer ID against a
 * comma-separated block list read through a QlmServerPropertyMgr.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;

namespace QlmServerUtils
{
    public class QlmOptions : IsOptions
    {

        public enum EAttributeCategory
        {
            Default,
        }

        const string AS_CLASS = nameof(QlmOptions);

        public const string OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

        public QlmOptions()
        {
            // The URL keeps its {KeyID} and {ActivationID} placeholders unfilled here, so whoever
            // reads this option must substitute them.
            OptionSet(String.Empty, String.Empty, 0, EAttributeType.Constant,
                IsApp.COMPANY_URL + "/admin/record/{KeyID}?activate={ActivationID}");
        }

        /// <summary>
        /// Returns true if the field is required, otherwise false.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool IsFieldRequired(string field)
        {
            // Because nameof is used, the input is matched against the member names themselves
            // (for example "VALUE_CITY"), not their values. The match ignores case, so
            // "value_city" returns true and "City" returns false. A null field differs from every
            // name and returns false. Only these 17 names count as required.
            if (
                string.Compare(nameof(SProperty.VALUE_CLIENT_CODE), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_BATCH_NAME), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_BUSINESS), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_CITY), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_COUNTRY), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_COMMENTS), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_CREATED_BY), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_EMAIL), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_ERP_NUMBER), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_FIRST_NAME), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_LAST_NAME), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_PHONE), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_POSTAL_CODE), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_STATE), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_STREET_NUMBER), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_STATUS), field, StringComparison.OrdinalIgnoreCase) != 0
                && string.Compare(nameof(SProperty.VALUE_STREET), field, StringComparison.OrdinalIgnoreCase) != 0
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines if the computerID is in the list of blocked strings.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="spMgr"></param>
        /// <param name="computerID"></param>
        /// <param name="loggingLevel"></param>
        /// <returns>True if the computerID is any of the blocked strings, otherwise false. </returns>
        public static bool IsComputerIDBlocked(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string computerID, int loggingLevel)
        {
            const string AS_METHOD = nameof(IsComputerIDBlocked);
            try
            {
                // Every path through this method logs through ReportEvent at the given
                // loggingLevel before it returns.
                ReportEvent(qlmContext, AS_CLASS, loggingLevel, 5, QlmEventType.Verbose, AS_METHOD, string.Empty, $"Start. ComputerID={computerID}");

                // The list lives in a single server property. The empty default sends an unset
                // property to the else branch, where the result is "not blocked".
                string blocked = spMgr.GetPropertyValue(string.Empty, DatabaseObject.DatabaseAccessorServerProperty.PROP_BLOCK_COMPUTER_ID, string.Empty);
                if (!IsEmpty(blocked))
                {
                    string[] separator = new string[] { "," };
                    // RemoveEmptyEntries drops blanks: "A,,B," gives ["A","B"]. Entries are not
                    // trimmed by Split, so "A, B" yields " B", and whether that matches "B"
                    // depends on IsStringEqual.
                    string[] blockedComputerIDs = blocked.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                    ReportEvent(qlmContext, AS_CLASS, loggingLevel, 10, QlmEventType.Verbose, AS_METHOD, string.Empty, $"Count of Blocked strings for ComputerID={blockedComputerIDs.Length}. List={blocked}. ComputerID={computerID}");

                    string test = string.Empty;
                    for (int i = 0; i < blockedComputerIDs.Length; i++)
                    {
                        test = blockedComputerIDs[i];
                        // The loop returns on the first match, so the "Not blocked" log below is
                        // written only when nothing matched.
                        if (IsStringEqual(computerID, test))
                        {
                            // Found a blocked ComputerID. Return true.
                            return true;
                        }
                    }
                }
                else
                    ReportEvent(qlmContext, AS_CLASS, loggingLevel, 15, QlmEventType.Verbose, AS_METHOD, string.Empty, "{5617}");
            }
            catch (System.Exception ex)
            {
                // Any exception while reading or comparing is logged as an error. Control then
                // falls through to return false, so a failed check treats the computer ID as not
                // blocked.
                ReportEvent(qlmContext, AS_CLASS, loggingLevel, 20, QlmEventType.Error, AS_METHOD, string.Empty, ExceptionToDisplayString(ex));
            }

            ReportEvent(qlmContext, AS_CLASS, loggingLevel, 25, QlmEventType.Verbose, AS_METHOD, string.Empty, $"Not blocked. {nameof(computerID)}={computerID}");
            return false;
        }
    }
}
