/*
 * Runs database repair passes over license keys, their activation log and customer records, and
 * separately decides whether a user may log in to the mobile app. RepairLicenseKeys and
 * RepairActivationKeys are the entry points. Each returns early with a note when no repair option
 * is set; otherwise it builds an optional message prefix, runs its passes and writes a Total line.
 * The per-key passes count and report problems through IsResult warnings and LogEvent, but change
 * data only when the options ask for repair; otherwise they act as a dry run. Each pass catches
 * its own exceptions, so one bad row or key does not stop the rest.
 */
using System;
using System.Data;
using System.Data.Common;

using QlmLicenseLib;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmServerUtils;

namespace QlmLicenseServer {
    public partial class QlmLicenseService {

        // Marks customers as deleted when another record with the same email address is kept.
        private static int RepairLicenseKeysAndUsers(QlmContext qlmContext, QlmLicenseLib.ERepairOptions repairOptions, Brilanor.IsResult result, string messagePrefix) {
            int num = 0;
            try {
                System.Data.Common.DbConnection dbConnection = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);
                // The stored procedure is called with no parameters. A null result, no table or no
                // rows means nothing is reported and 0 is returned.
                System.Data.DataSet dataSet = QlmServerUtils.QlmDbUtils.ExecuteStoredProcedure(qlmContext, dbConnection, "sp_GetCustomersWithDuplicateEmails", null);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0) {
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows) {
                        try {
                            // The cast expects a non-null int in CustomerID. A bad value throws,
                            // is logged under event 6340 for that row, and the loop moves on to
                            // the next row.
                            int customerID = (int)dataRow["CustomerID"];
                            CalneLio.CustomersDsTableAdapters.CustomersTableAdapter customersTableAdapter = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
                            CalneLio.CustomersDs.CustomersDataTable customerDataTable = customersTableAdapter.GetCustomerByID(customerID);

                            if (customerDataTable != null && customerDataTable.Rows.Count > 0) {
                                // Reset for every duplicate row, so the keep-first rule applies
                                // within the rows returned for one CustomerID, not across the
                                // whole result.
                                bool customerKept = false;
                                foreach (CalneLio.CustomersDs.CustomersRow currCustomer in customerDataTable.Rows) {
                                    try {
                                        string messageText = $"Customer marked as deleted, because an undeleted record uses the same email address. CustID {currCustomer.CustomerID}, Customer ID {currCustomer.ID}.";
                                        string email = currCustomer.Email;

                                        // The first customer with a valid email address is kept.
                                        if (!customerKept && !string.IsNullOrEmpty(email)) {
                                            customerKept = true;
                                            continue;
                                        }

                                        // Deletion happens only when the options are non-zero and
                                        // the IsMiscPT check with 2 passes; otherwise the row is
                                        // just reported.
                                        if ((int)repairOptions != 0 && IsUtils.IsMiscPT.IsTrue((int)repairOptions, 2)) {
                                            customersTableAdapter.DeleteCustomerByID(currCustomer.ID);
                                            num++;
                                        }

                                        // Written for each non-kept row whether or not it was
                                        // deleted, so the warnings list candidates, not completed
                                        // deletions.
                                        result.WriteWarning(messageText);
                                    }
                                    catch {
                                        // ignored
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex) {
                            LogEvent(qlmContext, "FixDuplicateEntriesInternal", 6340, QlmEventType.Error, "Error in foreach (DataRow dataRow in dataSet.Tables[0].Rows).", string.Empty, ex.ToStringWithType());
                        }
                    }
                }
            }
            catch (System.Exception ex2) {
                LogEvent(qlmContext, "FixDuplicateEntriesInternal", 6350, QlmEventType.Error, "Error in foreach (DataRow dataRow in dataSet.Tables[0].Rows).", string.Empty, ex2.ToStringWithType());
            }
            return num;
        }

