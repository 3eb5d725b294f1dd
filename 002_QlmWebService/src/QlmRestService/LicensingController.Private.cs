/*
 * Activates a license key for one computer. It validates the request, checks blocking rules and
 * the key's state, generates a computer key and records the activation, then writes the key and
 * customer details into the result. The request first passes guard checks (server license, PCID,
 * country, blocked computers). It then reserves the key and PCID pair with TryBeginActivation,
 * reads the key row through a table adapter and passes it to ValidateActivation and
 * ValidateLicense before the key is built. Most later failures are thrown as QlmException and
 * caught at the end. The finally block closes the fraud-detection connection and releases the
 * reservation.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;
using QlmServerUtils;
using QlmWebService.Model;
namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
{
        /// <summary>
        /// The outcome goes into isResult rather than a return value: errors through WriteError
        /// (with a numeric code where one is given) or a thrown QlmException, and success as a
        /// sequence of elements. incrementActivationCount chooses whether the stored activation
        /// count grows by one. updateComputerName chooses whether a supplied computer name may
        /// replace the stored one. enforceProductProperties is handed to
        /// CheckEnforcedProductProperties together with the key row.
        /// </summary>
        public static void _ActivateKeyForUser(QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult isResult, string activationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, IsUtils.IsBool privacyConsent, bool incrementActivationCount, string clientVersion, bool updateComputerName, string enforceProductProperties)
        {
            // Null optional strings become empty, so the log line, the string checks and the
            // database writes below never receive null for them. Email, pcid and computerName are
            // not normalized here; each is tested for null or empty where it is used.
            if (userData1 == null)
                userData1 = string.Empty;
            if (affiliateID == null)
                affiliateID = string.Empty;
            if (clientVersion == null)
                clientVersion = string.Empty;
            // Create a unique identifier for the request, in order to prevent parallel requests using the same input
            string activationID = System.DateTime.Now.Ticks.ToString();
            
            // validInput stays true unless TryBeginActivation refuses. It decides in the finally
            // block whether EndActivationInProgress runs, so a refused request leaves the
            // reservation of the request already in progress alone. It is also true on every
            // return that happens before the reservation is attempted.
            bool validInput = true;
            // Declared outside the try so the finally block can close it. It is assigned inside
            // the QlmFraudDetection constructor call and is still null if the method leaves before
            // that point.
            System.Data.Common.DbConnection fraudConnection = null;
            
            try
            {
                // Logs the inputs as received, before PCID, computer name and key are stripped or
                // resolved; only userData1, affiliateID and clientVersion have already been
                // changed from null to empty.
                LogEvent(qlmContext, "KeyActivationService", 1905, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", "", "_ActivateKeyForUser: [activationKey=" + activationKey + ", email=" + email + ", pcid=" + pcid + ", computerName=" + computerName + ", productID=" + productID + ", majorVersion=" + majorVersion + ", minorVersion=" + minorVersion + ", userData1=" + userData1 + ", affiliateID=" + affiliateID + ", computerType=" + computerType + ", qlmVersion=" + qlmVersion + "]");
                // An unsupported version is blanked rather than rejected. The blank is filled
                // after ValidateActivation, from the computer key or from the server's own
                // version, and that resolved value then chooses the computer key type.
                if (!IsSupportedVersion(qlmVersion))
                {
                    LogEvent(qlmContext, "KeyActivationService", 1906, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", "", "QLM License Manager version " + qlmVersion + " is not fully supported by current products. Any new features exposed by that version will be ignored.");
                    qlmVersion = string.Empty;
                }

                string errorMessage = "";
                // Runs before any input check, so a failing CheckLicense answers the request with
                // its message and no error code, and nothing is reserved, audited or read.
                if (!CheckLicense(isResult, out errorMessage))
                {
                    isResult.WriteError(errorMessage);
                    return;
                }

                // If the PCID contains any weird character remove it.
                if (!string.IsNullOrEmpty(pcid))
                {
                    // Stripping happens before the blank check, so a PCID made only of
                    // non-printable characters becomes empty and is refused with code 208.
                    pcid = IsUtils.IsString.StripNonPrintable(pcid);
                }

                // Check to ensure the PCID is not blank
                if (string.IsNullOrEmpty(pcid))
                {
                    // The message goes through GetResource, as do all user-facing messages here,
                    // so the text may be localized while the numeric code stays fixed.
                    isResult.WriteError(GetResource("PCID cannot be blank."), 208);
                    return;
                }

                // If the computer name contains any weird character remove it.
                if (!string.IsNullOrEmpty(computerName))
                {
                    // Unlike the PCID, an empty computer name is allowed; the stored name can take
                    // its place once the key row is read.
                    computerName = IsUtils.IsString.StripNonPrintable(computerName);
                }

                // Check Fraud Detection Next should the request be blocked because of country (i.e if country code is in list of blocked countries)
                QlmFraudDetection qlmFraudDetection = new QlmFraudDetection(qlmContext,
                                                                            String.Empty,
                                                                            QlmWebService.Properties.Settings.Default.communicationEncryptionKey,
                                                                            fraudConnection = GetConnection(qlmContext),
                                                                            GetProductMgr(qlmContext),
                                                                            GetServerPropertyMgr(qlmContext),
                                                                            LoggingLevel,
                                                                            "");
                // The country check uses the caller's IP address and reads its list from the
                // blocked_countries property of the key_activation_service section. A match writes
                // error 10, a warning and an audit record, and returns before the key is resolved
                // or reserved.
                string remoteIPAddress = GetRemoteIpAddress(qlmContext);
                if (qlmFraudDetection.IsCountryBlocked(remoteIPAddress, "key_activation_service", "blocked_countries", out errorMessage))
                {
                    isResult.WriteError(errorMessage, 10);
                    LogEvent(qlmContext, "KeyActivationService", 11045, QlmLicenseLib.QlmEventType.Warning, "Key Activation Service", "", errorMessage);
                    WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, errorMessage, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_CountryBlocked);
                    return;
                }

                // Two separate block lists are checked and both answer with error 9: first the
                // server-wide list of blocked computer IDs, then the list kept for this activation
                // key. Each uses its own event number, so the log shows which list matched.
                if (QlmOptions.IsComputerIDBlocked(qlmContext, GetServerPropertyMgr(qlmContext), pcid, LoggingLevel))
                {
                    errorMessage = string.Format(GetResource("Computer id is blocked: {0}"), pcid);
                    isResult.WriteError(errorMessage, 9);
                    LogEvent(qlmContext, "KeyActivationService", 9825, QlmLicenseLib.QlmEventType.Warning, "Key Activation Service", "", errorMessage);
                    WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, errorMessage, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ComputerBlocked);
                    return;
                }

                QlmComputerPropertyMgr qlmComputerPropertyMgr = new QlmComputerPropertyMgr(qlmContext);
                // The per-key check receives the activation key as the request sent it, because
                // resolution and stripping of the key only happen further down.
                if (qlmComputerPropertyMgr.IsComputerIDBlocked(activationKey, pcid))
                {
                    errorMessage = string.Format(GetResource("Computer id is blocked: {0}"), pcid);
                    isResult.WriteError(errorMessage, 9);
                    LogEvent(qlmContext, "KeyActivationService", 9826, QlmLicenseLib.QlmEventType.Warning, "Key Activation Service", "", errorMessage);
                    WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, errorMessage, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ComputerBlocked);
                    return;
                }

                // avkey echoes the key exactly as sent, before ResolveConfigValue and stripping,
                // so it reflects the request rather than the resolved key.
                isResult.WriteResultEx("avkey", activationKey);
                activationKey = ResolveConfigValue(activationKey);
                activationKey = IsUtils.IsString.StripNonPrintable(activationKey);
                // An empty key after resolution is reported as License_NotFound. The thrown
                // QlmException is caught at the end of the method, which logs it.
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMessage = string.Format(GetResource("Could not find the license with the following information: email={0}, pcid={1}, computerName={2}, clientVersion={3}, productID={4}, majorVersion={5}, minorVersion={6}"), email, pcid, computerName, clientVersion, productID, majorVersion, minorVersion);
                    throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_NotFound, isResult, errorMessage);
                }

                // Reserves the key and PCID pair under activationID, so a second request for the
                // same pair fails here with License_ActivationOnSameDevice_InProgress. validInput
                // is cleared before the throw so the finally block leaves the other request's
                // reservation in place.
                if (!TryBeginActivation(qlmContext, activationKey, pcid, activationID))
                {
                    errorMessage = string.Format(GetResource("License activation failed: Another activation request with same key={0} and pcid={1} is in progress."), activationKey, pcid);
                    validInput = false;
                    throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_ActivationOnSameDevice_InProgress, isResult, errorMessage);
                }

                // One adapter serves the first read of the key row, the writes made under the lock
                // and the final re-read for the hooks; it is disposed in the inner finally block.
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter ta = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                try
                {
                    // Must be set before the first query, so that every read and write of the key
                    // row goes to the database named by the context.
                    ta.Connection.ConnectionString = qlmContext.ConnectionString;

                    // Retrieve license info 
                    CalneLio.LicenseKeysDs.LicenseKeysDataTable tbl = ta.GetLicenseInfo(activationKey);
                    // No row for the resolved key ends the request with License_NotFound; nothing
                    // has been written at this point.
                    if (tbl == null || tbl.Rows.Count <= 0)
                    {
                        errorMessage = string.Format(GetResource("Could not find license key record for the activation key: {0}"), activationKey);
                        throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_NotFound, isResult, errorMessage);
                    }

                    LogEvent(qlmContext, "KeyActivationService", 8000, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "License key record found for license activation key: " + activationKey);
                    string orderID = string.Empty;
                    string receiptID = string.Empty;
                    string customerName = string.Empty;
                    string customerCompanyName = string.Empty;
                    string customerEmail = string.Empty;
                    string publicKey = string.Empty;
                    string features = string.Empty;
                    string oldComputerName = string.Empty;
                    // requestedPcid keeps the PCID as received after stripping, because
                    // ValidateActivation may change pcid by reference. The response's PCID element
                    // and the history update for multi-activation keys use this requested value.
                    string requestedPcid = pcid;
                    int[] featureArray = null;

                    DateTime expiryDate = DateTime.MinValue;
                    DateTime subscriptionRenewalDate = DateTime.MinValue;
                    bool maintenancePlanNotification = false;
                    QlmAspService.EOrderStatus OrderStatus = QlmAspService.EOrderStatus.ENone;
                    // -1 means no duration. It is filled from the row's subscription duration or
                    // the template only for non-permanent models and is passed to
                    // CreateLicenseKeyEx4 as the key's duration.
                    int maintenancePlanFlag = -1;
                    bool alreadyActive = false;
                    bool offlineActivation = false;
                    bool activationFailed = false;
                    int activationCount = incrementActivationCount ? 1 : 0;
                    int numLicenses = 0, availLicenses = 0;
                    // Only the first row is used. The fields below are read from it behind null
                    // checks, so a null column keeps the default set above.
                    var row1 = ((CalneLio.LicenseKeysDs.LicenseKeysRow)tbl.Rows[0]);

                    QlmAspService.ELicenseModel licenseModel = QlmAspService.ELicenseModel.none;
                    // The helper's own message is replaced by a fixed text, so the response does
                    // not say which product property is missing.
                    if (!CheckEnforcedProductProperties(qlmContext, enforceProductProperties, row1, out errorMessage))
                    {
                        errorMessage = GetResource("License has missing product properties.");
                        throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.ProductProperties_Error, isResult, errorMessage);
                    }

                    // Example: a stored count of 4 gives 5 when incrementActivationCount is true
                    // and stays 4 when false. This value is written only on the single-activation
                    // paths; multi-activation keys pass an increment of 1 or 0 instead.
                    if (!row1.IsActivationCountNull())
                    {
                        // When the stored count is null (a restored row), it counts from 0, as
                        // the release does: the start value above.
                        activationCount = incrementActivationCount ? (row1.ActivationCount + 1) : row1.ActivationCount;
                    }

                    // numLicenses later decides between the single-activation path (1 or less) and
                    // the multi-activation path. availLicenses is passed by reference to
                    // ValidateActivation and is read again under the lock before a new computer
                    // takes a seat.
                    numLicenses = row1.NumLicenses;
                    availLicenses = row1.AvailableLicenses;
                    // MaintenanceRenewalDate feeds expiryDate and SubscriptionExpiryDate feeds
                    // subscriptionRenewalDate. Both go to ValidateActivation, but only the
                    // subscription date drives the expiry check and the generated key's expiry
                    // below.
                    expiryDate = GetRowDateTime(row1, "MaintenanceRenewalDate");
                    subscriptionRenewalDate = GetRowDateTime(row1, "SubscriptionExpiryDate");
                    if (!row1.IsOrderStatusNull())
                    {
                        // The stored integer is cast straight to the enum; only EInProgress
                        // matters below, where together with the notification flag it starts a
                        // maintenance plan.
                        OrderStatus = (QlmAspService.EOrderStatus)row1.OrderStatus;
                    }

                    if (!row1.IsMaintenancePlanNotificationNull())
                    {
                        maintenancePlanNotification = row1.MaintenancePlanNotification;
                    }

                    if (!row1.IsOrderIDNull())
                    {
                        orderID = row1.OrderID;
                    }

                    if (!row1.IsReceiptIDNull())
                    {
                        receiptID = row1.ReceiptID;
                    }

                    if (!row1.IsFeaturesNull())
                    {
                        features = row1.Features;
                    }

                    if (!row1.IsComputerNameNull())
                    {
                        // Use the stored computer name when the request gives none or the name must not be updated
                        if (string.IsNullOrEmpty(computerName) || !updateComputerName)
                        {
                            computerName = row1.ComputerName;
                        }

                        // oldComputerName keeps the stored name whatever happened to computerName
                        // above, so the single-activation refresh can compare the two.
                        oldComputerName = row1.ComputerName;
                    }

                    // A null model leaves licenseModel at none here. After template validation, a
                    // row with a null model gets its model derived from the template instead.
                    if (!row1.IsLicenseModelNull())
                    {
                        try
                        {
                            licenseModel = (QlmAspService.ELicenseModel)row1.LicenseModel;
                        }
                        catch (Exception exdds44)
                        {
                            // A failure while reading the model is only logged; licenseModel then
                            // stays none and activation continues.
                            LogEvent(qlmContext, "KeyActivationService", 8031, QlmLicenseLib.QlmEventType.Error, "Key Activation Service", "", "Invalid license model for activation Key=" + activationKey + ". System exception=" + exdds44.ToString());
                        }
                    }

                    // MinSqlValue (what GetRowDateTime gives for an empty column) marks a missing renewal date. The check compares dates only, so
                    // a key whose renewal date is today can still be activated. It stops being
                    // activatable from the next day.
                    if (subscriptionRenewalDate != IsUtils.IsDate.MinSqlValue)
                    {
                        if (subscriptionRenewalDate.Date < System.DateTime.Now.Date)
                        {
                            errorMessage = string.Format(GetResource("Cannot activate the license with key={0} because the key expired on {1}"), activationKey, subscriptionRenewalDate.ToString("D", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat));
                            // The audit record and the expiry tag are written before the throw,
                            // because the handler at the end of the method only logs QlmException.
                            WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, errorMessage, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_Expired);
                            // Include a result tag to indicate the reason for licence expired
                            isResult.WriteResultEx("KEY_CODE_LICENSE_EXPIRED", subscriptionRenewalDate.ToString("dd MMMM yyyy"));
                            throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_Expired, isResult, errorMessage);
                        }

                    }

                    bool generic = row1.GenericLicense;
                    // Generic keys are refused with RequestBlocked_OperationDisabled unless
                    // enable_generic_keys_features is on; the default passed for that property is
                    // false.
                    if (generic == true)
                    {
                        if (GetServerProperty(qlmContext, "key_activation_service", "enable_generic_keys_features", false) == false)
                        {
                            throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.RequestBlocked_OperationDisabled, isResult, GetResource("Activation call is disabled on this service. Generic Keys are not supported now.")); 
                        }
                    }

                    // A positive OfflineTrialDays later replaces the licence count in the
                    // generated key; zero or less makes that count 1.
                    int offlineTrialDays = GetRowInt(row1, "OfflineTrialDays");
                    int customerID = -1;
                    int tmpProcKeyID = -1;
                    // The key row's UserID is the fallback customer when no email is sent or when
                    // FindUserByEmail returns -2.
                    if (!row1.IsUserIDNull())
                    {
                        tmpProcKeyID = row1.UserID;
                    }

                    if (!string.IsNullOrEmpty(email))
                    {
                        CalneLio.CustomersDs.CustomersRow custrow = null;
                        // The flag passed as checkEmail is true only when
                        // blacklist_email_only_for_sak is on and the key has more than one seat.
                        // Any result other than -2 from FindUserByEmail, including other negative
                        // values, is used as the customer ID as it stands.
                        var checkEmail = GetServerProperty(qlmContext, "key_activation_service", "blacklist_email_only_for_sak", false);
                        checkEmail = checkEmail && numLicenses > 1;
                        customerID = FindUserByEmail(email, checkEmail, ref custrow, isResult);
                        if (-2 == customerID)
                            customerID = tmpProcKeyID;
                    }
                    else
                    {
                        customerID = tmpProcKeyID;
                    }

                    LogEvent(qlmContext, "KeyActivationService", 8005, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "_ActivateKeyForUser is called with activationKey=" + activationKey + ", customerID =" + customerID + " numLicenses=" + numLicenses);
                    // A request without an affiliate inherits the key row's affiliate, so the
                    // reactivation limit below and the stored affiliate both follow the key.
                    if (string.IsNullOrEmpty(affiliateID) && !row1.IsAffiliateIDNull())
                    {
                        affiliateID = row1.AffiliateID;
                    }

                    if (!string.IsNullOrEmpty(affiliateID))
                    {
                        QlmServerUtils.QlmUserGroupMgr groups = new QlmServerUtils.QlmUserGroupMgr(qlmContext);
                        if (groups != null)
                        {
                            QlmServerUtils.QlmUserGroup affiliate = groups.DbFindAffiliate(affiliateID);
                            if (affiliate != null)
                            {
                                // The internal root affiliate is exempt from the reactivation
                                // limit.
                                if (!string.Equals(affiliate.AffiliateID, "internal_root_affiliate"))
                                {
                                    // Ensure the number of reactivations allowed for this key is not exceeded.
                                    if (affiliate.MaxReactivationsPerKey != -1L)
                                    {
                                        CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter tbl2 = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                                        // This history adapter takes its connection string from
                                        // GetConnectionString, not from the context.
                                        tbl2.Connection.ConnectionString = GetConnectionString();
                                        int? numReleases = tbl2.GetNumberOfReleasesPerActivationKey(activationKey);
                                        int numNumReleases = IsUtils.IsDBUtils.IsGetInt(ref numReleases);
                                        if (numNumReleases >= affiliate.MaxReactivationsPerKey)
                                        {
                                            // Exceeded number of releases per license key
                                            errorMessage = string.Format(GetResource("Cannot activate the license with key={0} because the number of reactivations has exceeded the maximum ({1}) allowed for this activation Key"), activationKey, affiliate.MaxReactivationsPerKey);
                                            WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, errorMessage, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ExceededMaxActivations);
                                            throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_ExceededMaxReleases, isResult, errorMessage);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    LogEvent(qlmContext, "KeyActivationService", 8010, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "Ok so far for activationKey=" + activationKey);
                    string productName = string.Empty;
                    System.DateTime actualEndOfLifeDate = DateTime.Now;
                    // GetEK returns the keys manager for the requested product version and fills
                    // productName and actualEndOfLifeDate by reference. productName is used again
                    // to configure and define the license; the end-of-life date goes only to
                    // ValidateActivation.
                    QlmServerUtils.QlmKeysManager ek = GetEK(qlmContext, productID, majorVersion, minorVersion, qlmVersion, ref productName, ref actualEndOfLifeDate);
                    // dtStart is the single timestamp for this activation: the duration-based
                    // expiry counts from it, and the row writes store it as their date values.
                    System.DateTime dtStart = System.DateTime.Now;
                    if (!activationFailed)
                    {
                        // populate customer info
                        CalneLio.CustomersDs.CustomersRow customerRow = null;
                        // When no customer is found, name, company and email stay empty and are
                        // still written to the response as empty elements.
                        if (TryGetCustomerById(qlmContext, customerID, ref customerRow))
                        {
                            customerName = GetCustomerString(customerRow, "FullName");
                            customerCompanyName = GetCustomerString(customerRow, "Company");
                            customerEmail = GetCustomerString(customerRow, "Email");
                        }

                        string remoteAddr = string.Empty;
                        // The caller's address is stored with the activation only when
                        // generateLicenseWithRemoteAddress is on (default true); otherwise an
                        // empty string is written.
                        if (GetServerProperty(qlmContext, "generateLicenseWithRemoteAddress", true))
                        {
                            remoteAddr = GetRemoteIpAddress(qlmContext);
                        }

                        bool bOk = true;
                        string sResult = string.Empty;
                        QlmLicenseLib.EServerErrorCode errorCode;
                        // ValidateActivation may change pcid, publicKey, featureArray,
                        // alreadyActive and availLicenses by reference. A false return ends the
                        // request with the error code and text it supplies. When it returns true,
                        // bOk chooses the path: true builds a new computer key, false keeps
                        // publicKey as ValidateActivation left it and only refreshes activation
                        // timestamps.
                        if (!ValidateActivation(qlmContext, row1, activationKey, productID, majorVersion, minorVersion,
                                        ek, ref publicKey, requestedPcid, ref pcid, computerName, productName,
                                        ref featureArray, subscriptionRenewalDate, expiryDate, actualEndOfLifeDate,
                                        offlineActivation, incrementActivationCount, computerType, clientVersion, licenseModel, ref alreadyActive,
                                        ref availLicenses, isResult, out sResult,
                                        out errorCode, out bOk))
                        {
                            activationFailed = true;
                            throw new QlmServerUtils.QlmException(errorCode, isResult, sResult);
                        }

                        // Comes after ValidateActivation because that call can fill publicKey,
                        // from which the engine version is then read.
                        if (string.IsNullOrEmpty(qlmVersion))
                        {
                            // Without a version parameter, try to extract the version from the computer key,
                            // then fall back to the server's version
                            if (!string.IsNullOrEmpty(publicKey))
                            {
                                qlmVersion = QlmLicenseLib.QlmLicense.GetEngineVersionFromComputerKey(licenseModel, publicKey);
                            }

                            if (string.IsNullOrEmpty(qlmVersion))
                            {
                                // The server's own version is the last fallback, so qlmVersion is
                                // set before the computer key type is chosen.
                                qlmVersion = GetServerQlmVersion(qlmContext);
                            }
                        }

                        if (bOk)
                        {
                            LogEvent(qlmContext, "KeyActivationService", 8025, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "License validation failed for Key=" + activationKey);
                            bool expiryDateUpdated = false;
                            bool maintenancePlanUpdated = false;
                            System.DateTime kfRspExpDate = new System.DateTime(0L);
                            string validationResult = string.Empty;
                            System.DateTime maintenancePlanExpiryDate = System.DateTime.MinValue;
                            // The license object is configured without a PCID. pcType depends on
                            // the model and on the resolved qlmVersion, which is why the version
                            // is settled before this point.
                            QlmLicenseLib.QlmLicense theLic = CreateConfiguredLicense(qlmContext, productID, productName, majorVersion, minorVersion, ek, string.Empty);
                            MelleVio.ELicenseType pcType = theLic.GetComputerKeyLicenseTypeFromLicenseModel(licenseModel, qlmVersion);
                            bool licenseValid;
                            // A failing template validation writes an audit record and ends with
                            // License_NotValid before any expiry, trial or seat logic runs.
                            if (!ValidateLicense(qlmContext, theLic, ek, activationKey, string.Empty, true, subscriptionRenewalDate, out licenseValid, ref validationResult))
                            {
                                WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, validationResult, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt);
                                throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_NotValid, isResult, validationResult);
                            }

                            LogEvent(qlmContext, "KeyActivationService", 8030, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "License is Ok so far for Key=" + activationKey);
                            // Permanent models skip this block, so the key is generated with
                            // kfRspExpDate at tick 0 and maintenancePlanFlag at -1.
                            if (!QlmLicenseLib.QlmLicense.IsLicenseModelPermanentLicense(licenseModel))
                            {
                                // Retrieve expiry date and duration from license info
                                kfRspExpDate = theLic.ExpiryDate;
                                // A positive subscription duration on the row wins over the
                                // template's duration; zero, negative or null falls back to
                                // theLic.Duration.
                                if ((row1.IsSubscriptionDurationNull() == false) && (row1.SubscriptionDuration > 0))
                                {
                                    maintenancePlanFlag = row1.SubscriptionDuration;
                                }
                                else
                                {
                                    maintenancePlanFlag = theLic.Duration;
                                }

                                if (row1.IsLicenseModelNull())
                                {
                                    // If no license model is specified in the record then derive it from the license template
                                    licenseModel = theLic.IsEvaluation() ? QlmAspService.ELicenseModel.trial : QlmAspService.ELicenseModel.none;
                                    LogEvent(qlmContext, "KeyActivationService", 8032, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "Overriding license model in the license key template to=" + licenseModel + " for activationKey=" + activationKey);
                                }

                                // Check if expiration date needs to be overridden due to settings
                                bool useDurationToSetExpiryDateWhenActivating = GetServerProperty(qlmContext, "key_activation_service", "useDurationToSetExpiryDateWhenActivating", QlmWebService.Properties.Settings.Default.useDurationToSetExpiryDateWhenActivating);
                                // A stored renewal date wins: it becomes the key's expiry and the
                                // duration is cleared to -1, which also skips the duration block
                                // below. Example: with a renewal date set and a duration of 30,
                                // the key carries the renewal date and no duration.
                                if (subscriptionRenewalDate != IsUtils.IsDate.MinSqlValue)
                                {
                                    kfRspExpDate = subscriptionRenewalDate;
                                    maintenancePlanFlag = -1;
                                }

                                // Needs both the property on and a positive duration. Example: a
                                // duration of 30 and a template expiry 90 days out give a date 30
                                // days after dtStart; being earlier, it replaces the template
                                // date.
                                if (useDurationToSetExpiryDateWhenActivating && maintenancePlanFlag > 0)
                                {
                                    int deltaDays = 0;
                                    System.DateTime durationExpiryDate = IsUtils.IsDate.AddDays(dtStart, maintenancePlanFlag, deltaDays);
                                    LogEvent(qlmContext, "KeyActivationService", 2050, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "Adjusting license expiry date by " + deltaDays + " day(s) to " + durationExpiryDate.ToString("D"));
                                    // Keep the original expiry date if it is earlier than the one computed from the duration
                                    if (kfRspExpDate.Year < 1900 || durationExpiryDate < kfRspExpDate)
                                    {
                                        kfRspExpDate = durationExpiryDate;
                                        expiryDateUpdated = true;
                                        // The maintenance plan date follows only when the row
                                        // already has one; the flag selects the update at the end
                                        // that writes both dates.
                                        if (!row1.IsMaintenanceRenewalDateNull())
                                        {
                                            maintenancePlanExpiryDate = kfRspExpDate;
                                            maintenancePlanUpdated = true;
                                        }
                                    }

                                    // With clearDurationWhenSettingExpiryDate on, the generated
                                    // key carries the fixed date and no duration.
                                    if (QlmWebService.Properties.Settings.Default.clearDurationWhenSettingExpiryDate)
                                    {
                                        maintenancePlanFlag = -1;
                                    }
                                }
                            }

                            // Check for Maintenance Plan Order
                            if ((!((OrderStatus != QlmAspService.EOrderStatus.EInProgress) | (maintenancePlanNotification == false)) == true))
                            {
                                int plannumDays = GetServerProperty(qlmContext, "key_activation_service", "maintenancePlanPeriodInDays", QlmWebService.Properties.Settings.Default.maintenancePlanPeriodInDays);
                                System.DateTime maintenancePlanStartDate = System.DateTime.Now;
                                maintenancePlanExpiryDate = maintenancePlanStartDate.AddDays(plannumDays);
                                maintenancePlanUpdated = true;
                            }

                            // Check trials
                            if (QlmLicenseLib.QlmLicense.IsLicenseModelTrialLicense(licenseModel))
                            {
                                // This first trial count runs before the key is generated. With
                                // enforceMaxTrialsWhenActivating off, trial keys are not counted
                                // at all, neither here nor under the lock.
                                if (GetServerProperty(qlmContext, "key_activation_service", "enforceMaxTrialsWhenActivating", QlmWebService.Properties.Settings.Default.enforceMaxTrialsWhenActivating))
                                {
                                    LogEvent(qlmContext, "KeyActivationService", 2015, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "Checking number of trials per device");
                                    if (ExceedsNumberOfTrialLicensesPerClient(qlmContext, activationKey, pcid, computerName, productID, out validationResult))
                                    {
                                        WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, validationResult, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ExceededTrials);
                                        throw new QlmServerUtils.QlmException(QlmLicenseLib.EServerErrorCode.License_ExceededNumberOfTrialLicensesPerClient, isResult, validationResult);
                                    }

                                }
                                else
                                {
                                    LogEvent(qlmContext, "KeyActivationService", 2025, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "Enforcing max trials when activating is turned off");
                                }

                            }
                            else
                            {
                                LogEvent(qlmContext, "KeyActivationService", 2020, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "This key is not a trial. Checking not required");
                            }

                            LogEvent(qlmContext, "KeyActivationService", 1260, QlmLicenseLib.QlmEventType.Information, "Key Activation Service", "", "new license key response publicKey=" + theLic.PublicKey + ", endOfLifeDate=" + kfRspExpDate.ToString());
                            // Right before key generation, the product is defined again with the
                            // keys manager's encryption key and the version is set to the resolved
                            // qlmVersion. When the keys manager holds an ECC private key, that
                            // pair replaces the license's keys.
                            theLic.DefineProduct(productID, productName, majorVersion, minorVersion, ek.EncryptionKey, String.Empty);
                            theLic.Version = qlmVersion;
                            if (!string.IsNullOrEmpty(ek.EccKey.Prk))
                            {
                                theLic.PrivateKey = ek.EccKey.Prk;
                                theLic.PublicKey = ek.EccKey.Puk;
                            }

                            // The count put into the key is offlineTrialDays when positive,
                            // otherwise 1, whatever numLicenses holds. Example: OfflineTrialDays
                            // 14 gives 14; 0 gives 1.
                            int licenses = numLicenses;
                            if (offlineTrialDays > 0)
                            {
                                licenses = offlineTrialDays;
                            }
                            else
                            {
                                licenses = 1;
                            }

                            // The row's feature string replaces any array ValidateActivation
                            // returned; the same string is echoed in the RESPONSEKEY element.
                            featureArray = theLic.ConvertFeaturesToArray(features);
                            // A generic key is built as PermanentGeneric with an empty PCID, so it
                            // is not bound to this computer. The property is read again here; if
                            // it is off, publicKey keeps the value ValidateActivation gave.
                            if (generic == true)
                            {
                                if (GetServerProperty(qlmContext, "key_activation_service", "enable_generic_keys_features", false) == true)
                                {
                                    theLic.AllowGenericKeys = true;
                                    publicKey = theLic.CreateLicenseKeyEx4(kfRspExpDate, maintenancePlanFlag, licenses, MelleVio.ELicenseType.PermanentGeneric, "", featureArray);
                                    LogEvent(qlmContext, "KeyActivationService", 9845, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "Generating generic license key based on activation template:" + publicKey);
                                }
                                else
                                {
                                    LogEvent(qlmContext, "KeyActivationService", 9846, QlmLicenseLib.QlmEventType.Warning, "KeyActivationService", string.Empty, "Generic Key support is disabled.");
                                }
                            }
                            else
                            {
                                LogEvent(qlmContext, "KeyActivationService", 9850, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "Generating computer key for cloud desktop/activationKey=" + activationKey);
                                // A non-generic key is bound to pcid, which may be the value
                                // ValidateActivation substituted, with the key type derived from
                                // the license model.
                                publicKey = theLic.CreateLicenseKeyEx4(kfRspExpDate, maintenancePlanFlag, licenses, pcType, pcid, featureArray);
                                LogEvent(qlmContext, "KeyActivationService", 9855, QlmLicenseLib.QlmEventType.Information, "KeyActivationService", string.Empty, "Generating computer key for cloud desktop/computerKey=" + publicKey);
                            }

                            try
                            {
                                // The trial recount, the seat re-read and consumption, and all row
                                // writes happen while lockUpdateRecord is held. Callers in this
                                // process that lock the same object therefore cannot interleave
                                // between reading and writing seats.
                                lock (lockUpdateRecord)
                                {
                                    // A trial is counted again now: another key's trial may have been activated on this computer since the count above.
                                    if (QlmLicenseLib.QlmLicense.IsLicenseModelTrialLicense(licenseModel) && GetServerProperty(qlmContext, "key_activation_service", "enforceMaxTrialsWhenActivating", QlmWebService.Properties.Settings.Default.enforceMaxTrialsWhenActivating)
                                        && ExceedsNumberOfTrialLicensesPerClient(qlmContext, activationKey, pcid, computerName, productID, out validationResult))
                                    {
                                        WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, validationResult, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ExceededTrials);
                                        // Here the error is written directly and the method
                                        // returns instead of throwing. The finally blocks still
                                        // release the lock, dispose the adapter and end the
                                        // reservation.
                                        isResult.WriteError(validationResult, (int)QlmLicenseLib.EServerErrorCode.License_ExceededNumberOfTrialLicensesPerClient);
                                        return;
                                    }
                                    // A new computer takes its seat from the seats left now, not when the row was read:
                                    // another computer's activation of this key may have taken one since.
                                    if (!alreadyActive)
                                    {
                                        // TryConsumeAvailableLicense receives the fresh count by
                                        // reference and may change it. When it returns false,
                                        // nothing is written for this computer and no success
                                        // response follows.
                                        availLicenses = ((CalneLio.LicenseKeysDs.LicenseKeysRow)ta.GetLicenseInfo(activationKey).Rows[0]).AvailableLicenses;
                                        if (!TryConsumeAvailableLicense(qlmContext, activationKey, pcid, computerName, isResult, ref availLicenses))
                                            return;
                                    }

                                    // A key with one seat or fewer stores its activation on the
                                    // key row itself, using the user-data variant only when
                                    // userData1 is non-empty. The activation count written is the
                                    // one derived from the stored count.
                                    if (numLicenses <= 1)
                                    {
                                        if (string.IsNullOrEmpty(userData1))
                                            ta.ActivateOneLicense(publicKey, pcid, computerName, activationCount, availLicenses, customerID, affiliateID, dtStart, dtStart, remoteAddr, computerType, majorVersion, minorVersion, clientVersion, activationKey);
                                        else
                                            ta.ActivateOneLicenseWithUserData(publicKey, pcid, computerName, activationCount, availLicenses, customerID, userData1, affiliateID, dtStart, dtStart, remoteAddr, computerType, majorVersion, minorVersion, clientVersion, activationKey);
                                    }
                                    else
                                    {
                                        // Multi-activation keys keep a separate record per
                                        // computer: an already active computer has its record
                                        // updated and a new one gets a new record. A false return
                                        // sets activationFailed, which suppresses the success
                                        // response and the hooks.
                                        int incrementValue = incrementActivationCount ? 1 : 0;
                                        if (alreadyActive)
                                        {
                                            activationFailed = !UpdateMultipleActivationsKeyLicenseInfo(qlmContext, activationKey, pcid, publicKey, userData1, incrementValue, remoteAddr, computerType, privacyConsent, clientVersion, customerID);
                                        }
                                        else
                                        {
                                            activationFailed = !ActivateMultipleActivationsKeyLicense(qlmContext, activationKey, pcid, publicKey, computerName, userData1, remoteAddr, computerType, privacyConsent, clientVersion, customerID, incrementValue);
                                        }
                                        // update the main key table once the computer's record is written: a record the store refuses throws and takes no seat
                                        ta.UpdateActivationInfo(0, availLicenses, dtStart, dtStart, tmpProcKeyID, majorVersion, minorVersion, activationKey);
                                    }

                                    // A duration-based expiry updates the subscription date,
                                    // together with the maintenance date when
                                    // maintenancePlanUpdated is set, and then both receive
                                    // kfRspExpDate. Without an expiry change, a maintenance plan
                                    // started by an in-progress order writes its own computed
                                    // expiry date.
                                    if (expiryDateUpdated == true)
                                    {
                                        if (maintenancePlanUpdated)
                                        {
                                            ta.UpdateSubscriptionAndMPExpiryDates(kfRspExpDate, kfRspExpDate, dtStart, activationKey);
                                        }
                                        else
                                        {
                                            ta.UpdateSubscriptionExpiryDate(kfRspExpDate, dtStart, activationKey);
                                        }

                                    }
                                    else
                                    {
                                        if (maintenancePlanUpdated)
                                        {
                                            ta.UpdateMaintenancePlanOnActivation(dtStart, maintenancePlanExpiryDate, 2, false, activationKey);
                                        }
                                    }
                                }
                            }
                            catch (Exception exc55)
                            {
                                errorMessage = string.Format(GetResource("License activation failed for key={0} for others clients. Exception: {1}"), activationKey, exc55.ToString());
                                isResult.WriteError(errorMessage, 3000);
                                activationFailed = true;
                                LogEvent(qlmContext, "KeyActivationService", 235, QlmLicenseLib.QlmEventType.Error, "Key Activation Service", "", errorMessage);
                            }
                        }
                        else
                        {
                            // With bOk false no key is generated. A multi-activation key refreshes
                            // the computer's history entry, under the PCID as requested, and the
                            // key's timestamp; a single-activation key refreshes its own row.
                            if (numLicenses > 1)
                            {
                                // Update License Key (history) Table setting  active and date to today
                                UpdateActivationLogEntry(qlmContext, activationKey, publicKey, requestedPcid, computerName, incrementActivationCount == true ? 1 : 0, remoteAddr, clientVersion, updateComputerName);
                                
                                ta.UpdateActivationTimestampForMAK(0, dtStart, dtStart, activationKey);
                            }
                            else
                            {
                                // Keep the stored computer name unless it may be updated
                                if (!string.IsNullOrEmpty(oldComputerName))
                                {
                                    // A different requested name replaces the stored one only when
                                    // updateComputerName is true; otherwise the stored name is
                                    // written back.
                                    if (!string.Equals(computerName, oldComputerName))
                                    {
                                        if (!updateComputerName)
                                        {
                                            computerName = oldComputerName;
                                        }
                                    }
                                }

                                // On a single-activation key the stored activation count is
                                // written back. It changes only when an increment was requested
                                // (a null stored count counts from 0).
                                ta.UpdateActivationTimestampForSAK(activationCount, dtStart, dtStart, remoteAddr, clientVersion, computerName, activationKey);
                            }
                        }
                    }

                    // The success response is written only when every step above completed.
                    // ORDERID and RECEIPTID are included only when they are set, and the
                    // licence-activated hooks run last, with the key row as the activation left it.
                    if (!activationFailed)
                    {
                        // The key element carries publicKey, which on the bOk-false path is the
                        // key ValidateActivation returned rather than a newly generated one.
                        isResult.WriteStartElement("pckey");
                        {
                            isResult.WriteString(publicKey);
                        }

                        isResult.WriteFullEndElement();
                        // PCID echoes the requested value even when ValidateActivation changed
                        // pcid.
                        isResult.WriteStartElement("PCID");
                        {
                            isResult.WriteString(requestedPcid);
                        }

                        isResult.WriteFullEndElement();
                        isResult.WriteStartElement("COMPUTERNAME");
                        {
                            isResult.WriteString(computerName);
                        }

                        isResult.WriteFullEndElement();
                        isResult.WriteStartElement("RESPONSEKEY");
                        {
                            isResult.WriteString(features);
                        }

                        isResult.WriteFullEndElement();
                        isResult.WriteStartElement("userFullName");
                        {
                            isResult.WriteString(customerName);
                        }

                        isResult.WriteFullEndElement();
                        isResult.WriteStartElement("userCompany");
                        {
                            isResult.WriteString(customerCompanyName);
                        }

                        isResult.WriteFullEndElement();
                        isResult.WriteStartElement("userEmail");
                        {
                            isResult.WriteString(customerEmail);
                        }

                        isResult.WriteFullEndElement();
                        if (!string.IsNullOrEmpty(orderID))
                        {
                            isResult.WriteStartElement("ORDERID");
                            isResult.WriteString(orderID);
                            isResult.WriteFullEndElement();
                        }

                        if (!string.IsNullOrEmpty(receiptID))
                        {
                            isResult.WriteStartElement("RECEIPTID");
                            isResult.WriteString(receiptID);
                            isResult.WriteFullEndElement();
                        }

                        // LICENSEMODEL can differ from the stored column: for a row with a null
                        // model it is the value derived from the template, trial or none.
                        isResult.WriteStartElement("LICENSEMODEL");
                        isResult.WriteString(licenseModel.ToString());
                        isResult.WriteFullEndElement();
                        // The hooks get a fresh read of the key row, so they see the seat count
                        // and dates just written. The pcid passed here is the possibly substituted
                        // value, unlike the PCID element.
                        PostLicenseRowHooks(qlmContext, QlmAspService.ELicenseEvent.license_activated, "License activated", ta.GetLicenseInfo(activationKey).Rows[0], majorVersion, minorVersion, userData1, pcid, publicKey, computerName, customerName, customerEmail, customerCompanyName, null);
                    }
                }
                finally
                {
                    // Runs on every exit from the inner block, including the returns made inside
                    // the lock.
                    if (null != ta)
                    {
                        ta.Dispose();
                    }
                }
                return;
            }
            catch (QlmServerUtils.QlmException qse)
            {
                // QlmException is only logged here; this handler adds nothing to isResult, and the
                // exception was constructed with isResult where it was thrown.
                string szMsg = string.Format(GetResource("License activation failed for key={0}. System exception: {1}"), activationKey, qse.ToString());
                LogEvent(qlmContext, "KeyActivationService", 244, QlmLicenseLib.QlmEventType.Error, "Key Activation Service", "", szMsg);
                return;
            }
            catch (Exception exc60)
            {
                // Other exceptions, including ones raised by the guard checks before the adapter
                // exists, answer with error 3000 carrying the full exception text, and are logged.
                string szMsg = string.Format(GetResource("License activation failed for key={0}. System exception: {1}"), activationKey, exc60.ToString());
                isResult.WriteError(szMsg, 3000);
                LogEvent(qlmContext, "KeyActivationService", 245, QlmLicenseLib.QlmEventType.Error, "Key Activation Service", "", szMsg);
                return;
            }
            finally
            {
                // Runs on every exit; fraudConnection is still null when the method left before
                // the fraud check was built.
                ZallaTra.ZallaTraFactory.CloseConnection(fraudConnection);
                if (validInput)
                {
                    // Ends the reservation with the same activationID passed to
                    // TryBeginActivation. It also runs when the method returned before
                    // TryBeginActivation was called.
                    EndActivationInProgress(qlmContext, activationKey, pcid, activationID);
                }
            }
        }
    }
}
