/*
 * Decides whether a computer may receive another trial license, tracks activations in progress,
 * and checks whether an activation of an existing key may go ahead.
 * ExceedsNumberOfTrialLicensesPerClient gathers earlier trials for a computer from the current key
 * table, the key history table and the activation log view. It passes each one through
 * IsTrialBlockedByLicense or IsTrialBlockedByHistory, which choose a reference date and leave the
 * decision to IsWithinTrialCooldown, then compares the count of distinct blocking keys with a
 * configured limit. TryBeginActivation and EndActivationInProgress share one lock and a global
 * table keyed by activation key and computer ID. An entry is removed only when the same timestamp
 * is passed back or the entry has timed out. CheckActivationAllowed applies the available-license
 * and per-system activation limits, reusing data from an earlier activation on the same computer
 * when one exists.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Xml.Serialization;

using CalneLio;
using QlmLicenseLib;
using QlmServerUtils;
using QlmServerHelper;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns true, with a localized reason in message, when the distinct earlier trials of
        /// this product on this computer reach the configured per-client limit. It returns false
        /// when the limit is -1, when the limit is not reached, or when any exception is thrown,
        /// and in that last case message stays empty. Callers therefore see a failure here as
        /// "trial allowed".
        /// </summary>
        public static bool ExceedsNumberOfTrialLicensesPerClient(QlmContext qlmContext, string activationKey, string computerID, string computerName, int productID, out string message)
        {

            // The out parameter is assigned before the try block, so it holds a defined value on
            // every return path, including the exception path.
            message = string.Empty;
            try
            {
                // The configured default comes from application settings. A value of -1 turns the
                // whole check off and sends control to the else branch.
                int numberOfTrialLicPerClient = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, QlmWebService.Properties.Settings.Default.numberOfTrialLicensesAllowedPerClient);

                if (numberOfTrialLicPerClient != -1)
                {
                    // This value is passed on as countRevokedTrials. When it is false, disabled
                    // licenses are never counted toward the limit.
                    bool countRevokedTrials = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, false);
                    // The default of -1 means no cooldown, so every matched trial counts no matter
                    // how old it is. Any other value is a number of days, compared against the
                    // date chosen below.
                    int minDaysBetweenTrials = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, ServerPropertyConstants.ServerPropName_MinDaysBetweenTrials, -1);
                    string minimumDaysBetweenTrialsDateField = string.Empty;
                    // The date field is read only when a cooldown is set. Otherwise it stays empty
                    // and the helpers ignore it.
                    if (minDaysBetweenTrials != -1)
                    {
                        minimumDaysBetweenTrialsDateField = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, ServerPropertyConstants.ServerPropName_MinDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_Default);
                    }

                    // Removes every occurrence of a fixed substring from the key. The cleaned key
                    // is then used in all three queries and in the log lines.
                    activationKey = activationKey.Replace("UNREADABLE", string.Empty);

                    // Get the number of trial licenses previously issued per the configured source:  either computerID (machine GUID) or computerName
                    #region Obtain License key rows

                    LogEvent(qlmContext, QlmLogSource, (int)QlmLogCategory.AdminMisc_Event_2030_SystemDebug, QlmEventType.Information, ResCategory_RESTNotLicensing, string.Empty,
                        String.Format("Activation key: {0}, Computer ID: {1}, Computer Name: {2}: trial license lists not considered because client will receive a new trial", activationKey, computerID, computerName));

                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    // Each table adapter gets its connection string set before its first query.
                    // The same key adapter is used again later, in the activation-log loop.
                    licenseKeysTableAdapter.Connection.ConnectionString = GetConnectionString();

                    // This flag picks how a client is identified. When it is true, the queries
                    // receive only computerID. When it is false, they receive both computerID and
                    // computerName. The flag also picks which value appears in the rejection
                    // message.
                    bool closeTrialsAfterMinDaysBetweenTrials = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, ServerPropertyConstants.ServerPropName_CloseTrialsAfterMinDaysBetweenTrials, false);

                    // Get the Licenses already assocciated with the computerID local table
                    LicenseKeysDs.LicenseKeysDataTable licensesPerComputerID = null;

                    if (closeTrialsAfterMinDaysBetweenTrials)
                    {
                        licensesPerComputerID = licenseKeysTableAdapter.GetTrialLicensesPerComputerIDAndProduct(computerID, productID, activationKey);
                    }
                    else
                    {
                        licensesPerComputerID = licenseKeysTableAdapter.GetTrialLicensesPerComputerAndProduct(computerID, computerName, productID, activationKey);
                    }

                    // Trials are counted across the current keys, the history table and the
                    // activation log view. A trial that appears in more than one source, or more
                    // than once in one, is counted once (by its key).
                    int numberOfTrialsWithinMinimumDays = 0;
                    // One set of keys is shared across all three sources, so a key counts at most
                    // once overall. Add returns false for a key already present, so the counter is
                    // not incremented a second time.
                    HashSet<string> countedTrialKeys = new HashSet<string>();
                    if (licensesPerComputerID != null && licensesPerComputerID.Rows.Count > 0)
                    {
                        foreach (LicenseKeysDs.LicenseKeysRow licenseKeyRow in licensesPerComputerID)
                        {
                            // The order of the checks matters. A key is added to the set only when
                            // the row blocks. For example, a key seen first as an old, expired
                            // trial is not recorded, and it can still be counted if a later source
                            // shows it as blocking.
                            if (IsTrialBlockedByLicense(licenseKeyRow, countRevokedTrials, minDaysBetweenTrials, minimumDaysBetweenTrialsDateField) && countedTrialKeys.Add(licenseKeyRow.ActivationKey))
                            {
                                numberOfTrialsWithinMinimumDays++;
                            }
                        }
                    }

                    // get the licenses found in the history table
                    CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter licenseKeysHistoryTableAdapter = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                    licenseKeysHistoryTableAdapter.Connection.ConnectionString = GetConnectionString();
                    LicenseKeysHistoryDs.LicenseKeysHistoryDataTable licensesHistoryPerComputerID = null;

                    if (closeTrialsAfterMinDaysBetweenTrials)
                    {
                        licensesHistoryPerComputerID = licenseKeysHistoryTableAdapter.GetTrialLicensesPerComputerIDAndProduct(computerID, productID, activationKey);
                    }
                    else
                    {
                        licensesHistoryPerComputerID = licenseKeysHistoryTableAdapter.GetTrialLicensesPerComputerAndProduct(computerID, computerName, productID, activationKey);
                    }

                    // A null table or an empty table both add nothing to the count.
                    if (licensesHistoryPerComputerID != null && licensesHistoryPerComputerID.Rows.Count > 0)
                    {
                        foreach (LicenseKeysHistoryDs.LicenseKeysHistoryRow licenseKeyRow in licensesHistoryPerComputerID)
                        {
                            // History rows read the key through the column indexer and convert it
                            // to a string for the shared set.
                            if (IsTrialBlockedByHistory(licenseKeyRow, countRevokedTrials, minDaysBetweenTrials, minimumDaysBetweenTrialsDateField) && countedTrialKeys.Add(licenseKeyRow["ActivationKey"].ToString()))
                            {
                                numberOfTrialsWithinMinimumDays++;
                            }
                        }
                    }

                    // Get the ActivationLog entries in the view qryActivationLog
                    CalneLio.ActivtationLogViewDsTableAdapters.qryActivationLogTableAdapter qryActivationLogTableAdapter = new CalneLio.ActivtationLogViewDsTableAdapters.qryActivationLogTableAdapter();
                    qryActivationLogTableAdapter.Connection.ConnectionString = GetConnectionString();
                    ActivtationLogViewDs.qryActivationLogDataTable activationsInQryActivLogForComputerID = null;

                    if (closeTrialsAfterMinDaysBetweenTrials)
                    {
                        activationsInQryActivLogForComputerID = qryActivationLogTableAdapter.GetTrialLicensesOfComputerID(computerID, activationKey);
                    }
                    else
                    {
                        // Like the other two queries, this one receives the cleaned activation key
                        // alongside the computer identity. It receives no product ID, so the
                        // product is filtered per row below.
                        activationsInQryActivLogForComputerID = qryActivationLogTableAdapter.GetTrialLicensesOfComputer(computerID, computerName, activationKey);
                    }

                    if (activationsInQryActivLogForComputerID != null && activationsInQryActivLogForComputerID.Rows.Count > 0)
                    {
                        // Log rows provide only a key. Each key is looked up in the current key
                        // table to get the full row that the cooldown rules need.
                        foreach (ActivtationLogViewDs.qryActivationLogRow activationsLogRecord in activationsInQryActivLogForComputerID)
                        {
                            LicenseKeysDs.LicenseKeysDataTable licenseInfo = licenseKeysTableAdapter.GetLicenseInfo(activationsLogRecord.ActivationKey);
                            // A logged key that no longer has a row in the current key table is
                            // skipped and not counted.
                            if (licenseInfo != null && licenseInfo.Rows.Count > 0)
                            {
                                // Only the first row returned by the lookup is examined.
                                LicenseKeysDs.LicenseKeysRow licenseRow = licenseInfo[0];
                                // This entry may already appear on the list of trials
                                if (licenseRow.ProductID == productID && IsTrialBlockedByLicense(licenseRow, countRevokedTrials, minDaysBetweenTrials, minimumDaysBetweenTrialsDateField) && countedTrialKeys.Add(licenseRow.ActivationKey))
                                {
                                    numberOfTrialsWithinMinimumDays++;
                                }
                            }
                        }
                    }

                    // Records the final distinct count next to the limit, for diagnosing why a
                    // trial was granted or refused.
                    LogEvent(qlmContext, QlmLogSource, (int)QlmLogCategory.Activation_Event_2035_DEBUG_ExceedsNumberOfTrialLicensesPerClient, QlmEventType.Information, ResCategory_RESTNotLicensing, string.Empty,
                        String.Format("Number trials: {0}, Activation key: {1}, Computer ID: {2}, Computer Name: {3}, Num allowed: {4}",
                            numberOfTrialsWithinMinimumDays, activationKey, computerID, computerName, numberOfTrialLicPerClient));

                    #endregion
                    // The property specifies the maximum number of trial licenses that a client as identified by the combination of Machine GUID + Machine Name will receive. 
                    // If this number is exceeded, the server won't send out a trial license.
                    if (numberOfTrialsWithinMinimumDays >= numberOfTrialLicPerClient)
                    {

                        // The value shown in the message follows the identification mode chosen by
                        // closeTrialsAfterMinDaysBetweenTrials.
                        string keyType = closeTrialsAfterMinDaysBetweenTrials ? computerID : computerName;
                        message = string.Format(GetResource(Res_TrialExceeded), keyType);

                        LogEvent(qlmContext, QlmLogSource, 9430, QlmEventType.Warning, ResCategory_RESTNotLicensing,
                            string.Empty, String.Format("Number trials: {0}, Activation key: {1}, Computer ID: {2}, Computer Name: {3}, Num allowed: {4}, Message: {5}",
                                numberOfTrialsWithinMinimumDays, activationKey, computerID, computerName, numberOfTrialLicPerClient, message));

                        // This is the only path that returns true. Every other path, including the
                        // catch, reaches the final return false.
                        return true;
                    }
                }
                else
                {
                    LogEvent(qlmContext, QlmLogSource, 2010, QlmEventType.Information, ResCategory_RESTNotLicensing,
                        string.Empty, "The number of trial licenses allowed per client is not limited");
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmLogSource, (int)QlmLogCategory.Activation_Event_2005_ExceedsNumberOfTrialLicensesPerClient_Exception, QlmEventType.Error, ResCategory_RESTNotLicensing,
                    string.Empty, ExceptionToString(ex));
            }

            return false;
        }

        /// <summary>
        /// Works the same way as IsTrialBlockedByLicense, but for a history-table row. Here the
        /// Disabled column is tested for null through the generic IsNull accessor.
        /// </summary>
        static private bool IsTrialBlockedByHistory(LicenseKeysHistoryDs.LicenseKeysHistoryRow licenseRow, bool countRevokedTrials,
            int minDaysBetweenTrials, string minimumDaysBetweenTrialsDateField)
        {
            // A null Disabled value is treated as not revoked.
            bool revoked = !licenseRow.IsNull("Disabled") && licenseRow.Disabled;
            // MinValue stays in place when no cooldown is set, when the chosen date column is
            // null, or when the configured field name matches none of the three recognized values.
            // With a cooldown set, MinValue produces an interval far larger than any day count, so
            // such a row does not block.
            DateTime referenceDate = DateTime.MinValue;

            //if we get -1 in minDaysBetweenTrials, then we will reject the trial immediately as we already know it's associated with the computer and product
            if (minDaysBetweenTrials != -1)
            {
                //if we get a value of 0, then only a violent disabling of the trial license applies
                if (String.Compare(minimumDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_SubExpDate, true) == 0)
                {
                    if (!licenseRow.IsSubscriptionExpiryDateNull())
                    {
                        referenceDate = licenseRow.SubscriptionExpiryDate;
                    }
                }
                else if (String.Compare(minimumDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_OrderDate, true) == 0)
                {
                    if (!licenseRow.IsOrderDateNull())
                    {
                        referenceDate = licenseRow.OrderDate;
                    }
                }
                else if (String.Compare(minimumDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_ActivationDate, true) == 0)
                {
                    if (!licenseRow.IsActivationDateNull())
                    {
                        referenceDate = licenseRow.ActivationDate;
                    }
                }
            }

            // The chosen date, the revoked state and the configuration are passed on. All of the
            // blocking logic lives in IsWithinTrialCooldown.
            return IsWithinTrialCooldown(referenceDate, revoked, countRevokedTrials, minDaysBetweenTrials, minimumDaysBetweenTrialsDateField);
        }

        /// <summary>
        /// Returns whether a current-table license row should count as an earlier trial that blocks
        /// a new one. It picks the reference date from the column named by the configuration and
        /// then defers to IsWithinTrialCooldown.
        /// </summary>
        static private bool IsTrialBlockedByLicense(LicenseKeysDs.LicenseKeysRow licenseRow, bool countRevokedTrials, int minDaysBetweenTrials, string minimumDaysBetweenTrialsDateField)
        {
            // A null Disabled value is treated as not revoked.
            bool revoked = !licenseRow.IsDisabledNull() && licenseRow.Disabled;
            DateTime referenceDate = DateTime.MinValue;

            //if we get -1 in minDaysBetweenTrials, then we will reject the trial immediately as we already know it's associated with the computer and product
            if (minDaysBetweenTrials != -1)
            {
                //if we get a value of 0, then only a violent disabling of the trial license applies
                if (String.Compare(minimumDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_SubExpDate, true) == 0)
                {
                    if (!licenseRow.IsSubscriptionExpiryDateNull())
                    {
                        referenceDate = licenseRow.SubscriptionExpiryDate;
                    }
                }
                else if (String.Compare(minimumDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_OrderDate, true) == 0)
                {
                    if (!licenseRow.IsOrderDateNull())
                    {
                        referenceDate = licenseRow.OrderDate;
                    }
                }
                else if (String.Compare(minimumDaysBetweenTrialsDateField, ServerPropertyConstants.ServerPropValue_MinDaysBetweenTrialsDateField_ActivationDate, true) == 0)
                {
                    if (!licenseRow.IsActivationDateNull())
                    {
                        referenceDate = licenseRow.ActivationDate;
                    }
                }
            }

            return IsWithinTrialCooldown(referenceDate, revoked, countRevokedTrials, minDaysBetweenTrials, minimumDaysBetweenTrialsDateField);
        }

        /// <summary>
        /// Returns true when the earlier trial still blocks a new one. A revoked trial never blocks
        /// unless revoked trials are counted. With no cooldown (-1), every remaining trial blocks.
        /// Otherwise a trial blocks only while fewer than minDaysBetweenTrials days have passed
        /// since referenceDate.
        /// </summary>
        static private bool IsWithinTrialCooldown(DateTime referenceDate, bool revoked, bool countRevokedTrials, int minDaysBetweenTrials, string minimumDaysBetweenTrialsDateField)
        {
            if (countRevokedTrials == false && revoked == true)
            {
                // Revocation is checked first, so when revoked trials are not counted, a revoked
                // license is ignored whatever its dates are.
                return false;
            }

            if (minDaysBetweenTrials != -1)
            {
                // The interval is negative when referenceDate lies in the future, for example an
                // unexpired subscription expiry date. With a cooldown of 30 and an expiry 10 days
                // ahead, TotalDays is about -10, which is below 30, so the trial blocks. With an
                // expiry 31 days in the past, 31 >= 30, so it does not block.
                TimeSpan interval = DateTime.Now - referenceDate;
                // The whole span counts: with a cooldown of 30 days, a trial referenced 29 days
                // and 23 hours ago still blocks, and one referenced exactly 30 days ago no longer
                // does.
                if (interval.TotalDays >= minDaysBetweenTrials)
                {
                    return false;
                }
            }

            // Reached when no cooldown is set, or when the cooldown has not yet elapsed.
            return true;
        }
    
        /// <summary>
        /// Registers an activation of this key on this computer. It returns true only when no other
        /// activation with the same key and computer ID is already registered. It returns false
        /// when one is, or when an exception occurs.
        /// </summary>
        static private bool TryBeginActivation(QlmContext qlmContext, string activationKey, string computerID, string timestamp)
        {
            bool retVal = false;
            try
            {
                // The check and the insert run under the same lock that EndActivationInProgress
                // takes. This keeps two concurrent requests from both seeing the entry as absent
                // and both adding it.
                lock (lockActivation)
                {
                    // The entry key joins the activation key and computer ID with an underscore.
                    // EndActivationInProgress builds the same string to find the entry.
                    string guidAndComputerID = String.Format("{0}_{1}", activationKey, computerID);
                    if (!QlmWebService.Global.activationsInProgress.ContainsKey(guidAndComputerID))
                    {
                        // The timestamp is stored as the entry's value. EndActivationInProgress
                        // compares against it, and also parses it as a tick count to decide
                        // whether the entry has timed out.
                        QlmWebService.Global.activationsInProgress.Add(guidAndComputerID, timestamp);

                        LogEvent(qlmContext, QlmLogSource, 9725,
                            QlmEventType.Information, Res_AlreadyActivatingThisComputer, string.Empty,
                            String.Format("{0}, {1}, {2}", activationKey, computerID, timestamp));

                        retVal = true;
                    }
                    else
                    {
                        LogEvent(qlmContext, QlmLogSource, 9730,
                            QlmEventType.Warning, Res_AlreadyActivatingThisComputer, string.Empty,
                            String.Format("Activation already in progress: {0}, {1}", activationKey, computerID));
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmLogSource, 9731,
                    QlmEventType.Error, Res_CatActivating, string.Empty,
                    String.Format("{0}, {1}_{2}", activationKey, computerID, ExceptionToString(ex)));
            }

            // retVal stays false unless the entry was added, so a failed Add or a logging
            // exception reports the activation as not started.
            return retVal;
        }

        /// <summary>
        /// Removes the in-progress entry for this key and computer. It removes the entry when the
        /// caller's timestamp matches the stored one, or when the stored timestamp is judged old
        /// enough. All outcomes are logged, and no exception escapes.
        /// </summary>
        static private void EndActivationInProgress(QlmContext qlmContext, string activationKey, string computerID, string timestamp)
        {
            try
            {
                // An empty or null key returns at once, before the lock is taken, and nothing is
                // removed.
                if (String.IsNullOrEmpty(activationKey))
                {
                    return;
                }
                lock (lockActivation)
                {
                    string guidAndComputerID = String.Format("{0}_{1}", activationKey, computerID);
                    // A missing entry is only logged, under event 9745, so calling this method
                    // twice is harmless.
                    if (QlmWebService.Global.activationsInProgress.ContainsKey(guidAndComputerID))
                    {
                        int seconds = 10; // will try to remove after 10 seconds, in case the registration got recurring, this allows to get past immediately afterwards
                        bool tryTimeout = false;
                        // Reads back the timestamp that TryBeginActivation stored for this entry.
                        string registeredTimestamp = Convert.ToString(QlmWebService.Global.activationsInProgress[guidAndComputerID]);
                        try
                        {
                            // The stored timestamp is parsed as a tick count for DateTime. If it
                            // is not a number, or is out of range, the inner catch logs a warning
                            // and tryTimeout stays false. Removal then depends only on an exact
                            // timestamp match.
                            Int64 binDate = Int64.Parse(registeredTimestamp);
                            DateTime ts = new DateTime(binDate);
                            TimeSpan interval = DateTime.Now - ts;
                            if (interval.Seconds > seconds)
                            {
                                tryTimeout = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(qlmContext,
                                Res_CatActivating, 9736,
                                QlmEventType.Warning, Res_ActivationInProgress, string.Empty,
                                String.Format("{0}, {1}_{2}", activationKey, computerID, ExceptionToString(ex)));
                        }

                        // For example, if request A registered timestamp T1 and request B, holding
                        // T2, calls here, the entry stays in place and a mismatch is logged,
                        // unless the timeout test above succeeded.
                        if (registeredTimestamp == timestamp || tryTimeout == true)
                        {
                            QlmWebService.Global.activationsInProgress.Remove(guidAndComputerID);

                            LogEvent(qlmContext,
                                Res_CatActivating, 9735,
                                QlmEventType.Information, Res_ActivationInProgress, string.Empty,
                                string.Format("{0}, {1}", activationKey, computerID));
                        }
                        else
                        {
                            LogEvent(qlmContext, Res_CatActivating, 9740,
                                QlmEventType.Error, Res_ActivationInProgress, string.Empty,
                                String.Format("{0}, {1}, '{2}' != '{3}'", activationKey, computerID, registeredTimestamp, timestamp));
                        }
                    }
                    else
                    {
                        LogEvent(qlmContext,
                            Res_CatActivating, 9745,
                            QlmEventType.Information, Res_ActivationInProgress, string.Empty,
                            String.Format("{0}, {1}", activationKey, computerID));
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Res_CatActivating, 9750,
                    QlmEventType.Error, Res_ActivationInProgress, string.Empty,
                    String.Format("{0}, {1}_{2}", activationKey, computerID, ExceptionToString(ex)));
            }
        }

        /// <summary>
        /// Decides whether this license may be activated on computerID. It returns false with an
        /// error code and message when no licenses are left for a new computer, or when the
        /// per-system activation limit is reached. For a computer that already holds this key, it
        /// also reports computerKey, clientVersion and activatingOnSameComputer.
        /// </summary>
        static private bool CheckActivationAllowed(QlmContext qlmContext,
            LicenseKeysDs.LicenseKeysRow license, int productID, int majorVersion, int minorVersion,
            string computerID, string computerName, int availableLicenses, bool incrementActivationCount, int computerType,
            DateTime activationDate,  ref string clientVersion, out bool activatingOnSameComputer, out string computerKey,
            out EServerErrorCode serverErrorCode, out string errorMessage, Brilanor.IsResult isResult)
        {
            // All out parameters are set at the start, so the early returns below leave them with
            // defined values.
            computerKey = string.Empty;
            serverErrorCode = EServerErrorCode.NoError;
            errorMessage = string.Empty;
            bool retVal = true;

            int numActivationsForLicenseKey = -1;

            string lickey = GetRowString(license, Res_Purchase);
            //see if we are activating an activation that took place already (license was already activated by this computer id)
            activatingOnSameComputer = false;
            ILicenseInfo licInfo = null;
            // A false result means no earlier activation of this key on this computer ID was found
            // in the local data. A true result fills licInfo with that earlier activation.
            if (GetMultipleActivationsKeyLicenseInfo(qlmContext, lickey, computerID, ref licInfo, ref errorMessage, majorVersion, minorVersion) == false)
            {
                // Did not found the key on the local
                LogEvent(qlmContext, Res_Activation, 5175,
                    QlmEventType.Information, Res_LicActivation,
                    string.Empty, String.Format("Checking multiple activations. No previous local Key found with key= '{0}' and computer id= '{1}' in local DB", lickey, computerID));

                // Only exactly zero available licenses refuses a new computer. Any other value,
                // including a negative one, lets the check continue.
                if (availableLicenses == 0)
                {
                    retVal = false;
                    serverErrorCode = EServerErrorCode.License_NoMoreActivations;
                    errorMessage = ResolveMessage(QlmWebService.Properties.Settings.Default.customMessage_Res_AllKeysActivated, Res_NoMoreLicensesToActivate);

                    // The refusal is written to the audit trail before the method returns.
                    WriteActivationAuditRecord(qlmContext, lickey, computerID, computerName, errorMessage,
                                               QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_NoMoreLicenses);
                    return retVal;
                }
                else
                {
                    // Otherwise the activation is allowed, and any message left by the lookup is
                    // passed to isResult as an error without changing the result.
                    if (!String.IsNullOrEmpty(errorMessage))
                    {
                        isResult.WriteError(errorMessage);
                    }
                }
            }
            else
            {
                computerKey = licInfo.ComputerKey;
                numActivationsForLicenseKey = licInfo.ActivationCount;
                // Known computer: the stored computer key and activation count are reused.
                activatingOnSameComputer = true;
                // clientVersion is a ref parameter. It is filled from the earlier activation only
                // when the caller supplied none, so a version the caller sent is kept.
                if (String.IsNullOrEmpty(clientVersion))
                {
                    clientVersion = licInfo.ClientVersion;
                }

                LogEvent(qlmContext, Res_Activation, 5180,
                    QlmEventType.Information, Res_LicActivation,
                    string.Empty, String.Format("Checking multiple activations. We are activating a Key with key= '{0}' and computer id= '{1}', found in local table", lickey, computerID));

                // The per-system limit applies only when this call will increase the activation
                // count.
                if (incrementActivationCount)
                {
                    //check if max activations per system is enabled
                    int maxActivationsPerSystem = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, QlmWebService.Properties.Settings.Default.maxActivationsPerSystem);
                    if (maxActivationsPerSystem != -1)
                    {
                        // The comparison uses >=. With a limit of 3 and 3 earlier activations, 3
                        // >= 3, so the activation is refused.
                        if (numActivationsForLicenseKey >= maxActivationsPerSystem)
                        {
                            bool onlyEnforceForVMs = GetServerProperty(qlmContext, ServerPropertyConstants.ServerPropSection_Registration, QlmWebService.Properties.Settings.Default.maxActivationsEnforcedOnVMsOnly);
                            bool isVirtualMachine = (computerType == 2);
                            // When enforcement is restricted to virtual machines, only
                            // computerType 2 is treated as one. Any other type passes even when it
                            // is over the limit.
                            if (!onlyEnforceForVMs || isVirtualMachine)
                            {
                                retVal = false;
                                serverErrorCode = EServerErrorCode.License_ExceededMaxActivationsPerSystem;
                                errorMessage = String.Format(GetResource(Res_MaximumNumberOfActivationPerSystemExceeded), maxActivationsPerSystem, numActivationsForLicenseKey);

                                // As with the no-licenses case, the refusal is audited before
                                // returning.
                                WriteActivationAuditRecord(qlmContext, lickey, computerID, computerName,errorMessage,
                                                           QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ExceededMaxActivations);
                                return retVal;
                            }
                        }
                    }
                }
            }

            // Reached when neither limit applied, so retVal is still true.
            return retVal;
        }
    }
}