        /// <summary>
        /// Runs the customer duplicate-email pass between a header line and a Total line. Returns
        /// true only when the options are zero and nothing is done; after a run, or after a logged
        /// exception, it returns false.
        /// </summary>
        private static bool RepairActivationKeys(QlmContext qlmContext, QlmLicenseLib.ERepairOptions repairOptions, Brilanor.IsResult result) {
            bool flag = false;
            int num = 0;
            string text = string.Empty;
            try {
                // Zero options short-circuit before any database access, so no duplicates are even
                // reported in this case.
                if ((int)repairOptions == 0) {
                    result.WriteResult("No repair option active. To do repair provide option like: /licenses/FixCustomersWithDuplicateEmails?repairOptions=MiscPT_Repair.");
                    return true;
                }

                if (IsUtils.IsMiscPT.IsTrue((int)repairOptions, 1)) {
                    // When the IsMiscPT check on 1 passes, text becomes two line breaks, then
                    // "repairOptions: " and another break. It is appended to both the header and
                    // the Total line; otherwise both use an empty string.
                    text = Environment.NewLine + Environment.NewLine + "repairOptions: " + Environment.NewLine;
                }
                result.WriteResult(string.Format("Checking customers.{0}", text));

                num = RepairLicenseKeysAndUsers(qlmContext, repairOptions, result, text);
            }
            catch (Exception ex) {
                LogEvent(qlmContext, "QlmLicenseService", 6345, QlmEventType.Error, "FixCustomersWithDuplicateEmails", string.Empty, ex.ToStringWithType());
            }
            // Reached even after a logged exception, so Total then shows whatever num held, which
            // is 0 if the pass threw before returning.
            result.WriteResult("Total: " + text + " = " + num);
            return flag;
        }

        /// <summary>
        /// Runs every license-key pass. RepairDuplicateLicenseKeys goes first over the key table.
        /// Then, for each multi-license key, the duplicate, excess and computer-name passes run and
        /// their counts are summed into the Total line. It has the same early return and false
        /// result as RepairActivationKeys.
        /// </summary>
        private static bool RepairLicenseKeys(QlmContext qlmContext, QlmLicenseLib.ERepairOptions repairOptions, Brilanor.IsResult result) {
            bool flag = false;
            int num = 0;
            string text = string.Empty;
            try {
                if ((int)repairOptions == 0) {
                    result.WriteResult("NOTE: No repair option active. To do repair provide option like: /licenses/FixLicensesMultiActivations?repairOptions=MiscPT_Repair.");
                    return true;
                }

                if (IsUtils.IsMiscPT.IsTrue((int)repairOptions, 1)) {
                    text = Environment.NewLine + Environment.NewLine + "repairOptions: " + Environment.NewLine;
                }
                result.WriteResult(string.Format("Checking license keys.{0}", text));

                // Its outcome is not added to num, so the Total covers only the three per-key
                // passes below.
                RepairDuplicateLicenseKeys(qlmContext, repairOptions, result, text);

                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                // The connection string comes from the context, so the key table is read from the
                // context's database.
                licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeysDataTable = licenseKeysTableAdapter.GetData();
                if (licenseKeysDataTable.Rows.Count > 0) {
                    foreach (CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow in licenseKeysDataTable.Rows) {
                        try {
                            // Skips single-license keys, keys with a null NumLicenses and keys
                            // without an activation key, because every pass below looks
                            // activations up by that key.
                            if (!licenseKeysRow.IsNumLicensesNull() && licenseKeysRow.NumLicenses > 1) {
                                if (licenseKeysRow.IsActivationKeyNull()) {
                                    continue;
                                }

                                // Passing false stops RepairDuplicateActivations from running
                                // RepairExcessActivations itself, since that pass is called
                                // explicitly next. With true, the excess for the same key could be
                                // counted twice.
                                int count = RepairDuplicateActivations(qlmContext, licenseKeysRow, repairOptions, result, text, false);
                                num += count;
                                count = RepairExcessActivations(qlmContext, licenseKeysRow, repairOptions, result, text);
                                num += count;
                                count = RepairComputerName(qlmContext, licenseKeysRow, repairOptions, result, text);
                                num += count;
                            }
                        }
                        catch (Exception ex2) {
                            // A failing key is logged and the loop continues with the next one.
                            LogEvent(qlmContext, "QlmLicenseService", 5630, QlmEventType.Error, "Error in foreach (QlmLicenseLib.LicenseKeysDs.LicenseKeysRow licenseKeysRow in (IEnumerable)licenseKeysDataTable.Rows)", string.Empty, ex2.ToStringWithType());
                        }
                    }
                }
            }
            catch (Exception ex) {
                LogEvent(qlmContext, "QlmLicenseService", 5630, QlmEventType.Error, "Error in foreach (QlmLicenseLib.LicenseKeysDs.LicenseKeysRow licenseKeysRow in (IEnumerable)licenseKeysDataTable.Rows)", string.Empty, ex.ToStringWithType());
            }
            result.WriteResult("Total: " + text + " = " + num);
            return flag;
        }

