/*
 * Holds QLM server option settings on top of IsOptions and adds two static checks. The constructor
 * registers the customer website option, IsFieldRequired tells whether a name is one of the listed
 * "required field" options, and IsComputerIDBlocked looks up a computer ID in a
 * semicolon-separated block list read through QlmServerPropertyMgr. Every step of the block check
 * is written to SysLog under this module's name.
 */
namespace QlmServerUtils {
    using System;
    using System.Data;
    using System.Text;
    using System.Windows.Forms;
    using IsUtils;
    using QlmLicenseLib;
    using QlmServerHelper;

    public class QlmOptions : IsOptions {
        /// <summary>
        /// Module name passed to every SysLog.LogEvent call in this class.
        /// </summary>
        const string QLM_MODULE = "QlmOptions";

        public const string OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

        #region constructor
        public QlmOptions() {
            // Registers CUSTOMERWEBSITE as a constant whose value ends in "id=", so a customer id
            // can be appended to form the page address.
            AddOption(CUSTOMERWEBSITE, CUSTOMERWEBSITE, 0, EAttributeType.Constant,
                IsApp.COMPANY_URL + "adminWeb/frmCustomer.aspx?id=");
        }
        #endregion

        #region enum
        public enum EAttributeCategory {
            Default = 0
        }
        #endregion

        /// <summary>
        /// Returns true only when field matches one of the 17 names below, ignoring case; so a name
        /// differing from ISEMAILREQUIRED only in letter case gives true, while an unknown name or
        /// null gives false.
        /// </summary>
        public static bool IsFieldRequired(string field) {
            if (string.Compare(field, QlmOptions.ISFIRSTNAMEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISMIDDLENAMEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISLASTNAMEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISADDRESS1REQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISADDRESS2REQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISCITYREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISSTATEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISPOSTCODEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISCOUNTRYREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISEMAILREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISCOMPANYREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISTELEPHONEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISCAPTCHAREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISPURCHASEDATEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISPURCHASETYPEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISPURCHASESTORENAMEREQUIRED, true) != 0
                && string.Compare(field, QlmOptions.ISPURCHASESTORECOUNTRYREQUIRED, true) != 0) {
                return (false);
            }
            return (true);
        }
        /// <summary>
        /// Returns true only when computerID matches, ignoring case, an entry of the block list; an
        /// empty list, no match, or any exception all give false.
        /// </summary>
        public static bool IsComputerIDBlocked(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string computerID,
            int loggingLevel) {
            try {
                SysLog.LogEvent(qlmContext, QLM_MODULE, loggingLevel, 5, QlmEventType.Verbose, REGISTRYSUBKEY,
                    string.Empty, "Checking if computer ID " + computerID + " is blocked");

                // An absent property comes back as the empty string default, which takes the "none
                // found" branch.
                string blockComputerIDList = spMgr.GetString(string.Empty, KEY_BLOCK_COMPUTER_ID_LIST,
                    KEY_BLOCK_COMPUTER_ID_LIST, string.Empty);
                if (!String.IsNullOrEmpty(blockComputerIDList)) {
                    string[] separator = new string[] { ";" };
                    // Dropping empty entries means "A1;;B2;" yields just "A1" and "B2", so doubled
                    // or trailing separators never produce a blank entry that an empty computerID
                    // could match.
                    string[] blockedIDs = blockComputerIDList.Split(separator,
                        StringSplitOptions.RemoveEmptyEntries);
                    SysLog.LogEvent(qlmContext, QLM_MODULE, loggingLevel, 10,
                        QlmEventType.Verbose, REGISTRYSUBKEY, string.Empty,
                        string.Format("Checking ID {2} against {0} blocked computer ID(s): {1}",
                            blockedIDs.Length, blockComputerIDList, computerID));

                    foreach (string blockedComputerID in blockedIDs) {
                        if (String.Compare(computerID, blockedComputerID, true) == 0) {
                            // Returns at the first match, so the "not blocked" message below is
                            // skipped.
                            return true;
                        }
                    }
                } else {
                    SysLog.LogEvent(qlmContext, QLM_MODULE, loggingLevel, 15,
                        QlmEventType.Verbose, REGISTRYSUBKEY, string.Empty,
                        "No block computer IDs found in property");
                }
            } catch (Exception exc) {
                // Errors are logged and fall through to the false result, so a failed lookup
                // treats the computer as not blocked.
                SysLog.LogEvent(qlmContext, QLM_MODULE, loggingLevel, 20, QlmEventType.Error, REGISTRYSUBKEY,
                    string.Empty, exc);
            }
            SysLog.LogEvent(qlmContext, QLM_MODULE, loggingLevel, 25, QlmEventType.Verbose, REGISTRYSUBKEY,
                string.Empty, "Computer ID " + computerID + " is not blocked");
            return (false);
        }
    }
}
