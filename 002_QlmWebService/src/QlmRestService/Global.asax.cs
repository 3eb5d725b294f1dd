/*
 * Copies a license key record into the license key history table under a new activation key, and
 * writes diagnostic events about requests, hashtables and remote callers to the database event
 * log. LogContextData, LogContentHashtable, RemoteLogEvent and the error paths of
 * MigrateLicenseKey all send their entries through LogEvent. LogEvent filters each entry against
 * the bit mask in LoggingLevel, picks the calling user, and hands the entry to
 * QlmDbUtils.LogEvent, discarding any error. LoggingLevel is cached in Global.loggingLevel. It is
 * re-read from the database's DbInfo row, or from settings as a fallback, only when
 * Global.RefreshLoggingLevel is set.
 */
using System;
using System.Collections;
using System.Security;
using QlmWebService;
using QlmWebService.Model.SOAP;
using QlmWebService.Properties;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Configuration;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;

namespace QlmRestService
{
	public partial class QlmLicenseServiceRest
	{
        /// <summary>
        /// Copies a license key record from one license key to another.
        /// </summary>
        internal static bool MigrateLicenseKey(QlmContext qlmContext, string srcActivationKey, string tgtActivationKey, int orderStatus)
        {
            // Becomes true only when the history insert reports at least one row written. A
            // missing source key and any exception are rethrown rather than turned into false.
            bool validated = false;

            try
            {
                // Both adapters are created per call and used only within this method.
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                // The copy is inserted through this history adapter, so it lands in the history
                // table under tgtActivationKey. Nothing in this method modifies the source row in
                // the license keys table.
                CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter histAdapter = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                
                // Both adapters are pointed at the context's database before any query runs;
                // otherwise they keep the connection string they were created with.
                histAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Looks up the source record by its activation key.
                LicenseKeysDs.LicenseKeysDataTable licenseKeys = adapter.GetDataByActivationKey(srcActivationKey);
                
                // An empty result sends control to the else branch, which logs and throws instead
                // of returning false.
                if(licenseKeys.Count > 0)
                {
                    try
                    {
                        // Only the first matching row is copied; any further rows with the same
                        // activation key are ignored.
                        CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeys.Rows[0];

                        // Each local starts at the value that is written to the history row when
                        // the source column is null. Strings default to empty, dates to
                        // DateTime.MinValue, flags to false, and the numeric IDs and limits to the
                        // values set below.
                        string computerKey = string.Empty;
                        string computerID = string.Empty;
                        int userID = -1;
                        int productID = -1;
                        string majorVersion = string.Empty;
                        string minorVersion = string.Empty;
                        DateTime orderDate = System.DateTime.MinValue;
                        DateTime activationDate = System.DateTime.MinValue;
                        DateTime lastAccessedDate = System.DateTime.MinValue;
                        DateTime creationDate = System.DateTime.MinValue;
                        int activationCount = 0;
                        string orderID = string.Empty;
                        string comment = string.Empty;
                        DateTime maintenanceRenewalDate = System.DateTime.MinValue;
                        bool trialLicense = false;
                        int releaseCount = 0;
                        DateTime releaseDate = System.DateTime.MinValue;
                        int numLicenses = 0;
                        int availableLicenses = 0;
                        string computerName = string.Empty;
                        string clientVersion = string.Empty;
                        bool disabled = false;
                        string userData1 = string.Empty;
                        string affiliateID = string.Empty;
                        string receiptID = string.Empty;
                        string iPAddress = string.Empty;
                        bool maintenancePlanNotification = false;
                        DateTime subscriptionExpiryDate = System.DateTime.MinValue;
                        int floatingSeats = 0;
                        string floatingLicenseLocation = string.Empty;
                        string properties = string.Empty;
                        string features = string.Empty;
                        int licenseModel = 0;
                        int computerType = 0;
                        int subscriptionDuration = -1;
                        string bundleID = string.Empty;
                        string legacyKey = string.Empty;
                        // maxReleaseCount and maxReleasePeriodInDays default to -2, while userID,
                        // productID, organizationID and subscriptionDuration default to -1. These
                        // defaults reach the history row unchanged whenever the source column is
                        // null.
                        int maxReleaseCount = -2;
                        int maxReleasePeriodInDays = -2;
                        int organizationID = -1;
                        DateTime offlineExpiryDate = System.DateTime.MinValue;

                        // The columns from ComputerKey through IP_Address are each read inside
                        // their own try with an empty catch. An exception while reading one of
                        // them leaves that local at its default, and the copy continues with the
                        // next column.
                        try
                        {
                            if (licenseKeysRow.IsComputerKeyNull() == false)
                            {
                                computerKey = licenseKeysRow.ComputerKey;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsComputerIDNull() == false)
                            {
                                computerID = licenseKeysRow.ComputerID;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsUserIDNull() == false)
                            {
                                userID = licenseKeysRow.UserID;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsProductIDNull() == false)
                            {
                                productID = licenseKeysRow.ProductID;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsMajorVersionNull() == false)
                            {
                                majorVersion = licenseKeysRow.MajorVersion;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsMinorVersionNull() == false)
                            {
                                minorVersion = licenseKeysRow.MinorVersion;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsOrderDateNull() == false)
                            {
                                orderDate = licenseKeysRow.OrderDate;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsActivationDateNull() == false)
                            {
                                activationDate = licenseKeysRow.ActivationDate;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsLastAccessedDateNull() == false)
                            {
                                lastAccessedDate = licenseKeysRow.LastAccessedDate;
                            }
                        }
                        catch { }
                        
                        // When the source row has no creation date, the order date read just above
                        // is used instead. If that was also null, both end up as
                        // DateTime.MinValue, so this block must stay after the order date block.
                        try
                        {
                            if (licenseKeysRow.IsCreationDateNull() == false)
                            {
                                creationDate = licenseKeysRow.CreationDate;
                            }
                            else
                            {
                                creationDate = orderDate;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsActivationCountNull() == false)
                            {
                                activationCount = licenseKeysRow.ActivationCount;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsOrderIDNull() == false)
                            {
                                orderID = licenseKeysRow.OrderID;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsCommentNull() == false)
                            {
                                comment = licenseKeysRow.Comment;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsMaintenanceRenewalDateNull() == false)
                            {
                                maintenanceRenewalDate = licenseKeysRow.MaintenanceRenewalDate;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            // The GenericLicense column is copied into trialLicense, which
                            // InsertRow receives right after maintenanceRenewalDate.
                            if (licenseKeysRow.IsGenericLicenseNull() == false)
                            {
                                trialLicense = licenseKeysRow.GenericLicense;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsReleaseCountNull() == false)
                            {
                                releaseCount = licenseKeysRow.ReleaseCount;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsReleaseDateNull() == false)
                            {
                                releaseDate = licenseKeysRow.ReleaseDate;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsNumLicensesNull() == false)
                            {
                                numLicenses = licenseKeysRow.NumLicenses;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsAvailableLicensesNull() == false)
                            {
                                availableLicenses = licenseKeysRow.AvailableLicenses;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsComputerNameNull() == false)
                            {
                                computerName = licenseKeysRow.ComputerName;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsClientVersionNull() == false)
                            {
                                clientVersion = licenseKeysRow.ClientVersion;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsDisabledNull() == false)
                            {
                                disabled = licenseKeysRow.Disabled;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsUserData1Null() == false)
                            {
                                userData1 = licenseKeysRow.UserData1;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsAffiliateIDNull() == false)
                            {
                                affiliateID = licenseKeysRow.AffiliateID;
                            }
                        }
                        catch { }
                        
                        try
                        {
                            if (licenseKeysRow.IsReceiptIDNull() == false)
                            {
                                receiptID = licenseKeysRow.ReceiptID;
                            }
                        }
                        catch { }
                        
                        // An orderStatus of -1 from the caller means keep the source row's status;
                        // any other value overrides it. If the caller passes -1 and the source
                        // status is null, -1 itself is written.
                        if(orderStatus == -1)
                        {
                            try
                            {
                                if(licenseKeysRow.IsOrderStatusNull() == false)
                                {
                                    orderStatus = licenseKeysRow.OrderStatus;
                                }
                            }
                            catch {}
                        }
                        
                        // This is the last column read under its own try; the ones after it have
                        // no per-column guard.
                        try
                        {
                            if (licenseKeysRow.IsIP_AddressNull() == false)
                            {
                                iPAddress = licenseKeysRow.IP_Address;
                            }
                        }
                        catch { }
                        
                        // From here on an exception while reading a column skips the insert
                        // entirely. The inner catch logs it, and the outer catch logs it again
                        // before it reaches the caller.
                        if (licenseKeysRow.IsMaintenancePlanNotificationNull() == false)
                        {
                            maintenancePlanNotification = licenseKeysRow.MaintenancePlanNotification;
                        }
                        
                        if (licenseKeysRow.IsSubscriptionExpiryDateNull() == false)
                        {
                            subscriptionExpiryDate = licenseKeysRow.SubscriptionExpiryDate;
                        }
                        
                        if (licenseKeysRow.IsFloatingSeatsNull() == false)
                        {
                            floatingSeats = licenseKeysRow.FloatingSeats;
                        }
                        
                        if (licenseKeysRow.IsFloatingLicenseLocationNull() == false)
                        {
                            floatingLicenseLocation = licenseKeysRow.FloatingLicenseLocation;
                        }
                        
                        if (licenseKeysRow.IsPropertiesNull() == false)
                        {
                            properties = licenseKeysRow.Properties;
                        }
                        
                        if (licenseKeysRow.IsFeaturesNull() == false)
                        {
                            features = licenseKeysRow.Features;
                        }
                        
                        if (licenseKeysRow.IsLicenseModelNull() == false)
                        {
                            licenseModel = licenseKeysRow.LicenseModel;
                        }

                        // LicenseModel, ComputerType and the fields that follow are copied as raw
                        // values, with no translation or range check.
                        if (licenseKeysRow.IsComputerTypeNull() == false)
                        {
                            computerType = licenseKeysRow.ComputerType;
                        }
                        
                        if(licenseKeysRow.IsSubscriptionDurationNull() == false)
                        {
                            subscriptionDuration = licenseKeysRow.SubscriptionDuration;
                        }
                        
                        if (licenseKeysRow.IsBundleIDNull() == false)
                        {
                            bundleID = licenseKeysRow.BundleID;
                        }
                        
                        if (licenseKeysRow.IsLegacyKeyNull() == false)
                        {
                            legacyKey = licenseKeysRow.LegacyKey;
                        }
                        
                        if (licenseKeysRow.IsMaxReleaseCountNull() == false)
                        {
                            maxReleaseCount = licenseKeysRow.MaxReleaseCount;
                        }
                        
                        if (licenseKeysRow.IsMaxReleasePeriodInDaysNull() == false)
                        {
                            maxReleasePeriodInDays = licenseKeysRow.MaxReleasePeriodInDays;
                        }

                        // organizationID stays -1 when the source row has no organization.
                        if (licenseKeysRow.IsOrganizationIDNull() == false)
                        {
                            organizationID = licenseKeysRow.OrganizationID;
                        }

                        if (licenseKeysRow.IsOfflineExpiryDateNull() == false)
                        {
                            offlineExpiryDate = licenseKeysRow.OfflineExpiryDate;
                        }

                        // Insert the copied row with the order status passed in and the new activation key.
                        int nStatus = histAdapter.InsertRow(tgtActivationKey,
                            computerKey,
                            computerID,
                            userID,
                            productID,
                            majorVersion,
                            minorVersion,
                            orderDate,
                            activationDate,
                            lastAccessedDate,
                            creationDate,
                            activationCount,
                            orderID,
                            comment,
                            maintenanceRenewalDate,
                            trialLicense,
                            releaseCount,
                            releaseDate,
                            numLicenses,
                            availableLicenses,
                            computerName,
                            clientVersion,
                            disabled,
                            userData1,
                            affiliateID,
                            receiptID,
                            orderStatus,
                            iPAddress,
                            subscriptionDuration,
                            maintenancePlanNotification,
                            subscriptionExpiryDate,
                            floatingSeats,
                            floatingLicenseLocation,
                            properties,
                            features,
                            licenseModel,
                            computerType,
                            bundleID,
                            legacyKey,
                            maxReleaseCount,
                            maxReleasePeriodInDays,
                            organizationID,
                            offlineExpiryDate);

                        // The insert result is taken as the number of rows written. A result of
                        // one or more counts as success, and a result of zero makes the method
                        // return false without any log entry.
                        validated = nStatus >= 1;
                    }
                    catch (System.Exception ex)
                    {
                        // Errors while copying or inserting are logged with event ID 70 and
                        // rethrown. The outer catch then logs the same exception a second time
                        // with ID 65 before rethrowing it again.
                        LogEvent(qlmContext, Global.QlmServiceSource, 70, QlmEventType.Error, Global.QlmWebServiceEventCategory, string.Empty, ex.ToDetailedString());
                        throw ex;
                    }
                }
                else
                {
                    // The resource message is formatted with the source key, logged with ID 90 and
                    // thrown. The outer catch also logs it with ID 65.
                    string strOutput = String.Format(GetResource("ERROR_ACTIVATION_KEY_NOT_FOUND"), srcActivationKey);
                    LogEvent(qlmContext, Global.QlmServiceSource, 90, QlmEventType.Error, Global.QlmWebServiceEventCategory, string.Empty, strOutput);
                    throw new Exception(strOutput);
                }
            }
            catch (System.Exception ex)
            {
                // Also covers failures while building the adapters or running the lookup, so every
                // exception leaving this method has been logged here at least once.
                LogEvent(qlmContext, Global.QlmServiceSource, 65, QlmEventType.Error, Global.QlmWebServiceEventCategory, string.Empty, ex.ToDetailedString());
                throw ex;
            }
            
            // Reached only when no exception occurred, so false here means the insert wrote no
            // row.
            return validated;
        }

        /// <summary>
        /// Logs the http request for license information.
        /// </summary>
        public static void LogContextData(QlmContext qlmContext)
        {
            // Start and end markers bracket the per-key entries. The end marker is still written
            // when reading the request fails, because the catch below does not rethrow.
            LogEvent(qlmContext, Global.QlmServiceSourceAPI, 999, QlmEventType.Verbose, Global.QlmWebServiceEventCategory, string.Empty, Resources.Strings.LOG_START);
            
            HttpContext context = qlmContext.HttpContext;
            
            try
            {
                // With a null context or request, only the start and end markers are written.
                if(context != null)
                {
                    if (context.Request != null)
                    {
	                    // Holds the text of one key/value entry at a time and is overwritten for
	                    // each key.
	                    string strLog = string.Empty;

	                    // Form fields are read only when the request has a form content type; in
	                    // ASP.NET Core, reading Request.Form on other content types throws.
	                    if (context.Request.HasFormContentType)
	                    {
	                        // Keys come from QlmContext.HttpContextGetFormKeys, and a null result
	                        // skips the form section.
	                        string[] formKeys = QlmContext.HttpContextGetFormKeys(context);
	                    
	                        if (formKeys != null)
	                        {
	                            string key = string.Empty;
	                    
	                            for (int keyIndex = 0; keyIndex < formKeys.Length; ++keyIndex)
	                            {
	                                key = formKeys[keyIndex];
	                            
	                                if (string.IsNullOrEmpty(key) == false)
	                                {
	                                    // When showPasswordInLogs is false, the key equal to
	                                    // WS_QUERY_PASSWORD, compared ignoring case, is logged
	                                    // with the LOG_REQUEST_NOEVAL text instead of its value.
	                                    // Every other key, and every key when the setting is true,
	                                    // is logged with its submitted value.
	                                    if (Settings.Default.showPasswordInLogs == false && 0 == String.Compare(key, GlobalConstants.WS_QUERY_PASSWORD, true))
	                                    {
	                                        strLog = String.Format(Resources.Strings.LOG_REQUEST_KEYVAL, key, Resources.Strings.LOG_REQUEST_NOEVAL);
	                                    }
	                                    else
	                                    {
	                                        strLog = String.Format(Resources.Strings.LOG_REQUEST_KEYVAL, key, context.Request.Form[key]);
	                                    }

	                                    // Each non-empty form key produces its own Verbose event
	                                    // with ID 999 under the LOG_REQUEST_FORM category; empty
	                                    // keys are skipped.
	                                    LogEvent(qlmContext, Global.QlmServiceSourceAPI, 999, QlmEventType.Verbose, Resources.Strings.LOG_REQUEST_FORM, string.Empty, strLog);
	                                }
	                            }
	                        }
	                    }
	                    
	                    strLog = string.Empty;
	                    string[] queryKeys;
	                    
	                    // Query parameters are logged whether or not a form section was written,
	                    // as long as the context reports a query string.
	                    if (QlmContext.HttpContextGetQueryString(context) != null)
	                    {
	                        // The query section is skipped when the key list is null.
	                        queryKeys = QlmContext.HttpContextGetQueryKeys(context);
	                    
	                        if (queryKeys != null)
	                        {
	                            for (int keyIndex = 0; keyIndex < queryKeys.Length; ++keyIndex)
	                            {
	                                string key = queryKeys[keyIndex];
	                        
	                                if (string.IsNullOrEmpty(key) == false)
	                                {
	                                    // Reset for each key because the empty check below is how
	                                    // the loop knows the value was not masked. Without the
	                                    // reset, the previous key's text would stay in strLog and
	                                    // be logged again instead of this key's value.
	                                    strLog = string.Empty;

	                                    if (Settings.Default.showPasswordInLogs == false)
	                                    {
	                                        if (0 == String.Compare(key, GlobalConstants.WS_QUERY_PASSWORD, StringComparison.OrdinalIgnoreCase))
	                                        {
	                                            strLog = String.Format(Resources.Strings.LOG_REQUEST_KEYVAL, key, Resources.Strings.LOG_REQUEST_NOEVAL);
	                                        }
	                                    }
	                                        
	                                    // For example, with showPasswordInLogs false and two query
	                                    // keys, WS_QUERY_PASSWORD and another one, the password
	                                    // key is masked above and skips this branch. The other key
	                                    // leaves strLog empty and is formatted with its value from
	                                    // HttpContextGetQueryKey.
	                                    if (strLog == string.Empty)
	                                    {
	                                        strLog = String.Format(Resources.Strings.LOG_REQUEST_KEYVAL, key, QlmContext.HttpContextGetQueryKey(context, key));
	                                    }
	                        
	                                    // Query entries use event ID 998 and the LOG_REQUEST_QP
	                                    // category, which sets them apart from form entries with
	                                    // ID 999.
	                                    LogEvent(qlmContext, Global.QlmServiceSourceAPI, 998, QlmEventType.Verbose, Resources.Strings.LOG_REQUEST_QP, string.Empty, strLog);
	                                }
	                            }
	                        }
	                    }
                    }
                }
            }
            catch (Exception exLog)
            {
                // Any exception while reading the request is logged as an error with ID 997 and
                // not rethrown, so request logging does not fail the caller's operation.
                LogEvent(qlmContext, Global.QlmServiceSourceAPI, 997, QlmEventType.Error, Global.QlmWebServiceEventCategory, string.Empty, exLog.ToDetailedString());
            }
            
            LogEvent(qlmContext, Global.QlmServiceSourceAPI, 999, QlmEventType.Verbose, Global.QlmWebServiceEventCategory, string.Empty, Resources.Strings.LOG_END);
        }

        /// <summary>
        /// Logs a remote event or error to the Eventlog table in the database.
        /// </summary>
        public static void RemoteLogEvent(QlmContext qlmContext, string eSource, int eventID, QlmEventType type, string category, string details)
        {
            // ValidateRequest fills hashStr and callingAppKey through ref. hashStr then becomes
            // the source of the caller's event.
            string hashStr = string.Empty;
            string callingAppKey = string.Empty;
            QlmLicenseLib.EServerErrorCode eError;
            
            // Validate sender
            if (ValidateRequest(qlmContext, eSource, GetAdminEncryptionKey(), Global.QlmServiceSource, ref hashStr, ref callingAppKey, out eError) == false)
            {
                // A request that fails validation is dropped without a log entry, and the caller
                // is not told.
                return;
            }
            
            // Each accepted remote event is written twice: once as an Information entry with ID
            // 1600 under the service's API source, and once with the caller's event ID, type and
            // category. Both writes still pass LogEvent's level filter, so either may be dropped
            // depending on LoggingLevel.
            LogEvent(qlmContext, Global.QlmServiceSourceAPI, 1600, QlmEventType.Information, Global.QlmServiceSource, string.Empty, details);
            
            LogEvent(qlmContext, hashStr, eventID, type, category, string.Empty, details);
        }

        /// <summary>
        /// Logs each hashtable entry as a Verbose event with ID 999, then writes an Information end
        /// marker. The order follows Hashtable enumeration, not insertion order. A null table, or
        /// an exception in the middle of the loop, is logged as an error with ID 997 and stops the
        /// remaining entries, but the end marker is still written.
        /// </summary>
        public static void LogContentHashtable(QlmContext qlmContext, Hashtable hashTable)
        {
            try
            {
                foreach (DictionaryEntry de in hashTable)
                {
                    // A null value leaves nothing after the equals sign, because string
                    // concatenation treats null as empty.
                    string strOutput = de.Key + " = " + de.Value;
                    LogEvent(qlmContext, Global.QlmServiceSourceAPI, 999, QlmEventType.Verbose, Global.QlmWebServiceEventCategory, string.Empty, strOutput);
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Global.QlmServiceSourceAPI, 997, QlmEventType.Error, Resources.Strings.LOG_CONTENT_HASHTABLE, string.Empty, ex.ToDetailedString());
            }
        
            // Unlike the per-entry lines, the end marker uses the Information type, so it can pass
            // the level filter when Verbose entries are dropped.
            LogEvent(qlmContext, Global.QlmServiceSourceAPI, 999, QlmEventType.Information, Resources.Strings.LOG_CONTENT_HASHTABLE, string.Empty, Resources.Strings.LOG_END);
        }

        /// <summary>
        /// Writes an event to the database when its type is enabled by the current logging level.
        /// </summary>
        public static void LogEvent(QlmContext qlmContext, string source, int eventID, QlmEventType type, string category, string user, string details)
        {
            // The whole body sits inside a catch-all, so failures while reading the level,
            // resolving the user or writing to the database are discarded and never reach the
            // caller.
            try
            {
                // The event type's numeric value is used as a bit mask: the event is written only
                // if all of its bits are set in LoggingLevel. For example, with a level of 6
                // (binary 110), a type valued 2 passes because 6 & 2 is 2. A type valued 1 is
                // dropped because 6 & 1 is 0.
                int eventLevel = (int)type;

                // Reading LoggingLevel can trigger a database read when Global.RefreshLoggingLevel
                // is set, so the first event after a refresh request is slower.
                if ((LoggingLevel & eventLevel) != eventLevel)
                {
                    return;
                }

                // A non-empty RemoteUser on the context takes priority over the passed user.
                // Otherwise the passed user is kept, and only when that is empty does
                // GetCallingUser supply the request's identity name or IP address.
                string callingUser = user;

                if (qlmContext != null && string.IsNullOrEmpty(qlmContext.RemoteUser) == false)
                {
                    callingUser = qlmContext.RemoteUser;
                }
                else if (string.IsNullOrEmpty(callingUser))
                {
                    callingUser = GetCallingUser(qlmContext);
                }

                // The current level is passed to QlmDbUtils.LogEvent together with the event.
                QlmDbUtils.LogEvent(qlmContext, source, LoggingLevel, eventID, type, category, callingUser, details);
            }
            catch
            {
            }
        }

        internal static void WriteLogEntry(string source, int eventID, QlmEventType type, string category, string user, string details)
        {
        }

        /// <summary>
        /// Returns the cached Global.loggingLevel, reloading it first when
        /// Global.RefreshLoggingLevel is set. LogEvent reads this property on every call, but the
        /// database is queried only on the first read after the flag is raised.
        /// </summary>
        public static int LoggingLevel
        {
            get
            {
                bool retrieved = false;
                
                if (Global.RefreshLoggingLevel)
                {
                    // Read the logging level from the database.
                    QlmLicenseServiceRest.WriteLogEntry(Global.QlmServiceSource, 1955, QlmEventType.Verbose,
                                                    Global.QlmWebServiceEventCategory, string.Empty, String.Format(Resources.Strings.LOG_LEVEL));
                    
                    try
                    {
                        // A new context is built from GetConnectionString(), because a property
                        // getter has no caller's context to use.
                        QlmContext qlmContext = new QlmContext(GetConnectionString());
                        
                        CalneLio.DbInfoDs.DbInfoRow dataRow = GetDbInfo(qlmContext);
                        
                        // The database value is used only when the DbInfo row exists and its
                        // LoggingLevel column is not null; otherwise retrieved stays false.
                        if(dataRow != null)
                        {
                            if (dataRow.IsLoggingLevelNull() == false)
                            {
                                Global.loggingLevel = dataRow.LoggingLevel;
                                retrieved = true;
                            }
                        }
                        
                        QlmLicenseServiceRest.WriteLogEntry(Global.QlmServiceSource, 1970, QlmEventType.Verbose, Global.QlmWebServiceEventCategory, string.Empty, String.Format(Resources.Strings.LOG_LEVEL_AFTER, Global.loggingLevel));
                    }
                    catch (Exception e)
                    {
                        QlmLicenseServiceRest.WriteLogEntry(Global.QlmServiceSource, 1965, QlmEventType.Verbose, Global.QlmWebServiceEventCategory, string.Empty, String.Format(Resources.Strings.LOG_LEVEL_EXCEPTION, e.ToDetailedString()));
                    }
                
                    // Set to default from settings if we couldn't read from the database
                    if(retrieved == false)
                    {
                        // Falls back to the configured default when the row was missing, the
                        // column was null or the query threw.
                        QlmLicenseServiceRest.WriteLogEntry(Global.QlmServiceSource, 1975, QlmEventType.Verbose, Global.QlmWebServiceEventCategory, string.Empty, String.Format(Resources.Strings.LOG_LEVEL_DEFAULTING));
                        Global.loggingLevel = Settings.Default.loggingLevel;
                    }
                    
                    // Clearing the flag makes later reads return the cached value. Nothing in this
                    // getter raises the flag again, so a changed database level is seen only after
                    // the flag is set once more.
                    Global.RefreshLoggingLevel = false;
                    QlmDbUtils.loggingLevel = Global.loggingLevel; // the database helpers' copy, set before by a few jobs only
                }
                
                return Global.loggingLevel;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets the name of the user that called this web service method, or the remote IP address 
        /// when no name is available. This function should only be called on methods made to the web service.
        /// </summary>
        public static string GetCallingUser(QlmContext qlmContext)
        {
            // Returns the authenticated identity name when there is one, or otherwise the address
            // from GetRemoteIpAddress.
            string callingUser = string.Empty;
            
            if(qlmContext == null)
            {
                // A null context or a null HttpContext gives an empty string, which LogEvent then
                // records as the user.
                return string.Empty;
            }
            
            if(qlmContext.HttpContext == null)
            {
                return string.Empty;
            }
            
            HttpContext context = qlmContext.HttpContext;
            
            if (context != null)
            {
                // With no authenticated user, the identity name is null or empty, which triggers
                // the fallback below.
                callingUser = context.User.Identity.Name;
                
                if(string.IsNullOrEmpty(callingUser))
                {
                    // For anonymous requests, the remote IP address is recorded in the event log
                    // as the user.
                    callingUser = GetRemoteIpAddress(qlmContext);
                }
            }
            
            return callingUser;
        }
	}
}