        /// <summary>
        /// For one key, FindDuplicateEntries returns a row per repeated computer, each with its
        /// ActivationCount. The surplus copies are counted and reported; in repair mode they are
        /// removed through DeleteDuplicateEntries with the row's key, computer key, computer ID and
        /// ID. Returns the surplus total, plus the excess-pass count when repairAvailableLicenses
        /// is true and duplicates were found.
        /// </summary>
        private static int RepairDuplicateActivations(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow, QlmLicenseLib.ERepairOptions repairOptions, Brilanor.IsResult result, string messagePrefix, bool repairAvailableLicenses) {
            int num = 0;
            try {
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                activationLogTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                CalneLio.ActivationLogDs.ActivationLogDataTable duplicateEntries = activationLogTableAdapter.FindDuplicateEntries(licenseKeysRow.ActivationKey);
                if (duplicateEntries != null && duplicateEntries.Rows != null) {
                    foreach (CalneLio.ActivationLogDs.ActivationLogRow activationLogRow in duplicateEntries.Rows) {
                        string computerID = activationLogRow.ComputerID;
                        string computerKey = activationLogRow.ComputerKey;
                        int activationCount = activationLogRow.ActivationCount;

                        if ((int)repairOptions != 0 && IsUtils.IsMiscPT.IsTrue((int)repairOptions, 2)) {
                            activationLogTableAdapter.DeleteDuplicateEntries(licenseKeysRow.ActivationKey, computerKey, computerID, activationLogRow.ID);
                        }
                        // Counts the copies beyond the first, so an ActivationCount of 3 adds 2.
                        // This count is taken in report-only mode too.
                        num += activationCount - 1;

                        string message = string.Format("{0}Duplicate activations found for key {1}. Computer key: {2}, Computer ID: {3}.", messagePrefix, licenseKeysRow.ActivationKey, computerKey, activationLogRow.ComputerID);
                        result.WriteWarning(message);
                        LogEvent(qlmContext, "QlmLicenseService", 5705, QlmEventType.Warning, "RepairDuplicateActivations", string.Empty, message);
                    }

                    // Only found duplicates trigger the follow-up, so a key with none returns 0
                    // without an excess check.
                    if (num > 0 && repairAvailableLicenses) {
                        num += RepairExcessActivations(qlmContext, licenseKeysRow, repairOptions, result, messagePrefix);
                    }
                }
            }
            catch (Exception ex) {
                // On error the count gathered so far is returned, and the exception text goes to
                // both the event log and the result.
                LogEvent(qlmContext, "QlmLicenseService", 5645, QlmEventType.Error, "RepairDuplicateActivations", string.Empty, ex.ToStringWithType());
                result.WriteError(ex.ToStringWithType());
            }
            return num;
        }

