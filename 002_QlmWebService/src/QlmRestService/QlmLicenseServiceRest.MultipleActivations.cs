/*
 * Validates activation keys for multiple-activation licenses and records activations in the
 * database. ValidateLicenseStatus runs the license check, and when a key fails as invalid it
 * retries with each previous ECC public key. CheckActivationKeyLicense builds a configured license
 * and calls ValidateLicenseStatus. It turns the resulting status into an error code, a message,
 * and the differentVersion, expiredLicense and newLicenseModel flags, returning false to reject
 * the key. TryConsumeAvailableLicense counts down a caller-held license total, and the three
 * table-adapter methods write activation log and attempt rows. Each table-adapter method logs a
 * database failure and rethrows it as a new exception carrying the message.
 */
using System;
using System.Data;
using System.Linq;
using QlmWebService.Properties;
using QlmWebService;

using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.ServiceModel.Channels;
using System.Security.Cryptography;
using QlmWebService.QlmTransactions;
using QlmServerUtils;
using QlmLicenseLib;
using CalneLio;
using Brilanor;


namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns the validation status and sets returnMsg from the first pass, unless a previous
        /// key is accepted. The skipWrites and skipExpiryValidation arguments apply only to the
        /// first pass; every retry passes true for both.
        /// </summary>
        private static int ValidateLicenseStatus(QlmServerHelper.QlmContext qlmContext, QlmLicense license, QlmKeysManager keyMgr, string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation, out string returnMsg)
        {
            // Holds the message from each retry; it is copied into returnMsg only for the retry
            // that is accepted.
            string returnMsg2;
            returnMsg = license.ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            int status = (int)license.GetStatus();
            //This may be due to a previous ecc key. Check if we have any previous ecc key and retry the checkLicense.
            if (IsUtils.IsMiscPT.IsTrue(status, (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_KEY_INVALID) && keyMgr.PreviousEccKeys.Count > 0)
            {
                LogEvent(qlmContext, "#565649", 10000, QlmLicenseLib.QlmEventType.Information, "#564947",
                                        String.Empty, "#027001" + licenseKey + "\r\nBecause the public key caching setting is to reload the public key at every request, we automatically reload previous public keys; MaxPreviousKeys=" + keyMgr.PreviousEccKeys.Count + ".");

                // The configured public key is saved so the license object goes back to it after
                // the retries, whether a key is accepted, none is, or a retry throws.
                string savePublicKey = license.PublicKey;
                try
                {
                    // Keys are tried in collection order, and the first accepted key stops the
                    // loop. If none is accepted, status is left as the last retry's status rather
                    // than the first pass's, while returnMsg keeps the first pass's text.
                    foreach (QlmKeyPair keyPair in keyMgr.PreviousEccKeys)
                    {
                        license.PublicKey = keyPair.Puk;
                        returnMsg2 = license.ValidateLicenseEx2(licenseKey, computerID, true, true);
                        status = (int)license.GetStatus();
                        // A retry is accepted when none of these four flags is set. A status
                        // carrying only, say, an expiry flag still counts as a match.
                        if (!IsUtils.IsMiscPT.IsTrue(status, (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_KEY_INVALID) &&
                            !IsUtils.IsMiscPT.IsTrue(status, (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_LICENSE_NOT_LISTED) &&
                            !IsUtils.IsMiscPT.IsTrue(status, (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_KEY_EXPIRES_AFTER_RELEASE_DATE) &&
                            !IsUtils.IsMiscPT.IsTrue(status, (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_MAINTENANCE_RENEWAL_AFTER_RELEASE_DATE))
                        {
                            // A key that validates under an older public key is reported as a
                            // wrong-version key. This sends CheckActivationKeyLicense into its
                            // version-comparison branch instead of rejecting the key as invalid.
                            status = (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_WRONG_VERSION;
                            returnMsg = returnMsg2;
                            LogEvent(qlmContext,
                                     "#565649",
                                     10005,
                                     QlmLicenseLib.QlmEventType.Information,
                                     "#564947",
                                     String.Empty,
                                     "#027003" + licenseKey);
                            break;
                        }
                    }
                }
                catch (System.Exception exc)
                {
                    //System Erros
                }
                //reassign license pblic key
                license.PublicKey = savePublicKey;
            }
            // The public key has already been restored at this point, so later calls on the
            // license, such as GetFeatures, run against the configured key.
            return status;
        }

        /// <summary>
        /// Returns false when the key is rejected, with errCode and errorMessage set. Returns true
        /// when the key is accepted, even if differentVersion or newLicenseModel was set along the
        /// way. An exception also gives false, with errCode set to UnknownError.
        /// </summary>
        internal static bool CheckActivationKeyLicense(QlmServerHelper.QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow key, string activationKey, string computerKey, int nProductID, int nMajorVersion, int nMinorVersion, QlmKeysManager keyMgr, string computerID, string productName, DateTime dtMaintenanceRenewal,
                                            DateTime productReleaseDate, DateTime dtExpiryDate, QlmAspService.ELicenseModel licenseModel, ref int[] features, ref bool differentVersion, ref bool expiredLicense, ref bool newLicenseModel, IsResult result,
                                            out string errorMessage, out QlmLicenseLib.EServerErrorCode errCode)
        {
            int r;
            bool success = true;
            // The three ref flags are cleared first, so a caller that reuses its variables never
            // sees values from an earlier call.
            differentVersion = false;
            expiredLicense = false;
            newLicenseModel = false;

            QlmLicense license = null;
            r = 0;
            errorMessage = String.Empty;
            errCode = QlmLicenseLib.EServerErrorCode.NoError;

            try
            {
                license = CreateConfiguredLicense(qlmContext, nProductID, productName, nMajorVersion, nMinorVersion, keyMgr, String.Empty);

                // The computer key is validated when one is given; the activation key is used only
                // when the computer key is null or empty.
                string licenseKey = computerKey;
                if (String.IsNullOrEmpty(licenseKey))
                    licenseKey = activationKey;

                // Writes and expiry validation are both skipped here. Expiry is judged below from
                // the status flags together with dtExpiryDate.
                r = ValidateLicenseStatus(qlmContext, license, keyMgr, licenseKey, computerID, true, true, out errorMessage);
                // The log text includes the public key and the computer key, and shows the
                // encryption key only as asterisks.
                String checkLicenseLog = String.Format(@"Check License Result: {0}
                                                         PublicKey: {1}
                                                         ProductID: {2}
                                                         MajorVersion: {3}
                                                         MinorVersion: {4}
                                                         ComputerID: {5}
                                                         ComputerKey: {6}
                                                         EncryptionKey: {7}", r, keyMgr.EccKey.Puk, nProductID, nMajorVersion, nMinorVersion, computerID, computerKey, "********");
                LogEvent(qlmContext, "#565625", 9690, QlmLicenseLib.QlmEventType.Information, "#564923",
                                       String.Empty, checkLicenseLog);

                // Features are read before any status check, so the caller's array is filled even
                // when the method then returns false.
                features = license.GetFeatures();
                // When both flags are set, the not-listed code takes precedence and the
                // wrong-product error is reported.
                if (IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicenseLib.QlmLicense.eValidationStatus.STATUS_KEY_INVALID) ||
                    IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicense.eValidationStatus.STATUS_LICENSE_NOT_LISTED))
                {
                    //Error, key is not valid
                    if (IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicense.eValidationStatus.STATUS_LICENSE_NOT_LISTED))
                        errCode = QlmLicenseLib.EServerErrorCode.License_ActivationKeyForWrongProduct;
                    else if (IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicense.eValidationStatus.STATUS_KEY_INVALID))
                        errCode = QlmLicenseLib.EServerErrorCode.License_NotValid;

                    LogEvent(qlmContext, "#565625", 9706, QlmLicenseLib.QlmEventType.Error, "#564923",
                                           String.Empty, errorMessage);

                    return false;
                }
                // This branch is also reached when ValidateLicenseStatus accepted the key under a
                // previous public key.
                if (IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicense.eValidationStatus.STATUS_WRONG_VERSION))
                {
                    //Wrong major/minor - This is the case when receiving an activation key for a different major/minor than the requested one. We need to check if cross upgrade from products.
                    QlmLicense testLicense = new QlmLicense(false, String.Empty, String.Empty, String.Empty, false);
                    testLicense.EnableMultibyte = Settings.Default.enableMultiByte;
                    // A separate license object is passed to FindProduct so the version encoded in
                    // the activation key can be read from it without touching the license
                    // validated above.
                    QlmProduct retProduct = QlmDbUtils.FindProduct(qlmContext, GetProductMgr(qlmContext), activationKey, String.Empty, testLicense);
                    // The key's version defaults to the requested one. If no product is found or
                    // reading the version throws, the two versions compare equal, the result stays
                    // Undefined, and neither rejection below applies.
                    int activationKeyMajorVersion = nMajorVersion;
                    int activationKeyMinorVersion = nMinorVersion;
                    if (retProduct != null)
                    {
                        try
                        {
                            activationKeyMajorVersion = testLicense.MajorVersion;
                            activationKeyMinorVersion = testLicense.MinorVersion;
                        }
                        catch
                        { }
                    }
                    // The major version is compared first. For a request of 5.2, a key for 5.3 or
                    // 6.0 is Newer, while 4.9 or 5.1 is Older.
                    VersionCheckResult majorMinorStatus = VersionCheckResult.Undefined;
                    if (activationKeyMajorVersion > nMajorVersion)
                        majorMinorStatus = VersionCheckResult.Newer;
                    else if (activationKeyMajorVersion == nMajorVersion && activationKeyMinorVersion > nMinorVersion)
                        majorMinorStatus = VersionCheckResult.Newer;
                    else if (activationKeyMajorVersion < nMajorVersion)
                        majorMinorStatus = VersionCheckResult.Older;
                    else if (activationKeyMajorVersion == nMajorVersion && activationKeyMinorVersion < nMinorVersion)
                        majorMinorStatus = VersionCheckResult.Older;

                    if (majorMinorStatus == VersionCheckResult.Newer)
                    {
                        // A newer key is accepted only when the cross-upgrade server property is
                        // true; false is the default when the property is not found.
                        if (GetServerProperty(qlmContext, QlmLicenseLib.GeneralConstants.CROSS_UPGRADE_CATEGORY, QlmLicenseLib.GeneralConstants.CROSS_UPGRADE_NAME, false) == false)
                        {
                            //Error, key is not valid
                            errCode = QlmLicenseLib.EServerErrorCode.License_ActivationKeyForWrongVersion;
                            errorMessage = String.Format(GetResource("#000493"), computerKey, nMajorVersion, nMinorVersion);
                            LogEvent(qlmContext, "#565625", 9704, QlmLicenseLib.QlmEventType.Error, "#564923",
                                                   String.Empty, errorMessage);

                            return false;
                        }
                    }

                    //We continue if the crossupgrage
                    differentVersion = true;


                    if (majorMinorStatus == VersionCheckResult.Older)
                    {
                        // An older key passes only if a maintenance renewal date is set, meaning
                        // not the SQL minimum date, and that date is not before the product
                        // release date.
                        if (dtMaintenanceRenewal.Equals(IsUtils.IsDate.MinSqlValue) || dtMaintenanceRenewal < productReleaseDate)
                        {
                            errCode = QlmLicenseLib.EServerErrorCode.License_ActivationKeyForWrongVersion;
                            errorMessage = String.Format(GetResource("#000493"), computerKey, nMajorVersion, nMinorVersion);
                            LogEvent(qlmContext, "#565625", 9705, QlmLicenseLib.QlmEventType.Error, "#564923",
                                                   String.Empty, errorMessage);

                            return false;
                        }
                    }

                }
                // All three conditions must hold. A key whose license has expired but whose
                // maintenance has not, or whose stored expiry is still in the future in UTC, is
                // not rejected here.
                if (IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicense.eValidationStatus.STATUS_LICENSE_EXPIRED) &&
                    IsUtils.IsMiscPT.CompareFlag(r, (int)QlmLicense.eValidationStatus.STATUS_MAINTENANCE_EXPIRED) &&
                    (dtExpiryDate < DateTime.UtcNow))
                {
                    expiredLicense = true;
                    errCode = QlmLicenseLib.EServerErrorCode.License_Expired;
                    // The expiry date is formatted with the invariant culture as "d MMM yyyy", so
                    // the message text does not depend on the server locale.
                    errorMessage = String.Format(GetResource("#000490"), computerKey, dtExpiryDate.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat));
                    LogEvent(qlmContext, "#565649", 9700, QlmLicenseLib.QlmEventType.Warning, "#564947",
                                            String.Empty, errorMessage);
                    return false;
                }


                // The license-model comparison runs only for engine version 6 or higher and only
                // when a computer key was supplied.
                if (QlmLicense.IsEngineVersion6OrHigher(license.Version) && !String.IsNullOrEmpty(computerKey))
                {
                    //get the report floating settings. If computer licensing, skip the verification
                    bool reportFloating = GetServerProperty(qlmContext, QlmLicenseLib.GeneralConstants.CROSS_UPGRADE_CATEGORY, QlmLicenseLib.GeneralConstants.REPORT_FLOATING_KEYS, false);
                    if (reportFloating == false)
                    {
                        ELicenseType type = license.GetALicenseTypeFromKey(licenseKey);
                        if (!license.LicenseTypeMatchesLicenseModel(type, licenseModel))
                        {
                            // A model mismatch does not reject the key; it only raises the flag
                            // for the caller.
                            newLicenseModel = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any ref flags assigned before the exception keep their values, so the caller
                // should rely on errCode rather than on those flags.
                success = false;
                errCode = QlmLicenseLib.EServerErrorCode.UnknownError;
                errorMessage = String.Format("\nUnexpected error occurred:\n\tProductID: {0} :MajorVersion:{1}\n\t MinorVersion:{2}\n\t Key:{3}\n\tMessage: {4}.\n\tMore info: {5}.", nProductID, nMajorVersion, nMinorVersion, computerKey,
                                                                exc.Message, exc.Message);
                LogEvent(qlmContext, "#565625", 9695, QlmLicenseLib.QlmEventType.Error, "#564923",
                                       String.Empty, errorMessage);

            }
            return success;
        }

        /// <summary>
        /// Returns true only when a matching row already exists and its timestamp is updated. When
        /// no row matches, nothing is inserted and the method returns false.
        /// </summary>
        internal static bool UpdateActivationLogEntry(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerKey, string computerID, string computerName, int activationIncrement, string ipAddress, string clientVersion, bool updateComputerName)
        {
            bool ret = false;
            try
            {
                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter adapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();

                adapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Rows are looked up by activation key, computer ID and computer key together.
                CalneLio.ActivationLogDs.ActivationLogDataTable table = adapter.GetActivationLogInfoEx(activationKey, computerID, computerKey);

                int newCount = 0;
                DateTime dtNow = DateTime.UtcNow;
                CalneLio.ActivationLogDs.ActivationLogRow row = null;
                if (table.Count > 0)
                {
                    //Get the first element (should ever only better one unless we have double license IDs (which we shoudl not have)
                    row = (CalneLio.ActivationLogDs.ActivationLogRow)table.Rows[0];
                    // The increment is added to the stored count, so a stored count of 3 with an
                    // increment of 1 is written back as 4.
                    newCount = row.ActivationCount + activationIncrement;
                    // If the stored name is null, the supplied name is written as given, even when
                    // it is empty. If a stored name exists, it replaces an empty supplied name. It
                    // also wins over a supplied name when updateComputerName is false and the
                    // stored name is non-empty.
                    if (!row.IsComputerNameNull())
                    {
                        if (String.IsNullOrEmpty(computerName))
                        {
                            //computername is empty, use the name stored in the database.
                            computerName = row.ComputerName;
                        }
                        else if (!updateComputerName)
                        {
                            //We are not supposed to update the computername, keep the database name when there is one.
                            if (!String.IsNullOrEmpty(row.ComputerName))
                            {
                                computerName = row.ComputerName;
                            }
                        }
                    }
                    // The same UTC instant is passed both as a plain value and as a nullable date,
                    // and the update uses the same three keys as the lookup.
                    adapter.UpdateActivationLogTimestamp(dtNow, new Nullable<DateTime>(dtNow), newCount, ipAddress, clientVersion, computerName, activationKey, computerID, computerKey);
                    ret = true;
                }
            }
            catch (Exception exc)
            {
                // The rethrown exception carries only this text, which includes the original
                // message; the original exception is not attached.
                String errorMessage = String.Format("Error trying to get activation log info from QLM databse.\nActivation Key: ({0})\nComputerID: ({1}).\nDetail: ({2}).", activationKey, computerID, exc.Message);
                LogEvent(qlmContext, "#000814", 290, QlmLicenseLib.QlmEventType.Error, "#000805",
                                      String.Empty, errorMessage);
                //We cannot find the information, thorw exception - fault
                throw new Exception(errorMessage);
            }
            return ret;
        }
        public static string GetConnectionString()
        {
            return QlmWebService.QlmWebServiceHelper.GetConnectionString();
        }
        /// <summary>
        /// Returns the same connection string as GetConnectionString, except when it starts with
        /// the fixed data-source prefix, compared case-insensitively.
        /// </summary>
        public static string GetAspConnectionString()
        {
            string aspConnectionString = QlmWebService.QlmWebServiceHelper.GetConnectionString();
            // A null or empty string is returned unchanged.
            if (!String.IsNullOrEmpty(aspConnectionString))
            {
                if (aspConnectionString.StartsWith("data source=sqlserver.example", StringComparison.OrdinalIgnoreCase))
                {
                    string[] parts = aspConnectionString.Split(';');
                    // Every semicolon-separated segment mentioning "persist security info" is
                    // dropped. For example, "A;Persist Security Info=True;B" becomes "A;B".
                    aspConnectionString = String.Join(";", parts.Where(x => x.IndexOf("persist security info", StringComparison.OrdinalIgnoreCase) < 0));
                }
            }
            return aspConnectionString;
        }
        /// <summary>
        /// Only a count of exactly zero is treated as exhausted. Any other value, including a
        /// negative one, is decremented and gives true.
        /// </summary>
        internal static bool TryConsumeAvailableLicense(QlmServerHelper.QlmContext qlmContext, string activationKey, string pcid, string computerName, IsResult result, ref int availableLicenses)
        {
            bool success = false;
            if (availableLicenses == 0)
            {
                string errorMessage = ResolveMessage(QlmWebService.Properties.Settings.Default.customMessage_Res_AllKeysActivated, "#000492");

                // A rejection is reported three ways: an error with code 210 written to the
                // result, an audit record naming the activation key and computer, and an event log
                // entry.
                result.WriteError(errorMessage, 210);

                WriteActivationAuditRecord(qlmContext, activationKey, pcid, computerName, errorMessage, QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_NoMoreLicenses);

                LogEvent(qlmContext, "#565644", 2565, QlmLicenseLib.QlmEventType.Error, "#564942",
                                       String.Empty, errorMessage);
            }
            else
            {
                success = true;
                availableLicenses--;  //just decrement the available license count in the transaction
            }
            return success;
        }

        /// <summary>
        /// Returns true only when the insert reports exactly one affected row. A database failure
        /// is logged and rethrown with the key, computer ID and computer name in the message.
        /// </summary>
        internal static bool LogActivationAttempt(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID, string computerName)
        {
            bool ret = false;
            int result;
            try
            {
                CalneLio.ActivationAttemptsDsTableAdapters.ActivationAttemptsTableAdapter adapter = new CalneLio.ActivationAttemptsDsTableAdapters.ActivationAttemptsTableAdapter();

                adapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // The attempt is stamped with the current UTC time.
                result = adapter.InsertActivationAttempt(activationKey, computerName, computerID, DateTime.UtcNow);

                if (result == 1)
                {
                    ret = true;
                }
            }
            catch (Exception exc)
            {
                String errorMessage = String.Format("Error trying to create entry in ActivationAttempts table.\nActivation Key: ({0})\nComputerID: ({1})\nComputerName: ({2}).\nDetail: ({3}).",
                                                    activationKey, computerID, computerName, exc.Message);
                LogEvent(qlmContext, "#565634", 305, QlmLicenseLib.QlmEventType.Error, "#564932",
                                      String.Empty, errorMessage);
                //We cannot find the information, thorw exception - fault
                throw new Exception(errorMessage);
            }
            return ret;
        }
        /// <summary>
        /// Inserts one new ActivationLog row whose two timestamps are both the current UTC time and
        /// whose count is activationCount. The insert method depends on whether userData is empty,
        /// and the consent arguments depend on whether privacyConsent is set.
        /// </summary>
        public static bool ActivateMultipleActivationsKeyLicense(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerID, string computerKey, string computerName, string userData, string ipAddress, int computerType, IsUtils.IsBool privacyConsent, string clientVersion, int userID, int activationCount)
        {
            bool ret = false;
            int result;
            try
            {
                DateTime dtNow = DateTime.UtcNow;

                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter adapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();

                adapter.Connection.ConnectionString = qlmContext.ConnectionString;

                result = 0;
                if (String.IsNullOrEmpty(userData))
                {
                    // When consent is not set, false is stored with a null consent date. Otherwise
                    // the consent value is stored together with the current time.
                    if (privacyConsent == IsUtils.IsBool.IsNotSet)
                        result = adapter.InsertActivationKey(activationKey, computerKey, computerName, computerID, dtNow, dtNow, activationCount, ipAddress, computerType, false, null, clientVersion, userID);
                    else
                        result = adapter.InsertActivationKey(activationKey, computerKey, computerName, computerID, dtNow, dtNow, activationCount, ipAddress, computerType, (bool)privacyConsent, dtNow, clientVersion, userID);
                }
                else
                {
                    if (privacyConsent == IsUtils.IsBool.IsNotSet)
                        result = adapter.InsertActivationKeyWithUserData(activationKey, computerKey, computerName, computerID, dtNow, dtNow, activationCount, userData, ipAddress, computerType, false, null, clientVersion, userID);
                    else
                        result = adapter.InsertActivationKeyWithUserData(activationKey, computerKey, computerName, computerID, dtNow, dtNow, activationCount, userData, ipAddress, computerType, (bool)privacyConsent, dtNow, clientVersion, userID);
                }
                // Any affected-row count other than exactly one returns false without an
                // exception.
                if (result == 1)
                {
                    ret = true;
                }
            }
            catch (Exception exc)
            {
                String errorMessage = String.Format("Error trying to create entry in ActivationLog table.\nActivation Key: ({0})\nComputerID: ({1})\nComputerKey: ({2})\nComputerName: ({3}).\nDetail: ({4}).",
                                                    activationKey, computerID, computerKey, computerName, exc.Message);
                // A database failure is logged and rethrown with the activation key, computer ID,
                // computer key and computer name in the message.
                LogEvent(qlmContext, "#565656", 295, QlmLicenseLib.QlmEventType.Error, "#564954",
                                      String.Empty, errorMessage);
                //We cannot find the information, thorw exception - fault
                throw new Exception(errorMessage);
            }
            return ret;
        }
    }
}
