/*
 * Releases one computer's activation of a license key and reports the outcome as a string built
 * from the elements and results written into an IsResult object. The request arrives encrypted.
 * After the server's own license and the field name are checked, the request is decrypted with
 * either the admin key or the communication key, and the resulting key's license row drives
 * everything after that. Keys with one seat are checked against the computer stored on that row;
 * keys with several seats are checked against the computer's activation log row. Both paths can
 * refuse the release while a stored offline expiry date still lies in the future. The database is
 * then updated under a shared lock, either releasing the seat fully or only lowering an activation
 * count, and only a full release goes on to affiliate keys, release hooks and the audit trail.
 */
using System;
using QlmLicenseLib;
using QlmPublicLicenseClient4;
using QlmServerHelper;
using QlmServerUtils;
using QlmResources;
using CalneLio;
using Brilanor;
using IsUtils;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// fieldName must name the encrypted-key field, and eFieldValue carries the encrypted
        /// request. computerKey narrows the activation log lookup, but it is replaced by the stored
        /// key once a matching record is read. adminMode selects the admin key and skips the
        /// offline expiry checks. useActivationCount lets a computer with several activations lose
        /// only one of them. result is assigned in the finally block, so callers always receive it,
        /// even after an early return.
        /// </summary>
        public static void ReleaseKeyEx4(QlmContext qlmContext, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string result)
        {
            // Every result and error below is written into objIsResult. The element opened next is
            // closed only in the finally block, so it is closed even when the method returns
            // early.
            IsResult objIsResult = new IsResult();
            // Records that the caller's computer ID differs from the one stored on a single-seat
            // key.
            bool machineMismatch = false;
            try
            {
                objIsResult.WriteStartElement(QlmStringTable.ReleaseLicenseInstancesIfNeeded);
                string errMsg = string.Empty;
                // If the server's own license check fails, its message becomes the result and no
                // request is decrypted or read.
                if (!CheckLicense(objIsResult, out errMsg))
                {
                    objIsResult.WriteError(errMsg);
                    return;
                }

                // The case-insensitive compare accepts only the encrypted-key field; any other
                // field name returns error 200.
                if (string.Compare(fieldName, Qmn_Client.RetrievalField_EKEY, true) != 0)
                {
                    objIsResult.WriteError(QlmResourceHelper.GetResourceString("OnlyEkeySupported"), 200);
                    return;
                }

                string decrypted_string = string.Empty;
                string errMessage = string.Empty;
                string encryptionKey = string.Empty;
                // The admin key is used when adminMode is set or when the PROP_RELEASE_OWNERSHIP
                // server property is true. That property defaults to the
                // releaseLicenseUseAdminEncryptionKey setting, so a request encrypted with the
                // other key fails in ValidateRequest below.
                if (adminMode || GetServerProperty(qlmContext, QlmConstants.PROP_RELEASE_OWNERSHIP, QlmWebService.Properties.Settings.Default.releaseLicenseUseAdminEncryptionKey))
                    encryptionKey = GetAdminEncryptionKey();
                else
                    encryptionKey = GetCommunicationEncryptionKey();

                QlmLicenseLib.EServerErrorCode lastErrorCode;
                // ValidateRequest decrypts eFieldValue into decrypted_string. On failure, its
                // message and error code go into the result, and an error event that includes the
                // encrypted value and the computer ID is logged.
                if (!ValidateRequest(qlmContext, eFieldValue, encryptionKey, Qmn_Client.qmnAPI_ActivateLicenseKey1, ref decrypted_string, ref errMessage, out lastErrorCode))
                {
                    objIsResult.WriteError(errMessage, (int)lastErrorCode);
                    LogEvent(qlmContext, QlmStringTable.QlmSourceName, 1770, QlmLicenseLib.QlmEventType.Error,
                        "Activation Service", string.Empty, string.Format(QlmResourceHelper.GetResourceString("ActivationFailed_Template1"), eFieldValue, computerID, errMessage));
                    return;
                }

                // The decrypted text, passed through ResolveConfigValue, is the key used for every
                // lookup and update that follows.
                string activation_key = ResolveConfigValue(decrypted_string);

                // The key and computer ID are echoed into the result before any lookup, so they
                // appear even when the release is refused later.
                objIsResult.WriteResultEx("LicenseKey", activation_key);
                objIsResult.WriteResultEx("ComputerID", computerID);
                LogEvent(qlmContext, QlmStringTable.QlmSourceName, 1920, QlmLicenseLib.QlmEventType.Information, "Activation Service", string.Empty, string.Format("{0} Request from: {1}", activation_key, computerID));

                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter licenseInfoAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                QlmDbUtils.SetupAdapter(licenseInfoAdapter.Connection, GetConnectionString());
                // Only the first row of this table is used. An empty table leads to error 203 at
                // the end of the method.
                LicenseInfoDs.qryLicenseInfoDataTable licenseInfoTable = licenseInfoAdapter.GetLicenseInfo(activation_key);

                // releaseCount and availableLicenses hold the values to be written back. They
                // start from the row below and may be re-read under the lock.
                int releaseCount = 0, numLicenses = 0, availableLicenses = 0;
                int userID = -1;
                string clientVersion = string.Empty;
                string eData = string.Empty;
                int requestMajorVersion = -1, requestMinorVersion = -1;
                string licenseOwner = string.Empty;
                string adminEmail = string.Empty;
                DateTime requestDate = DateTime.Now;
                string user_data_2 = string.Empty;
                string user_data_3 = string.Empty;
                int numSeats = 0;
                int softwareProductID = 0;
                DateTime expiryDate = DateTime.MaxValue;
                int computerCount = 0;
                int numReleaseCount = 0;
                string fileLocation = string.Empty;
                string affiliateID = string.Empty;
                string computerName = string.Empty;
                DateTime activationDate = DateTime.Now;
                DateTime lastAccessedDate = DateTime.Now;
                int activationCount = 0;
                int activationInstances = 0;
                int productID = -1;
                int majorVersion = -1, minorVersion = -1;
                string IPAddress = string.Empty;
                string user_data_1 = string.Empty;
                int licenseModel = 0;
                string features = string.Empty;
                int floatingSeats = 0;
                string floatingLocation = string.Empty;
                string extendedProperties = string.Empty;
                int computerType = 0;
                int maintenanceDurationMonths = -1;
                DateTime upgradeEligibilityDate = DateTime.MinValue;
                DateTime maintenanceRenewalDate = DateTime.MinValue;
                // Keeps IsDate.MinSqlValue unless a non-admin path reads a stored offline expiry
                // date. The history row receives it through ToNullableDate.
                DateTime offlineExpiryDate = IsDate.MinSqlValue;
                string productOrderID = string.Empty;
                string receiptID = string.Empty;
                string isvProductName = string.Empty;
                // Both this server property (default true) and the caller's logRelease must be
                // true before a history row or an audit trail entry is written.
                bool logReleaseEnabled = GetServerProperty(qlmContext, "logLicenseRelease", true);

                if (licenseInfoTable.Rows.Count > 0)
                {
                    LicenseInfoDs.qryLicenseInfoRow row = (LicenseInfoDs.qryLicenseInfoRow)licenseInfoTable.Rows[0];
                    DateTime releaseDate = DateTime.Now;

                    int cumulativeReleaseCount = -1, maxClientProcesses = -1;
                    try
                    {
                        // The release counter is the stored count plus one. A null count gives 1,
                        // and a stored 4 gives 5. availableLicenses likewise adds one seat and is
                        // capped further down.
                        releaseCount = (!row.IsReleaseCountNull() ? row.ReleaseCount : 0) + 1;
                        numLicenses = row.NumLicenses;
                        availableLicenses = (row.AvailableLicenses + 1);
                        activationInstances = !row.IsActivationCountNull() ? row.ActivationCount : 0;
                        // Keys with several seats look up the activation log by computer ID, so an
                        // empty ID is refused with error 208.
                        if (numLicenses > 1) //only multi-user license key can have cumulativeCount > 1
                        {
                            if (string.IsNullOrEmpty(computerID))
                            {
                                objIsResult.WriteError(GetResource("EmptyComputerIDNotAllowed"), 208);
                                return;
                            }
                        }

                        // The two limits come from server properties and the row.
                        // CanReleaseLicense weighs them with the key and computer; a refusal
                        // returns error 212 with event 2440, and an accepted release logs its
                        // message as event 2445.
                        QlmServerUtils.QlmDbUtils.GetMaxActivationsData(GetServerPropertyMgr(qlmContext), row, out cumulativeReleaseCount, out maxClientProcesses);

                        bool bCanReleaseLicense = GetServerProperty(qlmContext, QlmConstants.PROP_RELEASE_OWNERSHIP_FOR_RELEASED_KEYS, false);
                        int releaseStatus;
                        string releaseMessage;
                        if (!QlmServerUtils.QlmDbUtils.CanReleaseLicense(qlmContext, activation_key, computerID, cumulativeReleaseCount, maxClientProcesses, bCanReleaseLicense, out releaseStatus, out releaseMessage))
                        {
                            string strReleaseMessage = string.Format(GetResource("InternalErrorReleaseFailed_Template1"), activation_key);
                            objIsResult.WriteError(strReleaseMessage, 212);
                            LogEvent(qlmContext, QlmStringTable.QlmSourceName, 2440, QlmLicenseLib.QlmEventType.Error, "Activation Service", string.Empty, strReleaseMessage);
                            return;
                        }
                        LogEvent(qlmContext, QlmStringTable.QlmSourceName, 2445, QlmLicenseLib.QlmEventType.Information, "Activation Service", string.Empty, releaseMessage);

                        if (!row.IsUserIDNull())
                            userID = row.UserID;

                        if (!row.IsClientVersionNull())
                            clientVersion = row.ClientVersion;

                        if (!row.IsProductNameNull())
                            isvProductName = row.ProductName;

                        // Example: NumLicenses 3 and AvailableLicenses 3 gives 4 after the
                        // increment, which is capped back to 3, so a release never frees more
                        // seats than the key has.
                        if (availableLicenses > numLicenses)
                        {
                            availableLicenses = numLicenses;
                        }

                        if (!row.IsAffiliateIDNull())
                            affiliateID = row.AffiliateID;

                        // licenseModel holds the numeric value of the stored model name. An
                        // unparsable name leaves it at 0. It later decides whether the key counts
                        // as a cloud license, which skips the history row and the audit trail.
                        if (!row.IsLicenseModelNull())
                        {
                            try
                            {
                                licenseModel = (int)Enum.Parse(typeof(QlmAspService.ELicenseModel), row.LicenseModel);
                            }
                            catch
                            {
                            }
                        }

                        if (!row.IsFeaturesNull())
                            features = row.Features;
                        if (!row.IsFloatingSeatsNull())
                            floatingSeats = row.FloatingSeats;
                        if (!row.IsFloatingLicenseLocationNull())
                            floatingLocation = row.FloatingLicenseLocation;
                        if (!row.IsPropertiesNull())
                            extendedProperties = row.Properties;
                        if (!row.IsSubscriptionDurationNull())
                            maintenanceDurationMonths = row.SubscriptionDuration;
                        if (!row.IsSubscriptionExpiryDateNull())
                            upgradeEligibilityDate = row.SubscriptionExpiryDate;

                        if (!row.IsMaintenanceRenewalDateNull())
                            maintenanceRenewalDate = row.MaintenanceRenewalDate;
                        if (!row.IsOrderIDNull())
                            productOrderID = row.OrderID;
                        if (!row.IsReceiptIDNull())
                            receiptID = row.ReceiptID;

                        // Product ID and versions are kept for releasing affiliate keys and for
                        // the release hooks after the update.
                        productID = row.ProductID;
                        majorVersion = QlmNumericConvert.ToInt(row.MajorVersion);
                        minorVersion = QlmNumericConvert.ToInt(row.MinorVersion);

                        // Keys with several seats keep one activation record per computer. The
                        // per-computer data and the offline expiry check come from that record
                        // instead of the key row.
                        if (numLicenses > 1)
                        {
                            try
                            {
                                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                                QlmDbUtils.SetupAdapter(activationLogAdapter.Connection, GetConnectionString());

                                ActivationLogDs.ActivationLogDataTable activationLogTable = null;
                                //If custom validation like physical activation feature is used, then we need to make additional call to get computerKey
                                if (!string.IsNullOrEmpty(computerKey))
                                    activationLogTable = activationLogAdapter.GetActivationLogInfoEx(activation_key, computerID, computerKey);
                                else
                                    activationLogTable = activationLogAdapter.GetActivationLogInfo(activation_key, computerID);

                                // The first matching log record supplies the computer's data. If
                                // there is none, error 216 is returned and nothing is updated.
                                if (activationLogTable.Rows.Count > 0)
                                {
                                    ActivationLogDs.ActivationLogRow row2 = (ActivationLogDs.ActivationLogRow)activationLogTable.Rows[0];
                                    // Admin mode skips the offline expiry check and releases
                                    // regardless of the stored date.
                                    if (!adminMode)
                                    {
                                        if (!row2.IsOfflineExpiryDateNull())
                                        {
                                            offlineExpiryDate = row2.OfflineExpiryDate;
                                            // The stored date is compared with UtcNow. Example: a
                                            // date 10 days ahead gives TotalDays 10, which is
                                            // greater than 0, so the release is refused with error
                                            // 228. A date already past gives a negative span, and
                                            // the release continues.
                                            TimeSpan expx = offlineExpiryDate - DateTime.UtcNow;
                                            if (expx.TotalDays > 0)
                                            {
                                                objIsResult.WriteError(string.Format(GetResource("LicenseHasExpired_Template3"), activation_key, computerID, offlineExpiryDate.ToString(QlmConstants.USER_DATE_FORMAT)), 228);
                                                return;
                                            }
                                        }
                                    }

                                    // The caller's computerKey is replaced by the stored one, so
                                    // the updates, history row and hooks below use the key
                                    // recorded for this activation.
                                    computerKey = GetStringField(row2, "ComputerKey");
                                    computerName = GetStringField(row2, "ComputerName");
                                    activationDate = row2.ActivationDate;
                                    lastAccessedDate = row2.LastAccessedDate;
                                    activationCount = row2.ActivationCount;

                                    if (!row2.IsIP_AddressNull())
                                        IPAddress = row2.IP_Address;

                                    if (!row2.IsUserData1Null())
                                        user_data_1 = row2.UserData1;

                                    if (!row2.IsComputerTypeNull())
                                        computerType = row2.ComputerType;

                                    // User ID and client version from the activation record
                                    // override the values taken from the key row.
                                    if (!row2.IsUserIDNull())
                                        userID = row2.UserID;
                                    if (!row2.IsClientVersionNull())
                                        clientVersion = row2.ClientVersion;
                                }
                                else
                                {
                                    objIsResult.WriteError(string.Format(GetResource("Release_Failed_No_Activation_Records_For_The_Key_Template1"), activation_key), 216);
                                    return;
                                }
                            }
                            catch (Exception ex2)
                            {
                                // Any exception while reading the activation log is logged as
                                // event 310 with its message and reported as error 3000. The
                                // method stops before any update.
                                string errStr0 = string.Format(GetResource("Release_Failed_Template1"), activation_key);
                                LogEvent(qlmContext, QlmStringTable.QlmSourceName, 310, QlmLicenseLib.QlmEventType.Error, "Activation Service", string.Empty, errStr0 + QlmMiscUtils.GetExceptionMessage(ex2));
                                objIsResult.WriteError(ex2, errStr0, 3000);
                                return;
                            }
                        }
                        else // only one license left
                        {
                            // A single-seat key holds its activation on the key row itself, so the
                            // same offline date check runs against that row. It is again skipped
                            // in admin mode.
                            if (!adminMode && !row.IsOfflineExpiryDateNull())
                            {
                                offlineExpiryDate = row.OfflineExpiryDate;
                                TimeSpan expirya = offlineExpiryDate - DateTime.UtcNow;
                                if (expirya.TotalDays > 0)
                                {
                                    objIsResult.WriteError(string.Format(GetResource("Release_Failed_License_Has_Expired_Template2"), activation_key, offlineExpiryDate.ToString(QlmConstants.USER_DATE_FORMAT)), 228);
                                    return;
                                }
                            }

                            string storedComputerID = string.Empty;
                            if (!row.IsComputerIDNull())
                                storedComputerID = row.ComputerID;

                            // An empty computer ID, or one equal to the stored ID ignoring case
                            // (for example "abc" against "ABC"), adopts the stored ID. An empty
                            // request therefore releases whichever computer holds the key.
                            if (string.IsNullOrEmpty(computerID) || string.Compare(computerID, storedComputerID, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                //use info stored in product table
                                computerID = storedComputerID;

                                // When neither the request nor the row names a computer, the key
                                // holds no activation to release, so error 216 is returned.
                                if (string.IsNullOrEmpty(computerID))
                                {
                                    objIsResult.WriteError(string.Format(GetResource("Release_Failed_Machine_Does_Not_Same_As_Template1"), activation_key), 216);
                                    return;
                                }

                                // Activation details come from the key row, with null columns
                                // falling back to an empty string, DateTime.MinValue or 0.
                                computerKey = !row.IsComputerKeyNull() ? row.ComputerKey : String.Empty;
                                computerName = !row.IsComputerNameNull() ? row.ComputerName : string.Empty;
                                activationDate = !row.IsActivationDateNull() ? row.ActivationDate : DateTime.MinValue;
                                lastAccessedDate = !row.IsLastAccessedDateNull() ? row.LastAccessedDate : DateTime.MinValue;
                                activationCount = !row.IsActivationCountNull() ? row.ActivationCount : 0;

                                if (!row.IsComputerTypeNull())
                                {
                                    try
                                    {
                                        // The stored computer type name is parsed to its enum
                                        // value. An unparsable name leaves computerType at 0.
                                        computerType = (int)Enum.Parse(typeof(QlmAspService.EComputerType), row.ComputerType);
                                    }
                                    catch
                                    {
                                    }
                                }

                                if (!row.IsUserData1Null())
                                    user_data_1 = row.UserData1;

                                if (!row.IsIP_AddressNull())
                                    IPAddress = row.IP_Address;
                            }
                            else
                            {
                                // For a different computer, error 216 is returned when the row
                                // holds no computer, and error 217 naming both IDs otherwise.
                                // Nothing is updated or logged to history.
                                machineMismatch = true;
                                if (string.IsNullOrEmpty(storedComputerID))
                                {
                                    objIsResult.WriteError(string.Format(GetResource("Release_Failed_Machine_Does_Not_Same_As_Template1"), activation_key), 216);
                                }
                                else
                                {
                                    objIsResult.WriteError(string.Format(GetResource("Release_Failed_Machine_Does_Not_Match_Template2"), computerID, row.ComputerID), 217);
                                }
                                return;
                            }
                        }

                        // On both paths the reported computer key is the stored one read above.
                        objIsResult.WriteResultEx("ComputerKey", computerKey);

                        // The history row is written only when both logging flags allow it and the
                        // key's model is not a cloud license.
                        if (logReleaseEnabled && logRelease)
                        {
                            if (!QlmLicenseLib.QlmLicense.IsLicenseModelCloudLicense((QlmAspService.ELicenseModel)licenseModel))
                            {
                                try
                                {
                                    //move from activation log to license history log
                                    DateTime orderDate = row.OrderDate;
                                    // CreationDate is preferred over OrderDate. Reading a typed
                                    // DataSet column that holds null throws, and the empty catch
                                    // then keeps OrderDate.
                                    try
                                    {
                                        orderDate = row.CreationDate;
                                    }
                                    catch
                                    {
                                    }

                                    CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter licenseKeysHistoryAdapter = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                                    QlmDbUtils.SetupAdapter(licenseKeysHistoryAdapter.Connection, GetConnectionString());
                                    // The order status defaults to Cloud_License_Released unless
                                    // the row holds a non-empty status, which
                                    // LicenseInfo.ParseOrderStatus converts.
                                    int order_status = (int)LicenseKeysOrderStatus.Cloud_License_Released;
                                    if (!row.IsOrderStatusNull())
                                    {
                                        if (!string.IsNullOrEmpty(row.OrderStatus))
                                            order_status = (int)LicenseInfo.ParseOrderStatus(row.OrderStatus);
                                    }
                                    // The history row records the key as it stood before this
                                    // release: the stored ReleaseCount and AvailableLicenses
                                    // rather than the incremented values, plus the release date
                                    // and this computer's activation details.
                                    licenseKeysHistoryAdapter.InsertActivationKey(row.ActivationKey,
                                        computerKey, computerID, userID, row.OrderDate, activationDate, lastAccessedDate, orderDate,
                                        activationCount, productOrderID, GetStringField(row, "AffiliateID"), maintenanceRenewalDate, row.GenericLicense, !row.IsReleaseCountNull() ? row.ReleaseCount : 0, releaseDate, numLicenses, row.AvailableLicenses,
                                        computerName, clientVersion, user_data_1, GetStringField(row, "UserData3"),
                                        receiptID, order_status, row.ProductID, row.MajorVersion, row.MinorVersion, !row.IsDisabledNull() && row.Disabled,
                                        upgradeEligibilityDate, IPAddress, maintenanceDurationMonths, licenseModel, features, floatingSeats, floatingLocation, extendedProperties, computerType, ToNullableDate(offlineExpiryDate));
                                }
                                catch (Exception ex2)
                                {
                                    // If the history insert fails, event 315 and error 3000 are
                                    // written, but the method does not return, so the database
                                    // release below still runs.
                                    string errStr2 = string.Format("cid: {0} ckey: {1} , cn: {2} , ad: {3} , ld: {4} , o: {5} , ac: {6} , pid: {7} , pn: {8} , pon: {9} , p {10} , oid {11} , tt: {12}",
                                        eData, computerKey, computerID, requestMajorVersion, requestMinorVersion, licenseOwner, adminEmail, requestDate, activationDate, lastAccessedDate,
                                        activationCount, user_data_2, user_data_3, numSeats, softwareProductID, expiryDate, computerCount, numReleaseCount, computerName, fileLocation);
                                    LogEvent(qlmContext, QlmStringTable.QlmSourceName, 315, QlmLicenseLib.QlmEventType.Error, "Activation Service", string.Empty, errStr2);
                                    objIsResult.WriteError(ex2, errStr2, 3000);
                                }
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        // Other exceptions in this block are logged as event 320 and reported as
                        // error 3000. Execution then leaves the catch and reaches the update
                        // below, while every explicit return above ends the method.
                        LogEvent(qlmContext, QlmStringTable.QlmSourceName, 320, QlmLicenseLib.QlmEventType.Error, "Activation Service", string.Empty, QlmMiscUtils.GetExceptionMessage(ex2));
                        objIsResult.WriteError(ex2, GetResource("InternalErrorReleaseFailed"), 3000);
                    }

                    // NoError stays the reported code for a full release. Only the paths that
                    // lower an activation count set Confirmed or Rejected, and that code is sent
                    // with the final message.
                    lastErrorCode = EServerErrorCode.NoError;
                    // True means the seat is fully released. False means only the activation count
                    // is lowered, which also ends the method right after the message is written.
                    bool allowUpdRecord = true;
                    if (machineMismatch)
                        return;

                    // The lock serializes the re-read and update steps among threads of this
                    // process that use the same lockUpdateRecord object, so two releases here
                    // cannot interleave their reads and writes.
                    lock (lockUpdateRecord)
                    {
                        CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysAdapter2 = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                        QlmDbUtils.SetupAdapter(licenseKeysAdapter2.Connection, GetConnectionString());
                        if (useActivationCount)
                        {
                            // The computer's count (on the row of a key of one seat, else in its activation log row) is
                            // lowered as it stands now, not when it was read: another release of it may have lowered it since.
                            if (numLicenses <= 1)
                            {
                                // The key row is read again. Its release count plus one and its
                                // current activation count replace the earlier values.
                                row = (LicenseInfoDs.qryLicenseInfoRow)licenseInfoAdapter.GetLicenseInfo(activation_key).Rows[0];
                                (releaseCount, activationCount) = ((!row.IsReleaseCountNull() ? row.ReleaseCount : 0) + 1, !row.IsActivationCountNull() ? row.ActivationCount : 0);
                            }
                            else
                            {
                                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogAdapter3 = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                                QlmDbUtils.SetupAdapter(activationLogAdapter3.Connection, GetConnectionString());
                                // The loop keeps the count of the last matching record. With no
                                // record, activationCount keeps the value read before the lock.
                                foreach (ActivationLogDs.ActivationLogRow row3 in activationLogAdapter3.GetActivationLogInfoEx(activation_key, computerID, computerKey).Rows)
                                    activationCount = row3.ActivationCount;
                            }
                            // Example: a count of 3 keeps the seat and writes 2 below. A count of
                            // 1 or 0 releases the seat fully.
                            if (activationCount > 1)
                            {
                                allowUpdRecord = false;
                            }
                            // Event 11195 records the count and the decision. When counts are not
                            // used (event 11196), allowUpdRecord stays true and every release is
                            // full.
                            LogEvent(qlmContext, QlmStringTable.QlmSourceName, 11195, QlmLicenseLib.QlmEventType.Information,
                                Qmn_Client.qmnAPI_ActivateLicenseKey1, string.Empty, $"Activation Count Used to ReleaseKeyEx4. LicenseKey={activation_key},ActivationCount={activationCount},allowUpdRecord={allowUpdRecord}");
                        }
                        else
                            LogEvent(qlmContext, QlmStringTable.QlmSourceName, 11196, QlmLicenseLib.QlmEventType.Information, Qmn_Client.qmnAPI_ActivateLicenseKey1, string.Empty, string.Format("Activation Count Not Used to ReleaseKeyEx4. LicenseKey={0}", activation_key));

                        if (numLicenses <= 1)
                        {
                            if (allowUpdRecord)
                            {
                                // A full single-seat release writes the release date twice, the
                                // new release count and the capped number of available seats.
                                licenseKeysAdapter2.ReleaseLicenseKey(releaseDate, releaseCount, releaseDate, availableLicenses, activation_key);
                            }
                            else
                            {
                                // Lowers the stored count by one; for example, 3 becomes 2. One or
                                // more rows affected reports Confirmed, and zero rows reports
                                // Rejected.
                                int updStat = licenseKeysAdapter2.ReleaseLicenseKeyInstance(releaseDate, releaseCount, releaseDate, activationCount - 1, activation_key);
                                if (updStat >= 1)
                                    lastErrorCode = EServerErrorCode.ActivationServiceReleaseConfirmed;
                                else
                                    lastErrorCode = EServerErrorCode.ActivationServiceReleaseRejected;
                            }
                        }
                        else
                        {
                            if (allowUpdRecord)
                            {
                                LogEvent(qlmContext, QlmStringTable.QlmSourceName, 11200, QlmLicenseLib.QlmEventType.Information, Qmn_Client.qmnAPI_ActivateLicenseKey1, string.Empty, $"Releasing Cloud License Key (Activation Count). 1: LicenseKey={activation_key},ComputerID={computerID},ComputerKey={computerKey}");
                                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogAdapterx = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                                QlmDbUtils.SetupAdapter(activationLogAdapterx.Connection, GetConnectionString());
                                // Removes this computer's activation record, matched by key,
                                // computer ID and computer key. The returned value is the number
                                // of rows affected.
                                int gstatus0 = activationLogAdapterx.ReleaseLicenseKeyFromActivationLog(activation_key, computerID, computerKey);

                                // When nothing was removed, warning 11205 is logged and the key
                                // counters are still written, using the values read before the
                                // lock.
                                if (gstatus0 <= 0)
                                    LogEvent(qlmContext, QlmStringTable.QlmSourceName, 11205, QlmLicenseLib.QlmEventType.Warning, Qmn_Client.qmnAPI_ActivateLicenseKey1, string.Empty, $"Releasing Cloud License Key (Activation Count). 2: LicenseKey={activation_key},ComputerID={computerID},ComputerKey={computerKey}");
                                else
                                {
                                    LogEvent(qlmContext, QlmStringTable.QlmSourceName, 11210, QlmLicenseLib.QlmEventType.Information, Qmn_Client.qmnAPI_ActivateLicenseKey1, string.Empty, $"Releasing Cloud License Key (Activation Count). 3: LicenseKey={activation_key},ComputerID={computerID},ComputerKey={computerKey}");
                                    // The seat freed here counts from the key's counters as they stand now, not when the row
                                    // was read: another computer's release of this key may have written them since.
                                    row = (LicenseInfoDs.qryLicenseInfoRow)licenseInfoAdapter.GetLicenseInfo(activation_key).Rows[0];
                                    (releaseCount, availableLicenses, activationInstances) = ((!row.IsReleaseCountNull() ? row.ReleaseCount : 0) + 1, Math.Min(row.AvailableLicenses + 1, numLicenses), !row.IsActivationCountNull() ? row.ActivationCount : 0);
                                }

                                // The key's activation total is reduced by this computer's count.
                                // Example: a key total of 7 with this computer's 1 writes 6. A
                                // negative result is clamped to 0.
                                int z00 = activationInstances - activationCount;
                                if (z00 < 0) z00 = 0; //workaround for legacy data
                                // Release count, release date, available seats and the reduced
                                // activation total are written to the key row in one call.
                                licenseKeysAdapter2.ReleaseMultipleActivationsLicenseKey(releaseDate, releaseCount, releaseDate, availableLicenses, z00, activation_key);
                            }
                            else
                            {
                                LogEvent(qlmContext, QlmStringTable.QlmSourceName, 11215, QlmLicenseLib.QlmEventType.Information, Qmn_Client.qmnAPI_ActivateLicenseKey1, string.Empty, $"Releasing Cloud License Key (Activation Count) by Updating With Activation Count={activationCount - 1},LicenseKey={activation_key},ComputerID={computerID},ComputerKey={computerKey}");
                                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogAdapter2;
                                activationLogAdapter2 = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                                QlmDbUtils.SetupAdapter(activationLogAdapter2.Connection, GetConnectionString());
                                // Only this computer's count in the activation log is lowered by
                                // one, and the rows affected decide Confirmed or Rejected. The
                                // key's last accessed date is updated in either case.
                                int result1718 = activationLogAdapter2.ReleaseLicenseKeyInstance(releaseDate, activationCount - 1, activation_key, computerID, computerKey);
                                if (result1718 >= 1)
                                    lastErrorCode = EServerErrorCode.ActivationServiceReleaseConfirmed;
                                else
                                    lastErrorCode = EServerErrorCode.ActivationServiceReleaseRejected;
                                licenseKeysAdapter2.UpdateLastAccessedDate(releaseDate, activation_key);
                            }
                        }
                    }

                    // The message template is the customMessage_Res_LicenseKeyReleased setting
                    // resolved by ResolveMessage, with "AddMoreLicensesMsg" as the fallback name.
                    // Its {0} receives the key and its {1} receives the computer.
                    string releaseInfo1 = ResolveMessage(QlmWebService.Properties.Settings.Default.customMessage_Res_LicenseKeyReleased, "AddMoreLicensesMsg");

                    string computerName3;
                    // When no computer name is known, the computer ID is shown in its place.
                    if (string.IsNullOrEmpty(computerName)) computerName3 = computerID;
                    else computerName3 = computerName;

                    string _result = string.Format(releaseInfo1, activation_key, computerName3);
                    // The code written with the message lets the client tell a full release
                    // (NoError) from a confirmed or rejected count change.
                    objIsResult.WriteResultEx2(_result, (int)lastErrorCode);

                    // A partial release stops here. Affiliate keys, release hooks and the audit
                    // trail follow only a full release.
                    if (!allowUpdRecord)
                        return;

                    // Affiliate keys are released using the affiliate ID, product ID and versions
                    // read from the key row, plus the computer ID and stored computer key.
                    ReleaseAffilateKey(qlmContext, affiliateID, productID, majorVersion, minorVersion, computerID, computerKey, objIsResult);

                    // The hooks receive the key row read again after the update, so they see the
                    // released state rather than the row read before it.
                    PostLicenseRowHooks(qlmContext, ELicenseEvent.license_released, "Released", licenseInfoAdapter.GetLicenseInfo(activation_key).Rows[0], majorVersion, minorVersion,
                        user_data_1, computerID, computerKey, computerName, string.Empty, string.Empty, string.Empty, objIsResult);

                    // The audit entry follows the same conditions as the history row and records
                    // the final message together with the calling user.
                    if (logReleaseEnabled && logRelease && !QlmLicense.IsLicenseModelCloudLicense((QlmAspService.ELicenseModel)licenseModel))
                    {
                        WriteAuditTrail(qlmContext, _result, GetCallingUser(qlmContext), QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.Server_License_Deactivated);
                    }
                }
                else
                {
                    // No row exists for the resolved key, so error 203 is returned and nothing is
                    // updated.
                    string errStr0 = string.Format(GetResource("ProvidedLicenseKeyNotFoundTemplate1"), activation_key);
                    objIsResult.WriteError(errStr0, 203);
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught above is logged as event 325 and reported as error
                // 3000.
                LogEvent(qlmContext, QlmStringTable.QlmSourceName, 325, QlmLicenseLib.QlmEventType.Error, "Activation Service", string.Empty, QlmMiscUtils.GetExceptionMessage(ex));
                objIsResult.WriteError(ex, string.Format(GetResource("InternalErrorReleaseFailed")), 3000);
            }
            finally
            {
                // Runs after every return, so the element is always closed and result always
                // receives the serialized output.
                objIsResult.WriteFullEndElement();
                result = objIsResult.ToString();
            }
        }
    }
}