        /// <summary>
        /// Compares the key's activation rows with NumLicenses. When there are too many rows, the
        /// surplus is reported and, in repair mode, deleted. Otherwise the stored AvailableLicenses
        /// is checked against licenses minus activations and reset when it differs. Returns the
        /// number of rows or keys reported.
        /// </summary>
        private static int RepairExcessActivations(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow, QlmLicenseLib.ERepairOptions repairOptions, Brilanor.IsResult result, string messagePrefix) {
            int num = 0;
            try {
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                activationLogTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                CalneLio.ActivationLogDs.ActivationLogDataTable activations = activationLogTableAdapter.GetDataByActivationKey(licenseKeysRow.ActivationKey);
                if (activations != null && activations.Rows != null) {
                    if (activations.Rows.Count > licenseKeysRow.NumLicenses) {
                        // Example: 7 activations for 5 licenses give excessCount 2. The first two
                        // rows, in the order the adapter returned them, are collected, reported
                        // and counted, then the loop breaks.
                        int excessCount = activations.Rows.Count - licenseKeysRow.NumLicenses;
                        int[] excessIDs = new int[excessCount];
                        int index = 0;
                        foreach (CalneLio.ActivationLogDs.ActivationLogRow activationLogRow in activations.Rows) {
                            excessIDs[index] = activationLogRow.ID;
                            index++;

                            string computerName = string.Empty;
                            if (!activationLogRow.IsComputerNameNull()) {
                                computerName = activationLogRow.ComputerName;
                            }

                            string message = string.Format("{0}More activations than licenses for key {1}. Computer name: {2}, Computer ID: {3}.", messagePrefix, licenseKeysRow.ActivationKey, computerName, activationLogRow.ComputerID);
                            result.WriteWarning(message);
                            LogEvent(qlmContext, "QlmLicenseService", 5710, QlmEventType.Warning, "RepairExcessActivations", string.Empty, message);
                            num++;

                            if (index >= excessCount) {
                                break;
                            }
                        }

                        // Deletion runs after the loop from the collected IDs, so the report and
                        // the delete cover the same rows.
                        if ((int)repairOptions != 0 && IsUtils.IsMiscPT.IsTrue((int)repairOptions, 2)) {
                            for (int i = 0; i < excessCount; i++) {
                                activationLogTableAdapter.DeleteByID(excessIDs[i]);
                            }
                        }
                    }
                    else {
                        // Example: 5 licenses and 3 activations give expectedAvailable 2. A stored
                        // 4 or 1 is reported and set to 2, while a stored 2 leaves num at 0.
                        int expectedAvailable = licenseKeysRow.NumLicenses - activations.Rows.Count;
                        if (licenseKeysRow.AvailableLicenses > expectedAvailable) {
                            num++;
                            if ((int)repairOptions != 0 && IsUtils.IsMiscPT.IsTrue((int)repairOptions, 2)) {
                                licenseKeysTableAdapter.UpdateAvailableLicenses(new int?(expectedAvailable), licenseKeysRow.ActivationKey);
                            }

                            // The message reads AvailableLicenses from the in-memory row, so it
                            // shows the value from before the update.
                            string message = string.Format("{0}Available licenses for key {1} is {2}, expected {3}.", messagePrefix, licenseKeysRow.ActivationKey, licenseKeysRow.AvailableLicenses, expectedAvailable);
                            result.WriteWarning(message);
                            LogEvent(qlmContext, "QlmLicenseService", 5715, QlmEventType.Warning, "RepairExcessActivations", string.Empty, message);
                        }
                        else if (licenseKeysRow.AvailableLicenses < expectedAvailable) {
                            num++;
                            if ((int)repairOptions != 0 && IsUtils.IsMiscPT.IsTrue((int)repairOptions, 2)) {
                                licenseKeysTableAdapter.UpdateAvailableLicenses(new int?(expectedAvailable), licenseKeysRow.ActivationKey);
                            }

                            string message = string.Format("{0}Available licenses for key {1} is {2}, expected {3}.", messagePrefix, licenseKeysRow.ActivationKey, licenseKeysRow.AvailableLicenses, expectedAvailable);
                            result.WriteWarning(message);
                            LogEvent(qlmContext, "QlmLicenseService", 5720, QlmEventType.Warning, "RepairExcessActivations", string.Empty, message);
                        }
                    }
                }
            }
            catch (Exception ex) {
                LogEvent(qlmContext, "QlmLicenseService", 5640, QlmEventType.Error, "RepairExcessActivations", string.Empty, ex.ToStringWithType());
                result.WriteError(ex.ToStringWithType());
            }
            return num;
        }

        // A key with more than one license must not be bound to a single computer name.
        private static int RepairComputerName(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow, QlmLicenseLib.ERepairOptions repairOptions, Brilanor.IsResult result, string messagePrefix) {
            // Counts the key as one problem when it has a non-empty computer name, including in
            // report-only mode.
            int num = 0;
            try {
                if (licenseKeysRow.NumLicenses > 1 && !licenseKeysRow.IsComputerNameNull() && !string.IsNullOrEmpty(licenseKeysRow.ComputerName)) {
                    num++;
                    string message = string.Format("{0}Computer name is set for multi-license key {1}: {2}.", messagePrefix, licenseKeysRow.ActivationKey, licenseKeysRow.ComputerName);
                    // This pass writes only when the options equal ERepairOptions.Repair exactly,
                    // not when the IsMiscPT check passes. Any other option value only reports
                    // here.
                    if (repairOptions == QlmLicenseLib.ERepairOptions.Repair) {
                        CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                        licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        // Clears the name to an empty string and passes the row's current
                        // LastAccessedDate rather than a new time.
                        licenseKeysTableAdapter.UpdateComputerName(string.Empty, new DateTime?(licenseKeysRow.LastAccessedDate), licenseKeysRow.ActivationKey);
                    }
                    result.WriteWarning(message);
                    LogEvent(qlmContext, "QlmLicenseService", 5900, QlmEventType.Warning, "RepairComputerName", string.Empty, message);
                }
            }
            catch (Exception ex) {
                LogEvent(qlmContext, "QlmLicenseService", 5905, QlmEventType.Error, "RepairComputerName", string.Empty, ex.ToStringWithType());
                result.WriteError(ex.ToStringWithType());
            }
            return num;
        }

