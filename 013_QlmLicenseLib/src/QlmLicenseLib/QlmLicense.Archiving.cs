/*
 * Validates an activation key against a license server, judges whether a license may still run
 * offline from server time and offline-day limits, and archives or unarchives licenses on that
 * server. ValidateLicenseOnServerEx2 first decodes the key on a separate instance, then asks the
 * server, parses the reply into the license info object and reacts to the returned error code. It
 * temporarily stores the caller's web service URL and puts the previous one back in its finally
 * block. Throttling uses the shared maxServerSideValidationFrequency and
 * lastSuccessfulServerSideValidation fields. The archive methods initialize the web service call
 * and set its URL before encrypting the keys and choosing a REST or SOAP transport.
 */
using System;
using System.Net;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
		///   Validate Licensekey on QLM Server
		/// </summary>
		/// <param name="webServiceUrl">Url of Qlm Web Service</param>
		/// <param name="activationKey">Activation Key to be activated</param>
		/// <param name="computerKey">Unique Computer Key</param>
		/// <param name="computerName">Computer Name</param>
		/// <param name="returnMsg">Message returned by the validation</param>
		/// <param name="errorCode">Qlm error code</param>
		public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey,
            string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            string response = null;
            QlmLicense clsQlmLicense = null;
            ELicenseType licType;
            DateTime lastServerSideResponse = default;
            string webServiceUrlFromWebServer = null;
            DateTime timeFromWebServer = default;
            bool success = true;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            // A missing info object is replaced so that ParseLicenseInfoResponse and the later
            // read of li.ErrorCode always have an instance to work on.
            if (li == null)
                li = new QlmLicenseInfo();
            // Stays empty unless a caller URL is stored further down; the finally block restores
            // only a non-empty value, so an empty string here means nothing to undo.
            string originalWebServiceUrl = string.Empty;

            try
            {
                LogMessage(4, 170, "QlmLicense.ValidateLicenseOnServer", "input: WebServiceUrl=" + webServiceUrl + ", ActivationKey=" + activationKey + ", ComputerKey=" + computerKey + ", computerID=" + computerID);
                // An uninitialized license is not treated as a failure: the method returns true
                // with an explanatory message and errorCode left at NoError.
                if (!IsLicenseInitialized())
                {
                    returnMsg = QlmWebServiceUtils.GetLicenseNotInitializedMessage(this, "ValidateLicenseOnServer", null, webServiceUrl);
                    LogMessage(4, 175, "QlmLicense.ValidateLicenseOnServer", "output: success=" + ObjConvert.ToString(true));
                    return true;
                }
                // The default URL is substituted first so that the hosted-server check below tests
                // the URL that will actually be used.
                if (String.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                // Hosted services impose a higher minimum interval; a smaller configured value is
                // raised to the hosted one before the throttle check.
                if (IsHostedQlmWebServices(webServiceUrl) && (maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers))
                {
                    SetMaxServerSideValidationFrequency(maxServerSideValidationFrequencyHostedServers);
                }
                // Enforce Server Side Validation Frequency
                if (enforceServerSideValidationFrequency && (maxServerSideValidationFrequency != -1))
                {
                    // With throttling on and a frequency other than -1, a call that comes too soon
                    // is skipped. For example, 10 minutes elapsed against a frequency of 60
                    // returns true without contacting the server.
                    TimeSpan ts = GetLastSuccessfulServerSideValidation(ref lastServerSideResponse);
                    if (TimespanGetTotalMinutes(ref ts) < maxServerSideValidationFrequency)
                    {
                        returnMsg = QlmWebServiceUtils.GetMaxServerSideValidationFrequencyReachedMessage(this, "ValidateLicenseOnServer", null, webServiceUrl);
                        LogMessage(4, 177, "QlmLicense.ValidateLicenseOnServer", "output: success=" + ObjConvert.ToString(true));
                        return true;
                    }
                }
                // Was a web service url provided?
                if (String.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                else
                {
                    originalWebServiceUrl = GetWebServiceUrl();
                    StoreWebServiceUrl(webServiceUrl);
                }

                // Starts from this instance's API mode and is replaced by the key's own mode when
                // a key is supplied.
                licType = GetLicenseAPIMode();
                if (!String.IsNullOrEmpty(activationKey))
                {
                    // A separate instance decodes the key, so the key check does not touch this
                    // instance's license state; server validation is switched off and the .NET
                    // engine chosen before ValidateLicenseEx runs.
                    clsQlmLicense = CreateLicenseInstance(false);
                    clsQlmLicense.validateOnServer = false;
                    clsQlmLicense.SetLicenseEngine(ELicenseEngineLibrary.DotNet);
                    LogMessage(4, 180, "QlmLicense.ValidateLicenseOnServer", "InitByActivationKey(" + activationKey + ")");

                    returnMsg = clsQlmLicense.ValidateLicenseEx(activationKey, string.Empty, ELicenseBinding.None, true, true, true);
                    int licenseStatus = (int)clsQlmLicense.GetLicenseStatus();
                    // Any of the status bits 8, 16, 128 or 256 rejects the key. For example,
                    // status 24 has bits 8 and 16 set and fails, while status 4 passes this test.
                    if ((licenseStatus & 8) != 0 || (licenseStatus & 16) != 0 || (licenseStatus & 256) != 0 || (licenseStatus & 128) != 0)
                    {
                        returnMsg = Resources.GetString_ActivationKeyInvalidMessage() + activationKey;
                        errorCode = EServerErrorCode.License_NotValid;
                        LogMessage(1, 184, "QlmLicense.ValidateLicenseOnServer", "License info for activation key " + activationKey + " returned an error (" + ObjConvert.ToString(licenseStatus) + "), returnMsg=" + returnMsg + "");
                        return false;
                    }
                    licType = clsQlmLicense.GetLicenseAPIMode();
                    LogMessage(4, 185, "QlmLicense.ValidateLicenseOnServer", "got license info for activation key " + activationKey + ", licType=" + licType.ToString() + ", returnMsg=" + returnMsg + "");
                }
                // This check comes after the key decode, so an invalid key is reported before an
                // empty URL.
                if (String.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = Resources.GetString_WebServiceUrlOfLicenseIsEmpty();
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    LogMessage(1, 190, "QlmLicense.ValidateLicenseOnServer", returnMsg);
                    return false;
                }
                // An empty key returns false but leaves errorCode at NoError, unlike the empty-URL
                // case above.
                if (String.IsNullOrEmpty(activationKey))
                {
                    returnMsg = Resources.GetString_ActivationKeyIsEmpty();
                    LogMessage(4, 195, "QlmLicense.ValidateLicenseOnServer", returnMsg);
                    return false;
                }
                // Form-based licenses return true here without any server call.
                if (IsFormBasedLicense(licType))
                {
                    returnMsg = "Form Based Credential License activations can only ever be validated on the server. This was a Form Based activation.";
                    LogMessage(4, 176, "QlmLicense.ValidateLicenseOnServer", returnMsg);
                    return true;
                }
                if (!IsLicenseTypeSupported(licType))
                {
                    returnMsg = "Activation key " + activationKey + " has a license type that cannot be validated on the server: " + licType.ToString();
                    LogMessage(4, 195, "QlmLicense.ValidateLicenseOnServer", returnMsg);
                    return false;
                }
                // A preliminary server call. A false result ends the method. A true result that
                // carries an error code returns true, so callers must read errorCode as well as
                // the return value.
                if (!InvokeLicenseMethod_ValidateLicenseOnServer(webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode))
                {
                    return false;
                }
                if (errorCode != EServerErrorCode.NoError)
                {
                    return true;
                }
                // The activation is recorded before the main validation request, whatever that
                // request later returns.
                if (CanRecordLicenseActivation())
                {
                    RecordOnlineActivation(activationKey, computerKey, computerID, null, null, null);
                }
                if (String.IsNullOrEmpty(computerName))
                {
                    computerName = GetMachineName();
                }
                LogMessage(4, 780, "QlmLicense.ValidateLicenseOnServer", "Validating on server");
                // The helper reports failure, so success is its negation; the raw server reply
                // comes back through response and is logged and parsed next.
                success = !ValidateLicenseOnServerFailed(webServiceUrl, activationKey, computerKey, computerID, computerName, ClientIdProvider.GetValue(this), autoReactivate, EComputerType.None, ComputerKeySource.GetValue(this), ref response);
                LogMessage(4, 785, "QlmLicense.ValidateLicenseOnServer", "Response: " + response);
                ParseLicenseInfoResponse(response, ref li, ref returnMsg);

                // The error code text from the parsed reply is mapped to the enum, with
                // License_NotValid passed as the fallback.
                EServerErrorCode licenseErrorCode = ConvertStringToErrorCode(li.ErrorCode.ToString(), EServerErrorCode.License_NotValid);
                if (!success)
                {
                    errorCode = licenseErrorCode;

                    // Transport-level failures are handled apart from license verdicts returned by
                    // the server.
                    var hasExceptionOccurred = errorCode == EServerErrorCode.Exception ||
                        errorCode == EServerErrorCode.ConnectionToServer_Error ||
                        errorCode == EServerErrorCode.ConnectionToServer_Failed;

                    if (hasExceptionOccurred)
                    {
                        // When the server time cannot be fetched either, the preliminary server
                        // call is repeated and its result becomes the returned success value.
                        if (!TryGetWebServerTime(webServiceUrl, ref webServiceUrlFromWebServer, ref timeFromWebServer))
                        {
                            success = InvokeLicenseMethod_ValidateLicenseOnServer(webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode);
                        }
                    }
                    else
                    {
                        // These server verdicts clear the login name and password stored in the
                        // license file.
                        var fatalFileErrors = licenseErrorCode == EServerErrorCode.License_Illegal ||
                            licenseErrorCode == EServerErrorCode.License_Revoked ||
                            licenseErrorCode == EServerErrorCode.RequestBlocked_ComputerIDRestriction ||
                            licenseErrorCode == EServerErrorCode.RequestBlocked_IpRestriction ||
                            licenseErrorCode == EServerErrorCode.RequestBlocked_OperationDisabled ||
                            licenseErrorCode == EServerErrorCode.RequestBlocked_CountryRestriction ||
                            licenseErrorCode == EServerErrorCode.License_NotFound ||
                            licenseErrorCode == EServerErrorCode.License_NoProduct;
                        if (fatalFileErrors)
                        {
                            LogMessage(1, 210, "QlmLicense.ValidateLicenseOnServer", returnMsg + " (" + licenseErrorCode.ToString() + ")");
                            ResetLicenseFileLoginNameAndPassword();
                        }
                        else if (licenseErrorCode == EServerErrorCode.License_Expired)
                        {
                            // An expired license gets its period start date reset to the current
                            // server time instead.
                            ResetLicenseFilePeriodStartDateToCurrentServerTime();
                        }
                    }
                    LogMessage(1, 215, "QlmLicense.ValidateLicenseOnServer", returnMsg);
                }
                else
                {
                    // On success returnMsg is overwritten with the text from ActivationFailedText.
                    returnMsg = ActivationFailedText();
                    LogMessage(4, 220, "QlmLicense.ValidateLicenseOnServer", "success=" + licenseErrorCode.ToString());
                    if (licenseErrorCode == EServerErrorCode.NoError)
                    {
                        try
                        {
                            // The three fields use DateTime.MinValue, an empty string and -1 to
                            // mean "not sent", and only sent fields add an UPDATE statement. Each
                            // statement is only written to the log.
                            var sbSQL = new StringBuilder();
                            if (li.RefreshIntervalDays != DateTime.MinValue)
                            {
                                sbSQL.AppendFormat("UPDATE [qlm_activation] SET [RefreshIntervalDays] = {1} WHERE [ActivationKey] = '{0}'", activationKey, DateTimeToString(li.RefreshIntervalDays));
                            }
                            if (!String.IsNullOrEmpty(li.RemoteWakeUpUrl))
                            {
                                sbSQL.AppendFormat("UPDATE [qlm_activation] SET [RemoteWakeUpUrl] = N'{1}' WHERE [ActivationKey] = '{0}'", activationKey, li.RemoteWakeUpUrl);
                            }
                            if (li.RemoteWakeUpInterval != -1)
                            {
                                sbSQL.AppendFormat("UPDATE [qlm_activation] SET [RemoteWakeUpInterval] = {1} WHERE [ActivationKey] = '{0}'", activationKey, li.RemoteWakeUpInterval);
                            }

                            if (sbSQL.Length > 0)
                            {
                                LogMessage(4, 221, "QlmLicense.ValidateLicenseOnServer", sbSQL.ToString());
                            }
                            else
                            {
                                // Only when the reply carried none of the three fields is the
                                // success time stamped, and that stamp is what the throttle check
                                // at the top of a later call reads.
                                lastSuccessfulServerSideValidation = DateTime.UtcNow;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMessage(1, 790, "QlmLicense.ValidateLicenseOnServer", Resources.GetString_ErrorCall() + QlmSupport.GetFullErrorText(ex) + ", setting last success time to force reval");
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger exDebugger)
            {
                // Exceptions are not rethrown: each is mapped to an error code and message, and
                // false is returned.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = QlmSupport.GetFullErrorText(exDebugger);
                success = false;
                LogMessage(1, 460, "QlmLicense.ValidateLicenseOnServer", Resources.GetString_ErrorCall() + QlmSupport.GetFullErrorText(exDebugger) + Resources.GetString_ErrorDetails());
            }
            catch (Exception exception)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = QlmSupport.GetFullErrorText(exception);
                success = false;
                LogMessage(1, 461, "QlmLicense.ValidateLicenseOnServer", Resources.GetString_ErrorCall() + QlmSupport.GetFullErrorText(exception) + Resources.GetString_ErrorDetails() + ex2str(exception));
            }
            finally
            {
                // Runs on every exit path after the URL swap, including the early returns, so the
                // caller's URL never stays stored.
                if (!String.IsNullOrEmpty(originalWebServiceUrl))
                {
                    StoreWebServiceUrl(originalWebServiceUrl);
                }
            }
            return success;
        }

        /// <summary>
        /// True means the license may keep running. True can still come with errorCode
        /// ConnectionToServer_Failed when the server was unreachable but offline use is still
        /// allowed.
        /// </summary>
        private bool CheckOfflineValidity(string webServiceUrl, string activationKey, string computerKey, out string returnMsg, out EServerErrorCode errorCode)
        {
            DateTime serverTime = default;
            string serverResponse = null;
            bool daysOfflineChanged = false;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;
            // -1 means no offline limit and 0 means no offline days are allowed, as the checks
            // below treat them.
            int maxDaysOffline = GetMaxDaysOffline(activationKey, computerKey);

            if (!TryGetWebServerTime(webServiceUrl, ref serverResponse, ref serverTime))
            {
                returnMsg = Resources.GetString_ServerNotReachable() + serverResponse;
                LogMessage(1, 200, "QlmLicense.CheckOfflineValidity", "Could not get the server time: " + serverResponse);
                // With no limit, an unreachable server is reported but tolerated.
                if (maxDaysOffline == -1)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }

                // The counter is written back only when the helper reports a change. For example,
                // a limit of 7 and 8 days offline returns false with MaxDaysOfflineExceeded, while
                // 5 days returns true with ConnectionToServer_Failed.
                int daysOffline = GetDaysOffline(ref daysOfflineChanged);
                if (daysOfflineChanged)
                {
                    StoreDaysOffline(daysOffline);
                }
                if (maxDaysOffline == 0 || daysOffline > maxDaysOffline)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                    returnMsg = Resources.GetString_MaxDaysOfflineExceeded() + productName + Resources.GetString_NewLine() + returnMsg;
                    return false;
                }
                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // The difference is server time minus local UTC and is not made absolute. A server 30
            // hours ahead fails the 24-hour check, while a local clock 30 hours ahead gives -30
            // and passes.
            TimeSpan timeDifference = serverTime - DateTime.UtcNow;
            if (TimespanGetTotalHours(ref timeDifference) > 24d)
            {
                returnMsg = Resources.GetString_TimeDifferenceExceedsThreshold() + TimespanGetTotalHours(ref timeDifference);
                LogMessage(1, 205, "QlmLicense.CheckOfflineValidity", "Time difference check failed: " + returnMsg);
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            if (maxDaysOffline != -1)
            {
                // A successful contact resets the offline-day counter, but only when an offline
                // limit is in force.
                StoreDaysOffline(0);
            }
            LogMessage(4, 455, "QlmLicense.CheckOfflineValidity", "output: success=" + ObjConvert.ToString(true));
            return true;
        }

        ////////////////////////////////////////////////////////////////////////
        // Archive licenses  by activation keys or All
        ///////////////////////////////////////////////////////////////////////
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            // The response starts empty and is filled either with the server's result or with an
            // error message.
            response = string.Empty;
            // Initialization and the URL must be set before the proxy or REST URL is built below.
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // The key list is encrypted with the web service password and encoding before it
                // is sent over either transport.
                string keys = wsUtils.StringEncrypt(activationKeys, wsUtils.GetEncryptionPassword(), encryptionEncoding);
                if (IsHostedQlmWebServices(webServiceUrl))
                {
                    // Hosted services are called through a REST URL derived from the given URL;
                    // other URLs go through the SOAP proxy.
                    response = ArchiveLicensesOnHostedServer(GetRestServiceUrl(webServiceUrl), keys, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    var service = GetLicenseServicesProxy(webServiceUrl, ActiveSoapEngine, enableSoapExtension);
                    // .Result blocks until the asynchronous SOAP call completes, making this
                    // method synchronous.
                    response = service.ArchiveLicensesAsync(QlmWebServiceUtils.soapExtension, keys, revoked, expiredTrials, expiredDays, from, to, simulate).Result.result;
                }
            }
            catch (WebException wex)
            {
                // A WebException is not thrown to the caller; it becomes an invalid-URL message
                // returned in response.
                response = QlmWebServiceUtils.GetWebServiceUrlIsInvalidMessage(this, Resources.GetString_WebServiceError(), wex, webServiceUrl);
            }
        }

        ////////////////////////////////////////////////////////////////////////
        // Unarchive Single or Multiple unuseful license by activation key.
        ///////////////////////////////////////////////////////////////////////
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            // The steps mirror ArchiveLicenses: the response starts empty, the call is initialized
            // and the URL set before the keys are encrypted.
            response = string.Empty;
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // The same encryption as archiving, so both operations send keys in the same form.
                string keys = wsUtils.StringEncrypt(activationKeys, wsUtils.GetEncryptionPassword(), encryptionEncoding);

                if (IsHostedQlmWebServices(webServiceUrl))
                {
                    response = UnarchiveLicensesOnHostedServer(GetRestServiceUrl(webServiceUrl), keys);
                }
                else
                {
                    var service = GetLicenseServicesProxy(webServiceUrl, ActiveSoapEngine, enableSoapExtension);
                    // Blocks on the SOAP task just as in ArchiveLicenses.
                    response = service.UnarchiveLicensesAsync(QlmWebServiceUtils.soapExtension, keys).Result.result;
                }
            }
            catch (WebException wex)
            {
                // As in ArchiveLicenses, only a WebException is turned into a message in response.
                response = QlmWebServiceUtils.GetWebServiceUrlIsInvalidMessage(this, Resources.GetString_WebServiceError(), wex, webServiceUrl);
            }
        }
    }
}
