/*
 * Holds license-server option logic built on IsOptions: the constructor registers one constant
 * help-link attribute, and two static helpers answer questions for license handling.
 * IsFieldRequired checks a field name against a fixed set of resource strings. IsComputerIDBlocked
 * reads a separator-joined list of patterns from the server properties and tests the caller's
 * computer id against each one through IsBlockedComputerID, logging every step through
 * QlmDbUtils.LogEvent.
 */
using System;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;

using QlmLicenseLib;
using QlmDataSetTableAdapters;
using QlmDataAccess;
using QlmServerHelper;
using IsPluginUtils;
using QlmServerUtils;
using IsUtils;
using PelreBex;

namespace QlmServerUtils
{    
/// ******************************************************************************************************************************
/// <summary>
///   <br />  QlmOptions derives from the IsOptions class.
/// 
///   <br /><br />See <see cref="IsUtils.IsOptions"/> for more information.
/// </summary>
/// ******************************************************************************************************************************
public partial class QlmOptions : IsUtils.IsOptions
{
    /// <summary>
    /// Each blocked entry is treated as a regular expression, and Regex.IsMatch accepts a match
    /// anywhere in the id. So entry "ABC" blocks "XABCY", while only "^ABC$" limits it to an exact
    /// id. A null id is tested as an empty string, so the method does not fail on null input.
    /// </summary>
    static bool IsBlockedComputerID(string computerID, string blockedID) =>
        System.Text.RegularExpressions.Regex.IsMatch(computerID ?? string.Empty, blockedID);

    /// <summary>
    /// Passed to every LogEvent call in this class as the name of the source that raised the event.
    /// </summary>
    private const String opp = "QlmOptions";

    /// ***************************************************************************************************
    /// <summary>
    ///   Construct and initialize new instance of <see cref="QlmOptions"/> derived from IsOptions class.
    /// </summary>
    /// ***************************************************************************************************
    public QlmOptions() : base()
    {
        // The name and the second argument come from the same resource string. The attribute is a
        // constant whose value is IsApp.COMPANY_URL followed by a fixed help path.
        AddStringAttribute(StringTable.GetResourceString(65645), StringTable.GetResourceString(65645), (int)EAttributeCategory.Default,
            EAttributeType.Constant, IsApp.COMPANY_URL + "Help/KeyActivation/index.html");
    }

    /// ****************************************************************************************************************************
    /// <summary>
    ///   Constant KeyActivationURL used to define URL of that web service.
    /// </summary>
    /// ****************************************************************************************************************************
    public const String OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

    /// ************************************************************************************************************
    /// <summary>
    ///   Checks if the input field is required for license generation.
    /// </summary>
    /// 
    /// <param name="field">Name of field to be checked.</param>
    /// ************************************************************************************************************
    public static bool IsFieldRequired(String field)
    {
        // The comparison ignores case, because the third argument to String.Compare is true. A
        // field that matches any one of the 17 resource strings counts as required.
        if ((String.Compare(StringTable.GetResourceString(67428), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(67414), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66938), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66927), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66878), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66866), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66853), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66830), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(67071), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(67049), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(67023), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(67013), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(67005), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66991), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66983), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66642), field, true) == 0) ||
            (String.Compare(StringTable.GetResourceString(66617), field, true) == 0)
            ) return true;

        // Any other name, including one that differs from a listed name only by extra characters,
        // is not required.
        return false;
    }

    /// **********************************************************************************************
    /// <summary>
    ///   Is computer id is blocked.
    /// </summary>
    /// **********************************************************************************************
    public static bool IsComputerIDBlocked(QlmContext qlmContext, QlmServerPropertyMgr spMgr, String computerID, int loggingLevel)
    {
        // A failure anywhere below, including a pattern that Regex cannot parse, is caught and
        // logged. The method then reports the id as not blocked.
        try
        {
            QlmDbUtils.LogEvent(qlmContext, StringTable.GetResourceString(66752), loggingLevel, 5, QlmEventType.Verbose, QlmOptions.opp, String.Empty, String.Format("Checking if computer id '{0}' is blocked.", computerID));

            // If the property is missing or empty, the else branch below runs and no pattern is
            // tested.
            String blockedComputerIDs = spMgr.GetServerProperty(String.Empty, StringTable.GetResourceString(69066),
              StringTable.GetResourceString(79729), String.Empty);

            if (!String.IsNullOrEmpty(blockedComputerIDs))
            {
                String[] seps = { StringTable.GetResourceString(80538) };
                // RemoveEmptyEntries drops the empty pieces that adjacent or trailing separators
                // would leave. Without it, an empty pattern would match every computer id. For
                // example, the text "A", separator, separator, "B" yields two entries.
                String[] cid = blockedComputerIDs.Split(seps, StringSplitOptions.RemoveEmptyEntries);
                QlmDbUtils.LogEvent(qlmContext, StringTable.GetResourceString(66752), loggingLevel, 10, QlmEventType.Verbose, QlmOptions.opp, String.Empty, String.Format("Found {0} blocked computer ids from '{1}', comparing each to calling computer id '{2}'", cid.Length, blockedComputerIDs, computerID));
                foreach (String bid in cid)
                {
                    // The loop stops at the first entry that matches, so later entries are not
                    // tested once the id is found to be blocked.
                    if (!IsBlockedComputerID(computerID, bid)) continue;

                    return true;
                }
            }
            else
                QlmDbUtils.LogEvent(qlmContext, StringTable.GetResourceString(66752), loggingLevel, 15, QlmEventType.Verbose, QlmOptions.opp, String.Empty, "Blocked computer ids not found in server properties.");
        }
        catch (Exception ex)
        {
            QlmDbUtils.LogEvent(qlmContext, StringTable.GetResourceString(66752), loggingLevel, 20, QlmEventType.Error, QlmOptions.opp, String.Empty, ex.ToString());
        }

        // This line is reached when no entry matched, when the list was empty, or after an
        // exception was caught.
        QlmDbUtils.LogEvent(qlmContext, StringTable.GetResourceString(66752), loggingLevel, 25, QlmEventType.Verbose, QlmOptions.opp, String.Empty, String.Format("Computer id '{0}' is not blocked.", computerID));
        return false;
    }

    /// <summary>
    /// Cast to int in the constructor, because AddStringAttribute takes its category as an int.
    /// </summary>
    public enum EAttributeCategory : int { Default = 0 }

}
}
