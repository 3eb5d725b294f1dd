/*
 * Records per-install usage analytics in a database table and reports each outcome through an
 * IsResult. AnalyticsUpdateInstall updates the existing row for an install ID, or inserts a new
 * one. When it updates a row whose activation key has changed, it copies the row's previous values
 * into a history table. The string-ID entry points run the license check, the EnableAnalytics
 * switch and install-ID validation, then hand an AnalyticsInfo and their own IsResult to the
 * overloads that do the database work. Those overloads only write into an element the entry point
 * has already opened and later closes in its finally block. IncrementDaysUsed runs before any
 * write that stamps new access times, and the two Refresh helpers stamp DbInfo times and raise a
 * global refresh flag.
 */
using System;
using Brilanor;
using QlmLicenseLib;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Data.Common;
using QlmServerUtils;
using QlmRestApiLogicLib.Model.DTO.Request;
using QlmRestApiLogicLib.DAL.Services;
using QlmRestApiLogicLib.Model.DTO.Response;
using QlmServerHelper;
using QlmRestApiLogicLib.Model.Database;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        #region Analytics
        /// <summary>
        /// Updates or inserts the install row keyed by analyticsInfo.InstallID and writes the
        /// outcome into isResult, which the caller must have opened. Every exception is caught and
        /// written as error 3000, so nothing propagates to the caller. analyticsInfo is changed in
        /// place: dashes are stripped from ActivationKey, and empty CustomData fields may be filled
        /// from the stored row.
        /// </summary>
        public static void AnalyticsUpdateInstall(QlmContext qlmContext, AnalyticsInfo analyticsInfo, IsResult isResult)
        {
            try
            {
                String callingMethodName = MethodBase.GetCurrentMethod().Name;

                string sError = string.Empty;
                // A failed license check returns without writing anything, so the caller's result
                // element stays empty rather than holding an error.
                if (!CheckLicense(null, out sError)) return;

                LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaVerboseInfo, QlmLicenseLib.QlmEventType.Verbose, callingMethodName, string.Empty,
                    String.Format("Preparing to update install for installID: {0}, activationKey: {1}", analyticsInfo.InstallID, analyticsInfo.ActivationKey));

                // Remove invalid characters
                if(!String.IsNullOrEmpty(analyticsInfo.ActivationKey)) analyticsInfo.ActivationKey = analyticsInfo.ActivationKey.Replace("-", "");


                CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter tAdap = new CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                tAdap.Connection.ConnectionString = GetConnectionString();
                // Only the first matching row is used; its values are read here, before the
                // update, so they still describe the install's previous state.
                CalneLio.AnalyticsInstallsDs.AnalyticsInstallsDataTable qDt = tAdap.GetInstallInfo(analyticsInfo.InstallID);

                CalneLio.AnalyticsInstallsDs.AnalyticsInstallsRow qRow = null;
                String qActivationKey = String.Empty;
                // rowCount stays null when the query returns no table, and the check below treats
                // that like zero rows, which sends the request to the insert path.
                int? rowCount = null;
                DateTime currentUTCTime;
                if (qDt != null)
                {
                    rowCount = qDt.Rows.Count;

                    if (rowCount >= 1)
                    {
                        qRow = (CalneLio.AnalyticsInstallsDs.AnalyticsInstallsRow)qDt.Rows[0];
                        // The stored key is trimmed and kept so it can be compared with the
                        // incoming key after a successful update; it stays empty when the column
                        // is null.
                        if (!qRow.IsActivationKeyNull()) qActivationKey = qRow.ActivationKey.Trim();
                    }
                }

                // One timestamp is taken so every date written for this request carries the same
                // value.
                currentUTCTime = DateTime.UtcNow;

                // Check if we should capture IP address
                string ipAddress = string.Empty;
                // The IP address is stored only when GetServerProperty reports captureIPAddress as
                // true; otherwise an empty string is written in its place.
                if(GetServerProperty(qlmContext, "captureIPAddress", true)) ipAddress = GetCallingUser(qlmContext);

                if (rowCount != null && rowCount > 0)
                {
                    // Update days used
                    // Done as soon as possible to account for users manually
                    // editing the system clock to avoid recording days used.
                    IncrementDaysUsed(qlmContext, tAdap, analyticsInfo.InstallID);

                    // Update license info first.
                    UpdateLicenseInfoFromAnalytics(qlmContext, analyticsInfo);

                    // This string is built only for the log entry below and is not what the
                    // adapter receives.
                    string updateInfo = String.Format("UpdateInstall({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}",
                        analyticsInfo.SwVersion,
                        analyticsInfo.OsVersion,
                        analyticsInfo.Trial.ToString(),
                        GetHostName(qlmContext),
                        analyticsInfo.ActivationKey,
                        analyticsInfo.ComputerID,
                        analyticsInfo.ComputerKey,
                        analyticsInfo.ProductName,
                        analyticsInfo.MajorVersion,
                        analyticsInfo.MinorVersion,
                        currentUTCTime.ToString(),
                        GetCallingUser(qlmContext),
                        analyticsInfo.InstallID
                        );
                    LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallItemInformation, QlmLicenseLib.QlmEventType.Information, callingMethodName, string.Empty, updateInfo);

                    #region Write QlmLicenseServiceRest
                    // Preserve any previously customData if customData in analtics is null
                    if (string.IsNullOrEmpty(analyticsInfo.CustomData1) && !qRow.IsCustomData1Null()) analyticsInfo.CustomData1 = qRow.CustomData1;
                    if (string.IsNullOrEmpty(analyticsInfo.CustomData2) && !qRow.IsCustomData2Null()) analyticsInfo.CustomData2 = qRow.CustomData2;
                    if (string.IsNullOrEmpty(analyticsInfo.CustomData3) && !qRow.IsCustomData3Null()) analyticsInfo.CustomData3 = qRow.CustomData3;

                    // The adapter returns the number of rows it changed; exactly one is expected,
                    // because InstallID picks out a single install.
                    Int32 result = tAdap.UpdateInstallWithCustomData(
                        ipAddress,
                        analyticsInfo.SwVersion,
                        analyticsInfo.OsVersion,
                        "" /* Country */,
                        (bool)analyticsInfo.Trial,
                        analyticsInfo.ComputerName,
                        analyticsInfo.ActivationKey,
                        analyticsInfo.ComputerID,
                        analyticsInfo.ComputerKey,
                        analyticsInfo.ProductName,
                        analyticsInfo.MajorVersion.ToString(),
                        analyticsInfo.MinorVersion.ToString(),
                        currentUTCTime,
                        analyticsInfo.CustomData1,
                        analyticsInfo.CustomData1,
                        analyticsInfo.CustomData2,
                        analyticsInfo.CustomData2,
                        analyticsInfo.CustomData3,
                        analyticsInfo.CustomData3,
                        analyticsInfo.InstallID
                        );
                    #endregion
                    // Zero changed rows and more than one changed row both count as failure,
                    // reported with code 200.
                    if (result != 1)
                    {
                        string msg = string.Format("Error updating the Install Analytics for installID {0}", analyticsInfo.InstallID);
                        isResult.WriteError(msg, 200);
                        LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallItemInformationError, QlmLicenseLib.QlmEventType.Error, callingMethodName, string.Empty, msg);
                    }
                    else
                    {
                        string msg = String.Format("Updating analytics for installID {0} was successful. Current AK: {1}, New AK: {2}", analyticsInfo.InstallID, qActivationKey, analyticsInfo.ActivationKey);
                        // On success the install ID is the main result, and the message and
                        // installid are added as extra named values.
                        isResult.WriteResult(analyticsInfo.InstallID.ToString());
                        isResult.WriteResultEx("message", msg);
                        isResult.WriteResultEx("installid", analyticsInfo.InstallID.ToString());                        

                        LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallSuccessInformation, QlmLicenseLib.QlmEventType.Verbose, callingMethodName, string.Empty, msg);

                        // Save to analytics history table
                        if (!string.IsNullOrEmpty(qActivationKey) && string.Compare(qActivationKey, analyticsInfo.ActivationKey, true) != 0)
                        {
                            // History is written only when the stored key is non-empty and
                            // differs, ignoring case, from the new key. For example, stored "ABCD"
                            // against incoming "ab-cd": the dashes were stripped to give "abcd",
                            // the case-insensitive compare finds them equal, and no history row is
                            // written.
                            msg = String.Format("Updating analytics history for installID {0} was successful. Current AK: {1}, New AK: {2}", analyticsInfo.InstallID, qActivationKey, analyticsInfo.ActivationKey);
                            LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallHistorySuccessInformation, QlmLicenseLib.QlmEventType.Verbose, callingMethodName, string.Empty, msg);

                            // This separate try means a failed history insert is only logged, and
                            // the success already written to isResult stands.
                            try
                            {
                                CalneLio.AnalyticsInstallsHistoryDsTableAdapters.AnalyticsInstallsHistoryTableAdapter tAdapIH = new CalneLio.AnalyticsInstallsHistoryDsTableAdapters.AnalyticsInstallsHistoryTableAdapter();
                                tAdapIH.Connection.ConnectionString = GetConnectionString();

                                // Every value comes from qRow, which was read before the update,
                                // so the history row records the old key and old usage figures;
                                // GetRowDateTime and GetRowString read their columns by name.
                                tAdapIH.InsertRecord(qRow.InstallID, qRow.IPAddress, qRow.SoftwareVersion, qRow.OS, qRow.Country, qRow.Trial, qRow.ComputerName, 
                                                        GetRowDateTime(qRow, "InstalledDate"), GetRowDateTime(qRow, "UninstallDate"), 
                                                        GetRowDateTime(qRow, "ExpiryDate"), qRow.ActivationKey, qRow.ComputerID, qRow.ComputerKey, 
                                                        qRow.ProductName, qRow.ProductMajorVersion, qRow.ProductMinorVersion, GetRowDateTime(qRow, "LastAccessedDate"),
                                                        qRow.DaysUsed, GetRowString(qRow, "CustomData1"), GetRowString(qRow, "CustomData2"), GetRowString(qRow, "CustomData3"), qRow.DaysUsedUpdated);
                            }
                            catch (Exception ex)
                            {
                                LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallHistoryError, QlmEventType.Error, callingMethodName, string.Empty, ex.Message);
                            }
                        }
                    } // end if

                }
                else
                {
                    // No row exists for this install ID, so a new record is inserted instead.
                    LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallNotFoundInformation, QlmLicenseLib.QlmEventType.Information, callingMethodName, string.Empty,
                        String.Format("Could not update installID {0} because it does not exist. Adding a new record.", analyticsInfo.InstallID));

                    // Starts at -1 so the request counts as failed unless the insert reports
                    // exactly one row.
                    int result = -1;
                    // The variant without custom data is chosen only when all three fields are
                    // null; an empty string in any of them selects AddInstallWithCustomData
                    // instead. Both variants pass currentUTCTime for their two date parameters.
                    if (analyticsInfo.CustomData1 == null && analyticsInfo.CustomData2 == null && analyticsInfo.CustomData3 == null)
                    {
                        result = tAdap.AddInstall(
                            analyticsInfo.InstallID,
                            ipAddress,
                            analyticsInfo.SwVersion,
                            analyticsInfo.OsVersion,
                            "" /* Country */,
                            (bool)analyticsInfo.Trial,
                            analyticsInfo.ComputerName,
                            currentUTCTime,
                            analyticsInfo.ActivationKey,
                            analyticsInfo.ComputerID,
                            analyticsInfo.ComputerKey,
                            analyticsInfo.ProductName,
                            analyticsInfo.MajorVersion.ToString(),
                            analyticsInfo.MinorVersion.ToString(),
                            currentUTCTime
                            );
                    }
                    else
                    {
                        result = tAdap.AddInstallWithCustomData(
                            analyticsInfo.InstallID,
                            ipAddress,
                            analyticsInfo.SwVersion,
                            analyticsInfo.OsVersion,
                            "" /* Country */,
                            (bool)analyticsInfo.Trial,
                            analyticsInfo.ComputerName,
                            currentUTCTime,
                            analyticsInfo.ActivationKey,
                            analyticsInfo.ComputerID,
                            analyticsInfo.ComputerKey,
                            analyticsInfo.ProductName,
                            analyticsInfo.MajorVersion.ToString(),
                            analyticsInfo.MinorVersion.ToString(),
                            currentUTCTime,
                            analyticsInfo.CustomData1,
                            analyticsInfo.CustomData2,
                            analyticsInfo.CustomData3
                            );
                    }

                    // Failure and success on this insert path are both logged under the
                    // AnaUpdateInstallNotFoundInformation event ID at Information level.
                    if (result != 1)
                    {
                        string msg = string.Format("Failed to add new installid {0}", analyticsInfo.InstallID);
                        isResult.WriteError(msg, 200);
                        LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallNotFoundInformation, QlmLicenseLib.QlmEventType.Information, callingMethodName, string.Empty, msg);
                    }
                    else
                    {
                        string msg = string.Format("Updating the Install Analytics for installID {0} was successful", analyticsInfo.InstallID);
                        isResult.WriteResult(msg);
                        LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallNotFoundInformation, QlmLicenseLib.QlmEventType.Information, callingMethodName, string.Empty, msg);
                    } // end if
                } //end if
            }
            catch (Exception exp)
            {
                // Catches anything thrown above, including from the adapters, and reports it as
                // error code 3000 before logging it.
                isResult.WriteError(exp, "Exception in AddInstall.", 3000);
                LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateInstallError, QlmLicenseLib.QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, exp.Message);
            }
        }

        /// <summary>
        /// Adds one day of use when at least 24 hours have passed since DaysUsedUpdated, and writes
        /// the new count with the current UTC time as the new baseline. It re-reads the row itself
        /// instead of using a caller's copy. At most one day is added per call: with DaysUsed 4 and
        /// a stamp 72 hours old, the row becomes 5, not 7. Exceptions are logged and swallowed, so
        /// the caller's own update still goes ahead.
        /// </summary>
        private static void IncrementDaysUsed(QlmContext qlmContext, CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter tAdap, string installID)
        {
            int daysUsed = 0;
            try
            {
                CalneLio.AnalyticsInstallsDs.AnalyticsInstallsDataTable qDt = tAdap.GetInstallInfo(installID);

                if (qDt != null && qDt.Rows.Count > 0)
                {
                    CalneLio.AnalyticsInstallsDs.AnalyticsInstallsRow qRow = (CalneLio.AnalyticsInstallsDs.AnalyticsInstallsRow)qDt.Rows[0];
                    // Defaults to now, so a row with neither DaysUsedUpdated nor LastAccessedDate
                    // gives a span near zero and only receives its first stamp.
                    DateTime lastUpdate = DateTime.UtcNow;
                    bool needsUpdating = false;
                    // A null DaysUsedUpdated means the row has never been stamped.
                    // LastAccessedDate then serves as the baseline, and needsUpdating makes sure a
                    // stamp is written even when no day is added.
                    if (qRow.IsDaysUsedUpdatedNull())
                    {
                        needsUpdating = true;
                        if (!qRow.IsLastAccessedDateNull()) lastUpdate = qRow.LastAccessedDate;
                    }
                    else
                    {
                        lastUpdate = qRow.DaysUsedUpdated;
                    }
                    // A null DaysUsed is treated as 0, so the first counted day writes 1.
                    if (!qRow.IsDaysUsedNull()) daysUsed = qRow.DaysUsed;

                    TimeSpan span = DateTime.UtcNow.Subtract(lastUpdate);
                    // Example: a stamp 30 hours old with DaysUsed 4 gives 30 >= 24, so 5 is
                    // written with a fresh stamp. At 10 hours nothing is written, so the old stamp
                    // is kept and the hours keep adding up until the next call crosses 24.
                    if (span.TotalHours >= 24)
                    {
                        daysUsed++;
                        tAdap.UpdateDaysUsed(daysUsed, DateTime.UtcNow, installID);
                    }
                    else if (needsUpdating)
                    {
                        tAdap.UpdateDaysUsed(daysUsed, DateTime.UtcNow, installID);
                    }
                }
            }
            catch (Exception exp)
            {
                string msg = string.Format("Exception updating DaysUsed (install:{0}): {1}", installID, exp.Message);
                LogEvent(qlmContext, QlmServiceName, (int)QlmEvents.AnaUpdateLastAccessedError, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, msg);
            }
        }

        /// <summary>
        /// Entry point keyed by an install ID string. It opens the "ZenvoTor" element, runs the
        /// checks, and delegates to the overload that takes AnalyticsInfo. response is always
        /// assigned in finally, whichever path returns or throws.
        /// </summary>
        public static void AnalyticsUpdateLastAccessedDate(QlmContext qlmContext, string eInstallID, out string response)
        {
            IsResult isResult = new IsResult();
            isResult.WriteStartElement("ZenvoTor");

            try
            {
                String callingMethodName = MethodBase.GetCurrentMethod().Name;
                LogEvent(qlmContext, QlmServiceName, (int)QlmEvents.AnaUpdateLastAccessedDateRequestReceived, QlmEventType.Information, callingMethodName, string.Empty, eInstallID);
                string error = string.Empty;
                // A return here still runs the finally block, so the response holds the refusal.
                if (!CheckLicense(null, out error)) { isResult.WriteError(error); return; }

                // With analytics disabled, the thrown QlmException is caught by the catch below,
                // which writes it into isResult as an error.
                if (GetServerProperty(qlmContext, "EnableAnalytics", true)==false)
                {
                    throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, isResult, QlmConstants.QLMMessage_AnalyticsDisabled);
                }

                string userIDFromToken;
                string errorMessage;

                EServerErrorCode error_code;
                // Only the failure branch acts here. On success, userIDFromToken holds the install
                // ID that is used from here on, instead of the raw eInstallID string.
                if (TryValidateInstallId(qlmContext, eInstallID, out userIDFromToken, out errorMessage, out error_code))
                {
                }
                else
                {
                    isResult.WriteError(errorMessage, (int)error_code);
                    return;
                }

                // Only InstallID is set, because the overload called next reads nothing else from
                // the AnalyticsInfo.
                AnalyticsInfo analytics = new AnalyticsInfo();
                analytics.InstallID = userIDFromToken;

                AnalyticsUpdateLastAccessedDate(qlmContext, analytics, isResult);
            }
            catch (Exception exp)
            {
                isResult.WriteError(exp, "Exception while adding install.", 3000);
                LogEvent(qlmContext, QlmServiceName, (int)QlmEvents.AnaUpdateLastAccessedDateError, QlmLicenseLib.QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, exp.Message);
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Stamps the install's last-accessed date with the current UTC time. A result other than
        /// one changed row is error 200; on success the ID and the stamped time are returned.
        /// Exceptions are written into isResult as error 3000 and are not rethrown.
        /// </summary>
        public static void AnalyticsUpdateLastAccessedDate(QlmContext qlmContext, AnalyticsInfo analytics, IsResult isResult)
        {
            try
            {
                LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateLastAccessedDateVerboseInformation, QlmLicenseLib.QlmEventType.Verbose, MethodBase.GetCurrentMethod().Name, string.Empty,
                 "Preparing to update Last Accessed Date.");

                CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter tAdap = new CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                tAdap.Connection.ConnectionString = qlmContext.ConnectionString;
                DateTime currentDateTime = DateTime.UtcNow;

                // This must run before the last-accessed update. For a row without
                // DaysUsedUpdated, IncrementDaysUsed measures from LastAccessedDate, and stamping
                // that first would make the span near zero and lose the day.
                IncrementDaysUsed(qlmContext, tAdap, analytics.InstallID);
                int result = tAdap.UpdateLastAccessedDate(currentDateTime, analytics.InstallID);

                if (result != 1)
                {
                    string msg = string.Format("Analytics failed to update last access date for install ID {0}", analytics.InstallID);
                    isResult.WriteError(msg, 200);
                }
                else
                {
                    string msg = string.Format("Updating analytics last accessed date for install ID {0} was successful.", analytics.InstallID);
                    isResult.WriteResult(msg);
                    isResult.WriteResultEx("installid", analytics.InstallID);
                    // The time is formatted on a 24-hour clock and is UTC, taken from the value
                    // written to the row.
                    isResult.WriteResultEx("lastAccessedDate", currentDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }

            }
            catch (Exception exp)
            {
                isResult.WriteError(exp, "Exception in AnalyticsUpdateLastAccessedDate.", 3000);
                LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaUpdateLastAccessedDateError, QlmLicenseLib.QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, exp.Message);
            }
        }

        /// <summary>
        /// Passes straight through to AnalyticsRemoveInstall with the same arguments and response.
        /// </summary>
        public static void RemoveInstall(QlmContext qlmContext, string eInstallID, out string response)
        {
            AnalyticsRemoveInstall(qlmContext, eInstallID, out response);
        }

        /// <summary>
        /// Same sequence as the string-ID AnalyticsUpdateLastAccessedDate: open the element, check
        /// the license, EnableAnalytics and the install ID, delegate, then close the element and
        /// set response in finally.
        /// </summary>
        public static void AnalyticsRemoveInstall(QlmContext qlmContext, string eInstallID, out string response)
        {
            IsResult isResult = new IsResult();
            isResult.WriteStartElement("ZenvoTor");

            try
            {
                string error = string.Empty;
                if (!CheckLicense(null, out error)) { isResult.WriteError(error); return; }

                if (GetServerProperty(qlmContext, "EnableAnalytics", true) == false)
                {
                    throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, isResult, QlmConstants.QLMMessage_AnalyticsDisabled);
                }

                string userIDFromToken;
                string errorMessage;

                EServerErrorCode error_code;
                // On failure the validator's message and error code go into the response, and the
                // finally block still closes the element.
                if (TryValidateInstallId(qlmContext, eInstallID, out userIDFromToken, out errorMessage, out error_code))
                {
                }
                else
                {
                    isResult.WriteError(errorMessage, (int)error_code);
                    return;
                }

                AnalyticsInfo analytics = new AnalyticsInfo();
                analytics.InstallID = userIDFromToken;

                AnalyticsRemoveInstall(qlmContext, analytics, isResult);
            }
            catch (Exception exp)
            {
                isResult.WriteError(exp, "Exception while adding install.", 3000);
                LogEvent(qlmContext, QlmServiceName, (int)QlmEvents.AnaRemoveInstallError, QlmLicenseLib.QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, exp.Message);
            }
            finally
            {
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Passes the current UTC time and the install ID to the adapter's RemoveInstall. Exactly
        /// one changed row is reported as success, and anything else as error 200. Exceptions are
        /// written into isResult as error 3000 and logged.
        /// </summary>
        public static void AnalyticsRemoveInstall(QlmContext qlmContext, AnalyticsInfo analytics, IsResult isResult)
        {
            try
            {
                CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter tAdap = new CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                tAdap.Connection.ConnectionString = qlmContext.ConnectionString;

                Int32 result = tAdap.RemoveInstall(DateTime.UtcNow, analytics.InstallID);

                if (result != 1)
                {
                    isResult.WriteError("Failed to remove install ID: " + analytics.InstallID, 200);
                }
                else
                {
                    string msg = string.Format("Removing install ID {0} was successful.", analytics.InstallID);
                    isResult.WriteResult(msg);
                    isResult.WriteResultEx("installid", analytics.InstallID);
                }

            }
            catch (Exception exp)
            {
                isResult.WriteError(exp, "Exception in AnalyticsRemoveInstall.", 3000);
                LogEvent(qlmContext, "QlmRestApi", (int)QlmEvents.AnaRemoveInstallError, QlmLicenseLib.QlmEventType.Error, "AddInstall", string.Empty, exp.Message);
            }
        }

        /// <summary>
        /// Stamps the customers' last-update time in DbInfo with the current UTC time, then sets
        /// Global.RefreshServerInfo. The flag is set only when the stamp did not throw, and any
        /// failure is silently ignored.
        /// </summary>
        internal static void RefreshCustomersLastUpdate(QlmContext qlmContext)
        {
            try
            {
                CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                dbInfoTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                dbInfoTableAdapter.SetCustomersLastUpdate(DateTime.UtcNow);

                QlmWebService.Global.RefreshServerInfo = true;
            }
            catch {/* Can't do anything if this fails.*/}
        }

        /// <summary>
        /// Same as RefreshCustomersLastUpdate but for the organizations' last-update time: the flag
        /// is raised only after the stamp succeeds, and errors are swallowed.
        /// </summary>
        internal static void RefreshOrganizationsLastUpdate(QlmContext qlmContext)
        {
            try
            {
                CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                dbInfoTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                dbInfoTableAdapter.SetOrganizationsLastUpdate(DateTime.UtcNow);

                QlmWebService.Global.RefreshServerInfo = true;
            }
            catch {/* Can't do anything if this fails.*/}
        }
        #endregion
    }
}