        /// <summary>
        /// Decides mobile-app login by checking, in order, that the user exists and that the
        /// profile does not mark the user as a Customer. It then checks that the affiliate group
        /// allows mobile login, unless the affiliate ID is "none", and that portal login accounts
        /// do not outnumber active licenses. Every failure writes an error with code 2103 to
        /// isResult, logs it and returns false.
        /// </summary>
        private static bool CanUserLoginToMobileApp(QlmContext qlmContext, QlmUserAccountsMgr qlmUserAccountsMgr, string username, Brilanor.IsResult isResult) {
            try {
                // .Result blocks on the async lookup. A failure there surfaces as an
                // AggregateException and is caught by the outer handler.
                QlmIdentityUser user = qlmUserAccountsMgr.IdentityManager.GetUserAsync(username).Result;
                if (user == null) {
                    string text = string.Format("User {0} not found.", username);
                    isResult.WriteError(text, 2103);
                    LogEvent(qlmContext, "QlmLicenseService", 6380, QlmEventType.Warning, "MobileApp", string.Empty, text);
                    return false;
                }

                string affiliateID = user.AffiliateID;
                // Customer is the default, so a missing profile, a null UserType or a failed
                // profile lookup each end in the Customer rejection below, after writing their own
                // error.
                QlmUserAccount.EUserType userType = QlmUserAccount.EUserType.Customer;
                try {
                    QlmServerHelper.Data.QlmProfile profile = qlmUserAccountsMgr.IdentityManager.GetProfileByUserIdAsync(user.Id).Result;
                    if (profile != null && profile.UserType.HasValue) {
                        userType = (QlmUserAccount.EUserType)profile.UserType.Value;
                    }
                    else {
                        string text = "No profile found for User " + username + ". UserID: " + user.Id;
                        isResult.WriteError(text, 2103);
                        LogEvent(qlmContext, "QlmLicenseService", 6385, QlmEventType.Warning, "MobileApp", string.Empty, text);
                    }
                }
                catch (Exception ex) {
                    string text = string.Format("Failed to get profile for user {0}: {1}.", username, ex.Message);
                    isResult.WriteError(text, 2103);
                    LogEvent(qlmContext, "QlmLicenseService", 6390, QlmEventType.Warning, "MobileApp", string.Empty, text);
                }

                if (userType == QlmUserAccount.EUserType.Customer) {
                    string text = string.Format("The user {0} belongs to the User Group 'Customers'. Members of this group are not allowed to access the mobile application .", username);
                    isResult.WriteError(text, 2103);
                    LogEvent(qlmContext, "QlmLicenseService", 6255, QlmEventType.Warning, "MobileApp", string.Empty, text);
                    return false;
                }

                // The compare ignores case, so "none" or "NONE" skip the group check. A null or
                // empty affiliate ID enters this block, leaves userGroup null and is rejected.
                if (string.Compare(affiliateID, "none", true) != 0) {
                    QlmUserGroupMgr userGroupMgr = new QlmUserGroupMgr(qlmContext);
                    userGroupMgr.LoadFromDb();
                    QlmUserGroup userGroup = null;
                    if (!string.IsNullOrEmpty(affiliateID)) {
                        userGroup = userGroupMgr.FindAffiliate(affiliateID);
                    }
                    if (userGroup == null || !userGroup.CanLoginToMobileApp) {
                        string text = string.Format("The user {0} does not belong to a group that is allowed to access the mobile application.", username);
                        isResult.WriteError(text, 2103);
                        LogEvent(qlmContext, "QlmLicenseService", 6260, QlmEventType.Warning, "MobileApp", string.Empty, text);
                        return false;
                    }
                }

                // If this is still -1 after ProcessPortalCalLicenses, even zero defined users
                // exceed it and login is refused.
                int activeLicenses = -1;
                // A separate result object, so messages from the license processing do not reach
                // the caller's isResult.
                Brilanor.IsResult licensesResult = new Brilanor.IsResult();
                ProcessPortalCalLicenses(qlmContext, licensesResult, ref activeLicenses);
                int definedUsers = qlmUserAccountsMgr.MembershipPortalLoginAccounts().Result;
                // Equal counts pass: 3 defined users with 3 active licenses may log in, while 4
                // may not.
                if (definedUsers > activeLicenses) {
                    string text = $"You have defined more users than the number of active licenses. Defined Users: {definedUsers}. Active Licenses: {activeLicenses}. In order to login, you must delete users in the QLM Management Console / Manage Keys / User Accounts.";
                    isResult.WriteError(text, 2103);
                    LogEvent(qlmContext, "QlmLicenseService", 6265, QlmEventType.Warning, "MobileApp", string.Empty, text);
                    return false;
                }
            }
            catch (Exception ex) {
                // Any unexpected failure refuses login rather than allowing it.
                string text = string.Format("Failed to check if user {0} can login to the mobile application: {1}", username, ex.Message);
                isResult.WriteError(text, 2103);
                LogEvent(qlmContext, "QlmLicenseService", 6300, QlmEventType.Error, "MobileApp", string.Empty, text);
                return false;
            }
            return true;
        }
    }
}
