/*
 * Validates a license key against a license server and manages the offline grace that applies when
 * the server cannot be reached. It also archives and unarchives batches of keys through either a
 * local or a hosted service. ValidateLicenseOnServerEx2 runs its checks in order: a self-check,
 * frequency throttling, a local check of the key on a copy of the license, URL and key checks, and
 * license-type rules. Only then does it call the server and classify the parsed error code. While
 * it runs, the persisted web-service URL setting is overwritten with the argument URL, and the
 * previous value is written back in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmLicense
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets whether a call to ValidateLicenseOnServer is successful. If the Web Service URL is invalid or the internet is inaccessible
        /// for example, then 'false' will be returned.
        /// </summary>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            // Filled by the pipe-server call and then parsed into li, which supplies the error
            // code used by the later branches.
            string serverResponse = null;
            DateTime lastValidation = DateTime.MinValue;
            QlmLicense licenseCopy = null;
            int licResult = 0;
            string lastValidationHash = null;
            DateTime lastValidationDate = DateTime.MinValue;
            // This is the value returned when no early return fires; both catch blocks force it to
            // false.
            bool isValid = true;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;
            // A caller may pass a null li, so a fresh LicenseInfo gives ParseLicenseInfo and the
            // error-code reads an object to work on.
            if (li == null)
                li = new LicenseInfo();

            // Stays empty unless the argument URL is valid, so the finally block restores the
            // previous setting only when this call overwrote it.
            string webServiceUrlToArchive = string.Empty;
            try
            {
                QlmLogger.WriteLog2(LogLevels.logINFO,
                    "{call ValidateLicenseOnServerEx2(this,webServiceUrl='{0}',activationKey='{1}',computerKey='{2}',computerID='{3}')}",
                    webServiceUrl, activationKey, computerKey, computerID);

                if (!IsValidSelf())
                {
                    returnMsg = LicenseUtilities.GetResourceString(GetType(), "Qm_StrInvalidLicSelf", webServiceUrl);
                    errorCode = EServerErrorCode.License_NotValid;
                    QlmLogger.WriteLog2(LogLevels.logINFO, "License self-check failed (unauthorized). Aborting.");
                    return false;
                }

                if (!QlmUtilities.IsValid(webServiceUrl))
                    webServiceUrl = defaultWebServiceUrl;

                // For hosted servers the minimum interval is raised to the hosted floor, so the
                // throttle below uses the larger of the two values.
                if (QlmHelperMethods.IsHostedServer2(webServiceUrl) && maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers)
                    SetMaxServerSideValidationFrequency(maxServerSideValidationFrequencyHostedServers);

                // A frequency of -1 turns throttling off. A throttled call returns true with a
                // message and no error code, so the server is never contacted. For example, a
                // frequency of 3600 with the last validation 600 seconds ago is blocked.
                if (enforceServerSideValidationFrequency && maxServerSideValidationFrequency != -1)
                {
                    TimeSpan ts = GetLastValidationElapsedTime(ref lastValidation);
                    if (ts.TotalSeconds < maxServerSideValidationFrequency)
                    {
                        returnMsg = LicenseUtilities.GetResourceString(GetType(), "Qm_StrSettingManualValidFreqBlocked", webServiceUrl);
                        QlmLogger.WriteLog2(LogLevels.logINFO, "Manual server validation throttled.");
                        return true;
                    }
                }

                if (!QlmUtilities.IsValid(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                else
                {
                    // The stored URL is kept for the finally block before the argument URL
                    // replaces it in the configuration for the rest of the call.
                    webServiceUrlToArchive = GetLastWebServiceUrl();

                    ConfigSettings.SetKeyValue(new KeyValuePair<string, string>(QlmPersistance.WEB_SERVICE_URL, webServiceUrl));
                }

                ELicenseType LicenseType = GetLicenseType();
                if (QlmUtilities.IsValid(activationKey))
                {
                    // The local check runs on a copy with its own server validation switched off,
                    // so only the key itself is examined here and not this instance.
                    licenseCopy = CreateCopy(false);
                    licenseCopy.validateOnServer = false;
                    licenseCopy.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    QlmLogger.WriteLog2(LogLevels.logINFO, "Skipping self-check server for activation key '{0}'.", activationKey);
                    returnMsg = licenseCopy.ValidateLicenseEx(activationKey, string.Empty, ELicenseBinding.None, true, true, true);
                    licResult = (int)licenseCopy.GetStatus();
                    // If any of these status bits is set, the key is rejected before any server
                    // contact.
                    if ((licResult & 8) != 0 || (licResult & 16) != 0 || (licResult & 256) != 0 || (licResult & 128) != 0)
                    {
                        returnMsg = LicenseUtilities.GetResourceString(GetType(), "Qm_StrInvalidLic", activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        QlmLogger.WriteLog2(LogLevels.logERROR,
                            "Specified key '{0}' is not valid on server, self-check failed ({1}). {2}. Aborting.", activationKey, licResult, returnMsg);
                        return false;
                    }

                    // The key's own license type replaces this instance's type in the skip and
                    // allow decisions below.
                    LicenseType = licenseCopy.LicenseType;
                    QlmLogger.WriteLog2(LogLevels.logINFO,
                        "Skipping self-check server for activation key '{0}' ({1}).{2}", activationKey, LicenseType.ToString(), returnMsg);
                }

                // The URL can still be invalid here if the default URL substituted earlier is
                // itself invalid.
                if (!QlmUtilities.IsValid(webServiceUrl))
                {
                    returnMsg = LicenseUtilities.GetResourceString(GetType(), "Qm_StrNullWebServiceUrl");
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    QlmLogger.WriteLog2(LogLevels.logERROR,
                        "{end call ValidateLicenseOnServerEx2(license,success=false)}, {0}", returnMsg);
                    return false;
                }

                if (!QlmUtilities.IsValid(activationKey))
                {
                    returnMsg = LicenseUtilities.GetResourceString(GetType(), "Qm_StrNullOrEmptyActKey");
                    QlmLogger.WriteLog2(LogLevels.logINFO,
                        "{end call ValidateLicenseOnServerEx2(license, success=false)}, {0}", returnMsg);
                    return false;
                }

                // A skipped validation counts as success, while a disallowed one counts as
                // failure.
                if (IsServerValidationSkipped(LicenseType))
                {
                    returnMsg = "Server-side validation is not due yet for this license type.";
                    QlmLogger.WriteLog2(LogLevels.logINFO, "Skipping server-side validation. {0}", returnMsg);
                    return true;
                }

                if (!IsServerValidationAllowed(LicenseType))
                {
                    returnMsg = string.Format("Server-side validation of key '{0}' is not allowed for license type '{1}'.", activationKey, LicenseType.ToString());
                    QlmLogger.WriteLog2(LogLevels.logINFO,
                        "{end call ValidateLicenseOnServerEx2(license, success=false)}, {0}", returnMsg);
                    return false;
                }

                // A false result aborts with the message and code set by the call. A true result
                // that still sets a non-NoError code also ends the call early, returning true
                // without contacting the server.
                if (!IsLicenseComputerIDUpToDate(webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode))
                {
                    return false;
                }
                if (errorCode != EServerErrorCode.NoError)
                {
                    return true;
                }

                if (ComputerChanged())
                    LogBAIDEntry(activationKey, computerKey, computerID, null, null, null);

                // When no computer name is given, the host name is used instead.
                if (!QlmUtilities.IsValid(computerName))
                    computerName = ComputerInfo.GetHostName();

                QlmLogger.WriteLog2(LogLevels.logINFO, "Called ValidateLicenseOnServer...");

                // The pipe-server result is negated into isValid. The response text is logged and
                // parsed whatever that result is.
                isValid = !ValidateLicenseOnPipeServer(webServiceUrl, activationKey, computerKey, computerID, computerName, GetPipeName2(), autoReactivate, EComputerType.None, GetAuthCloudHash2(), ref serverResponse);
                QlmLogger.WriteLog2(LogLevels.logINFO, "Server response: {0}", serverResponse);
                // ParseLicenseInfo fills li and can change returnMsg; li.ErrorCode then decides
                // which failure branch runs.
                ParseLicenseInfo(serverResponse, ref li, ref returnMsg);

                if (!isValid)
                {
                    errorCode = li.ErrorCode;
                    // For connection-type errors, if no last-validation record can be read,
                    // isValid is recomputed from the computer ID check. The method can therefore
                    // return true even though the server call failed.
                    if (errorCode == EServerErrorCode.Exception || errorCode == EServerErrorCode.ConnectionToServer_Error || errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        if (!GetLastValidation(webServiceUrl, ref lastValidationHash, ref lastValidationDate))
                            isValid = IsLicenseComputerIDUpToDate(webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode);
                    }
                    else if (errorCode == EServerErrorCode.License_Illegal || errorCode == EServerErrorCode.License_Revoked ||
                        errorCode == EServerErrorCode.RequestBlocked_ComputerIDRestriction || errorCode == EServerErrorCode.RequestBlocked_IpRestriction ||
                        errorCode == EServerErrorCode.RequestBlocked_OperationDisabled || errorCode == EServerErrorCode.RequestBlocked_CountryRestriction ||
                        errorCode == EServerErrorCode.License_NotFound || errorCode == EServerErrorCode.License_NoProduct)
                    {
                        // These server codes are handled as unrecoverable, so the stored
                        // validation time is reset. An expired license instead gets an expired
                        // validation time below.
                        QlmLogger.WriteLog2(LogLevels.logERROR,
                            "Remote server connection failed. Unrecoverable last server validation error '{0}-{1}' occurred, resetting validation time.", returnMsg, errorCode);
                        ResetValidationTime();
                    }
                    else if (errorCode == EServerErrorCode.License_Expired)
                    {
                        SetExpiredValidationTime();
                    }
                    QlmLogger.WriteLog2(LogLevels.logERROR,
                        "{end call ValidateLicenseOnServerEx2(license,success=false)}, {0}", returnMsg);
                }
                else
                {
                    returnMsg = LicenseUtilities.GetResourceString(GetType(), "Qm_StrValidationSuccessful");
                    QlmLogger.WriteLog2(LogLevels.logINFO,
                        "{end call ValidateLicenseOnServerEx2(license,success=true)}, {0}", li.ErrorCode);

                    // A per-key summary of the date, computer key and license code is built only
                    // for responses that carry NoError.
                    if (li.ErrorCode == EServerErrorCode.NoError)
                    {
                        // Failures while building the summary are caught here, so they are logged
                        // without reaching the outer catch and turning a successful validation
                        // into a failure.
                        try
                        {
                            StringBuilder sb = new StringBuilder();
                            if (li.LicenseDate != DateTime.MinValue)
                            {
                                DateTime licenseDate = li.LicenseDate;
                                sb.AppendFormat("Key '{0}': date {1}. ", activationKey, licenseDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            if (QlmUtilities.IsValid(li.ComputerKey))
                                sb.AppendFormat("Key '{0}': computer key {1}. ", activationKey, li.ComputerKey);
                            if (li.LicenseCode != -1)
                                sb.AppendFormat("Key '{0}': code {1}. ", activationKey, li.LicenseCode);

                            // When at least one of the three fields is present, the summary is
                            // logged. Only when none are present is the last successful
                            // server-side validation time set to now.
                            if (sb.Length > 0)
                                QlmLogger.WriteLog2(LogLevels.logINFO, sb.ToString());
                            else
                                lastSuccessfulServerSideValidation = DateTime.Now;
                        }
                        catch (Exception ex)
                        {
                            QlmLogger.WriteLog2(LogLevels.logERROR,
                                "{0}(this): exception detected. {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, QlmExceptionHelper.GetErrorMessage(ex));
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger ex)
            {
                // The library's own debugger exception maps to Qlm_License_Error, and any other
                // exception maps to Exception. In both cases returnMsg carries the error text.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = QlmExceptionHelper.GetErrorMessage(ex);
                isValid = false;
                QlmLogger.WriteLog2(LogLevels.logERROR,
                    "{0}(this): exception detected. {1}, {end call ValidateLicenseOnServerEx2(license,success=false)}", System.Reflection.MethodInfo.GetCurrentMethod().Name, QlmExceptionHelper.GetErrorMessage(ex));
            }
            catch (Exception ex)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = QlmExceptionHelper.GetErrorMessage(ex);
                isValid = false;
                QlmLogger.WriteLog2(LogLevels.logERROR,
                    "{0}(this): exception detected. {1} {2}, {end call ValidateLicenseOnServerEx2(license,success=false)}", System.Reflection.MethodInfo.GetCurrentMethod().Name, QlmExceptionHelper.GetErrorMessage(ex), ExceptionInScope.GetDetail(ex));
            }
            finally
            {
                // This runs on every exit path, including the early returns and exceptions. A
                // return before the URL was archived, such as the throttled return, leaves the
                // setting untouched.
                if (QlmUtilities.IsValid(webServiceUrlToArchive))
                {
                    ConfigSettings.SetKeyValue(new KeyValuePair<string, string>(QlmPersistance.WEB_SERVICE_URL, webServiceUrlToArchive));
                }
            }
            return isValid;
        }

        /// <summary>
        /// Decides whether the client may keep running without a readable server validation. It
        /// returns true with ConnectionToServer_Failed while the offline allowance holds. It
        /// returns false with a specific code when the allowance is exceeded or the stored
        /// validation date is too far in the future. After a successful read it returns true with
        /// NoError.
        /// </summary>
        private bool ValidateOfflineGracePeriod(string webServiceUrl, string activationKey, string computerKey, out string message, out EServerErrorCode errorCode)
        {
            DateTime lastValidationDate = DateTime.MinValue;
            string lastValidationHash = null;
            bool daysOfflineChanged = false;
            message = string.Empty;
            errorCode = EServerErrorCode.NoError;

            // A value of -1 means no offline limit, and 0 means no offline days are allowed at
            // all.
            int maxDaysOffline = GetMaxDaysOffline(activationKey, computerKey);
            if (!GetLastValidation(webServiceUrl, ref lastValidationHash, ref lastValidationDate))
            {
                // Whatever GetLastValidation left in lastValidationHash is appended to the message
                // and logged.
                message = LicenseUtilities.GetResourceString(GetType(), "Qm_StrLastValidationNotFound") + lastValidationHash;
                QlmLogger.WriteLog2(LogLevels.logERROR, "Last server validation could not be read: {0}", lastValidationHash);

                if (maxDaysOffline == -1)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }

                // The offline-day count is persisted only when GetDaysOffline reports a change.
                int daysOffline = GetDaysOffline(ref daysOfflineChanged);
                if (daysOfflineChanged)
                    SetDaysOffline(daysOffline);

                // With a maximum of 7, 8 offline days fails and 7 still passes; a maximum of 0
                // always fails.
                if (maxDaysOffline == 0 || daysOffline > maxDaysOffline)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                    message = LicenseUtilities.GetResourceString(GetType(), "Qm_StrMaxDaysOfflineExceeded", productName) + Environment.NewLine + message;
                    return false;
                }

                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // The difference is positive only when the stored date lies after the current clock. A
            // stored date 30 days ahead gives 30, which is above 24 and fails.
            TimeSpan timeDifference = lastValidationDate - DateTime.Now;
            if (timeDifference.TotalDays > 24d)
            {
                message = LicenseUtilities.GetResourceString(GetType(), "Qm_StrTimeDifferenceExceedsThreshold", timeDifference.TotalDays);
                QlmLogger.WriteLog2(LogLevels.logERROR, "Time difference check failed. {0}", message);
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            // A readable validation resets the offline-day counter to zero, except when offline
            // days are unlimited.
            if (maxDaysOffline != -1)
                SetDaysOffline(0);

            QlmLogger.WriteLog2(LogLevels.logINFO, "Offline grace period is valid.");
            return true;
        }

        #endregion

        #region ILicense Members

        /// <summary>
        /// The application URL and keys are saved before the call, and the keys are encrypted with
        /// the organization passcode and this instance's encoding. A non-hosted URL is called
        /// directly, while the hosted path builds the product web service without passing
        /// webServiceUrl. Only WebException is caught and turned into a message; other exceptions
        /// reach the caller.
        /// </summary>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            response = string.Empty;
            UtilitiesEx.SaveApplicationWebServiceUrl(this);
            UtilitiesEx.SaveActivationKey(activationKeys, this.fileUtilities);
            try
            {
                string encActKeys = QlmWebServiceUtils.EncryptKeys(activationKeys, QlmHelperMethods.GetOrgPasscode(), this.encryptionEncoding);
                bool isHostedServer = QlmHelperMethods.IsHostedServer2(webServiceUrl);
                if (isHostedServer == false)
                {
                    QlmService svc = QlmWebService2.CreateWebService(webServiceUrl, QlmDataExchange.GeQlmSecureString(webServiceUrl), enableSoapExtension);
                    response = svc.ArchiveLicensesForLocalServer(QlmWebServiceUtils.soapExtension, encActKeys, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    response = QlmWebService2.ArchiveLicensesForRemoteServer(QlmWebService2.CreateProductWebService(enableSoapExtension), encActKeys, revoked, expiredTrials, expiredDays, from, to, simulate).result;
                }
            }
            catch (WebException)
            {
                // The URL is placed into the localized connection-failure text that is returned
                // through response.
                response = LicenseUtilities.GetResourceString(GetType(), "Qm_StrConnectionToServerFailed2", webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Follows the same local-or-hosted routing and WebException handling as ArchiveLicenses,
        /// but saves only the keys and not the application web-service URL.
        /// </summary>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            response = string.Empty;
            UtilitiesEx.SaveActivationKey(activationKeys, this.fileUtilities);
            try
            {
                // The keys are encrypted the same way as in ArchiveLicenses before either service
                // sees them.
                string encActKeys = QlmWebServiceUtils.EncryptKeys(activationKeys, QlmHelperMethods.GetOrgPasscode(), this.encryptionEncoding);
                bool isHostedServer = QlmHelperMethods.IsHostedServer2(webServiceUrl);
                if (isHostedServer == false)
                {
                    QlmService svc = QlmWebService2.CreateWebService(webServiceUrl, QlmDataExchange.GeQlmSecureString(webServiceUrl), enableSoapExtension);
                    response = svc.UnarchiveLicensesForLocalServer(QlmWebServiceUtils.soapExtension, encActKeys);
                }
                else
                {
                    // The hosted path ignores webServiceUrl and returns the result field of the
                    // remote service's reply.
                    response = QlmWebService2.UnarchiveLicensesForRemoteServer(QlmWebService2.CreateProductWebService(enableSoapExtension), encActKeys).result;
                }
            }
            catch (WebException)
            {
                response = LicenseUtilities.GetResourceString(GetType(), "Qm_StrConnectionToServerFailed2", webServiceUrl);
                return;
            }
        }

        #endregion
    }

}
