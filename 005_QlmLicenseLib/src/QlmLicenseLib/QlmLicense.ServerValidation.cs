/*
 * Validates a license against a license server and archives or unarchives licenses there, as
 * members of the partial QlmLicense class. ValidateLicenseOnServerEx2 first settles the cases that
 * need no server round trip: no connectivity, a validation too soon after the last one, a locally
 * invalid or exempt key, or an unsupported license type. It then runs an offline-tolerance check,
 * calls the server, parses the reply into the caller's ILicenseInfo, and acts on the returned
 * error code by removing license data or handling expiry. For the call it temporarily switches the
 * object's active web service URL and restores it in a finally block. ArchiveLicenses and
 * UnarchiveLicenses share one pattern: encrypt the key list, send it through either a hosted
 * client or a SOAP QlmService client, and turn a WebException into the response text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Web;

using System.Security.Cryptography.Xml;
using Microsoft.Win32;
using System.Management;
using System.Security.Principal;

using QlmLicenseLib.QlmWebService;
using System.Xml.Serialization;
using System.ComponentModel;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Checks whether the license may still be used while the license server cannot be reached,
        /// and whether the local clock differs too much from the server time.
        /// </summary>
        private bool CheckOfflineTolerance(string webServiceUrl, string activationKey, string computerKey, out string message, out EServerErrorCode errorCode)
        {
            // Both outputs start at neutral values; a true return with NoError means the server
            // time was fetched and the clocks agree.
            message = string.Empty;
            errorCode = EServerErrorCode.NoError;
            //
            string serverError = null;
            DateTime serverTime = default;
            // The maximum is read before the server is contacted because both branches below
            // depend on it: -1 turns off offline counting, and 0 allows no offline use at all.
            int maxDaysOffline = MaxDaysOfflineReader.Read(this, activationKey, computerKey);
            // A failed time fetch is treated as the server being unreachable; serverError then
            // holds the text appended to the connection failure message.
            if (!ServerTimeReader.TryGetServerTime(this, webServiceUrl, ref serverError, ref serverTime))
            {
                message = StringConcatenator.Concat(ConnectionFailureMessages.GetPrefix(), serverError);
                DiagnosticLogger.Write(1, 200, StringResourceLookup.Get(71779), MessageFormatter.Format(StringResourceLookup.Get(71793), serverError));
                // With offline counting off (-1), an unreachable server still yields true, flagged
                // with ConnectionToServer_Failed so the caller can tell it apart from a confirmed
                // check.
                if (maxDaysOffline == -1)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }

                bool daysOfflineChanged = false;
                // DaysOfflineReader reports through daysOfflineChanged whether the count moved,
                // and the count is persisted only then, so calls that leave the count unchanged do
                // not rewrite storage.
                int daysOffline = DaysOfflineReader.Read(this, ref daysOfflineChanged);
                if (daysOfflineChanged)
                    DaysOfflineWriter.Write(this, daysOffline);

                // Example: with a maximum of 7, a count of 7 still passes and 8 fails; a maximum
                // of 0 fails even with a count of 0.
                if (maxDaysOffline == 0 || daysOffline > maxDaysOffline)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                    // The limit message, formatted with productName, is placed ahead of the
                    // connection failure text built above, so the caller sees both reasons.
                    message = global::MessageFormatter.Join(MessageFormatter.Format(OfflineLimitMessages.GetFormat(), productName), SingletonHolder313.Get(), message);
                    return false;
                }

                // Within the allowance the result is true, but errorCode stays
                // ConnectionToServer_Failed so callers can see that the server was not reached.
                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // Once the server time is known, the local clock is compared against it; a gap above
            // 24, in the units TimeDifferenceReader.Read returns, rejects the check whatever the
            // offline settings are.
            TimeSpan difference = DateDifferenceCalculator.Calculate(serverTime, DefaultDateTimeProvider.GetNow());
            if (TimeDifferenceReader.Read(ref difference) > 24d)
            {
                message = MessageFormatter.Format(TimeDifferenceMessages.GetFormat(), TimeDifferenceReader.Read(ref difference));
                DiagnosticLogger.Write(1, 205, StringResourceLookup.Get(71779), MessageFormatter.Format(StringResourceLookup.Get(71708), message));
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            // A successful contact resets the stored offline count to 0, so the offline allowance
            // starts over after each reachable check; this is skipped when counting is off.
            if (maxDaysOffline != -1)
                DaysOfflineWriter.Write(this, 0);
            DiagnosticLogger.Write(4, 455, StringResourceLookup.Get(71779), MessageFormatter4.Format(StringResourceLookup.Get(72642), []));
            return true;
        }

        /// <summary>
        /// Sends an archive request for the given activation keys and passes the revoked,
        /// expiredTrials, expiredDays, from, to and simulate arguments to the server unchanged; the
        /// server's text comes back in response.
        /// </summary>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays,
            DateTime from, DateTime to, bool simulate, out string response)
        {
            response = string.Empty;
            // The license session is started and the URL bound to this object before the request
            // is built; both run outside the try, so any exception they throw reaches the caller.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            // Only WebException is caught here; any other exception, including one raised while
            // encrypting the key list with wsUtils and encryptionEncoding, propagates to the
            // caller.
            try
            {
                //create the content for the request first
                string sourceString = ActivationKeyEncryptor.Encrypt(wsUtils, activationKeys, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                //
                //first check is destination server is a hosted web service.
                if (ServiceAvailabilityChecker.IsHostedService(this, webServiceUrl))
                {
                    // Hosted servers receive the encrypted key list through the hosted client at
                    // the endpoint resolved for this URL.
                    response = HostedArchiveClient.ArchiveLicenses(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), sourceString, revoked, expiredTrials,
                                        expiredDays, from, to, simulate);
                }
                else
                {
                    // Other servers are called through a SOAP QlmService client built from this
                    // object's service configuration and enableSoapExtension; the shared
                    // QlmWebServiceUtils.soapExtension is passed along with the request.
                    QlmWebService.QlmService QlmService = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.Get(this), enableSoapExtension);
                    // Only the result field of the parsed reply is returned to the caller.
                    response = ArchiveResponseReader.Read(ArchiveRequestSender.Send(QlmService, QlmWebServiceUtils.soapExtension, sourceString, revoked, expiredTrials,
                                        expiredDays, from, to, simulate)).result;
                }
            }
            catch (WebException e)
            {
                // A network failure becomes a formatted error message in response instead of an
                // exception, so callers must inspect the text to tell success from failure.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), e, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Follows ArchiveLicenses step for step: same session start, URL binding, key encryption
        /// and hosted-or-SOAP branch, but only the encrypted key list is sent.
        /// </summary>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                //create the content for the request first
                string sourceString = ActivationKeyEncryptor.Encrypt(wsUtils, activationKeys, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                //
                //first check is destination server is a hosted web service.
                if (ServiceAvailabilityChecker.IsHostedService(this, webServiceUrl))
                {
                    response = HostedUnarchiveClient.UnarchiveLicenses(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), sourceString);
                }
                else
                {
                    QlmWebService.QlmService QlmService = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.Get(this), enableSoapExtension);
                    // The SOAP path returns just the result field of the parsed unarchive reply.
                    response = UnarchiveResponseReader.Read(UnarchiveRequestSender.Send(QlmService, QlmWebServiceUtils.soapExtension, sourceString)).result;
                }
            }
            catch (WebException e)
            {
                // As with archiving, a WebException is returned as message text rather than
                // rethrown.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), e, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Validates the license on the license server.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The license server URL. When empty, the default web service URL is used.
        /// </param>
        /// <param name="activationKey">
        /// The license activation key.
        /// </param>
        /// <param name="computerKey">
        /// The computer key of the license.
        /// </param>
        /// <param name="computerID">
        /// The computer ID associated with the license, if any.
        /// </param>
        /// <param name="computerName">
        /// The computer name. When empty, the local computer name is used.
        /// </param>
        /// <param name="autoReactivate">
        /// Whether the license server may reactivate the license.
        /// </param>
        /// <param name="li">
        /// The license information returned by the server.
        /// </param>
        /// <param name="errorCode">
        /// An output error code.
        /// </param>
        /// <param name="returnMsg">
        /// An output message.
        /// </param>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey,
                                        string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            // validateOnServer is the return value and stays true through every early skip exit,
            // so a true result does not by itself mean the server confirmed the license.
            bool validateOnServer = true;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            // A null li is replaced with a fresh instance so the parser below always has an object
            // to fill; the caller receives it through the ref parameter.
            if (li == null)
                li = LicenseInfoFactory.Create();

            // previousWebServiceUrl stays empty unless the active URL is switched below; the
            // finally block restores only a non-empty value.
            string previousWebServiceUrl = string.Empty;
            string serverResponse = null;
            DateTime lastValidation = default;
            string serverError = null;
            DateTime serverTime = default;
            //
            try
            {
                DiagnosticLogger.Write(4, 170, StringResourceLookup.Get(66147), MessageFormatter4.Format(StringResourceLookup.Get(66161),
                    [webServiceUrl, activationKey, computerKey, computerID]));
                //
                if (!ServerConnectivityChecker.CanConnect(this))
                {
                    // Without connectivity the method returns true with an explanatory message and
                    // errorCode NoError, so the license is not refused at this point.
                    returnMsg = ErrorMessageBuilder.Build(this, StringResourceLookup.Get(66076), null, webServiceUrl);
                    DiagnosticLogger.Write(4, 175, StringResourceLookup.Get(66147), MessageFormatter4.Format(StringResourceLookup.Get(73164), []));
                    return true;
                }

                // An empty URL falls back to defaultWebServiceUrl before the hosted-server test,
                // and for hosted servers the validation interval is raised to at least the hosted
                // minimum.
                if (VersionStringChecker.IsNullOrEmpty(webServiceUrl))
                    webServiceUrl = defaultWebServiceUrl;
                //
                if (HostedServerDetector.IsHostedServer(webServiceUrl) &&
                    maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers)
                    ValidationFrequencySetter.SetMaxFrequency(this, maxServerSideValidationFrequencyHostedServers);
                //take note of possible enforcement of validations               
                if (enforceServerSideValidationFrequency == true && maxServerSideValidationFrequency != -1)
                {
                    // LastValidationTimer returns the time elapsed since the last validation and
                    // fills lastValidation through the ref argument.
                    TimeSpan ts = LastValidationTimer.GetElapsed(this, ref lastValidation);

                    // Enforcement applies only when enforceServerSideValidationFrequency is true
                    // and the interval is not -1; a call made sooner than that interval returns
                    // true without contacting the server.
                    if (ValidationIntervalReader.Read(ref ts) < maxServerSideValidationFrequency)
                    {
                        returnMsg = ErrorMessageBuilder.Build(this, StringResourceLookup.Get(73213), null, webServiceUrl);
                        DiagnosticLogger.Write(4, 177, StringResourceLookup.Get(66147), MessageFormatter4.Format(StringResourceLookup.Get(73064), []));
                        return true;
                    }
                }

                if (VersionStringChecker.IsNullOrEmpty(webServiceUrl))
                    webServiceUrl = defaultWebServiceUrl;
                else
                {
                    // The object's current URL is saved and the requested one made active for the
                    // rest of this call; the finally block puts the saved one back, even when an
                    // exception is thrown.
                    previousWebServiceUrl = WebServiceResolver.GetCurrentUrl(this);
                    ActiveUrlSetter.Set(this, webServiceUrl);
                }

                // Starts from this object's license type; a non-empty activationKey replaces it
                // below with the type read from the checked copy.
                ELicenseType licenseType = LicenseTypeReader.GetLicenseType(this);
                //
                if (!VersionStringChecker.IsNullOrEmpty(activationKey))
                {
                    // The key is checked locally on a copy whose validateOnServer is cleared and
                    // whose engine is set to DotNet, so LicenseKeyValidator works on that copy
                    // rather than on this instance.
                    QlmLicense localLicense = LicenseCopyFactory.Create(this, false);
                    localLicense.validateOnServer = false;
                    EngineLibrarySetter.Set(localLicense, ELicenseEngineLibrary.DotNet);
                    DiagnosticLogger.Write(4, 180, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(72915), activationKey));
                    returnMsg = LicenseKeyValidator.Validate(localLicense, activationKey, string.Empty, ELicenseBinding.None, true, true, true);
                    int currentStatus = (int)LicenseStatusReader.GetStatus(localLicense);

                    // Status bits 8, 16, 128 and 256 each reject the key before any server
                    // contact; for example, a status of 24 (8|16) or of 128 fails, while a status
                    // with none of these bits continues.
                    if (FlagChecker.HasFlag(currentStatus, 8) ||
                        FlagChecker.HasFlag(currentStatus, 16) ||
                        FlagChecker.HasFlag(currentStatus, 256) ||
                        FlagChecker.HasFlag(currentStatus, 128))
                    {
                        returnMsg = MessageFormatter.Format(InvalidKeyMessages.GetFormat(), activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        DiagnosticLogger.Write(1, 184, StringResourceLookup.Get(66147), ArgFormatter.Format(StringResourceLookup.Get(72843), activationKey, currentStatus, returnMsg));
                        return false;
                    }
                    //
                    licenseType = LicenseIdProvider.GetLicenseType(localLicense);
                    DiagnosticLogger.Write(4, 185, StringResourceLookup.Get(66147), ArgFormatter.Format(StringResourceLookup.Get(72817), activationKey, licenseType.ToString(), returnMsg));
                }

                // Empty URLs were already replaced with defaultWebServiceUrl, so this branch is
                // taken only when that default is empty too; it fails with
                // ConnectionToServer_Error.
                if (VersionStringChecker.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = MissingUrlMessages.Get();
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    DiagnosticLogger.Write(1, 190, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(73665), returnMsg));
                    return false;
                }
                //
                if (VersionStringChecker.IsNullOrEmpty(activationKey))
                {
                    // A missing key returns false while errorCode remains NoError; only returnMsg
                    // carries the reason.
                    returnMsg = ActivationMessages.GetMissingKeyMessage();
                    DiagnosticLogger.Write(4, 195, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(73616), returnMsg));
                    return false;
                }
                //
                if (ServerValidationExemption.IsExempt(this, licenseType))
                {
                    // Exempt license types succeed without any server call.
                    returnMsg = StringResourceLookup.Get(73568);
                    DiagnosticLogger.Write(4, 176, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(73502), returnMsg));
                    return true;
                }

                if (!LicenseTypeSupportChecker.IsSupported(this, licenseType))
                {
                    // Unsupported license types return false, again with errorCode left at
                    // NoError.
                    returnMsg = MessageFormatterEx.Format(StringResourceLookup.Get(73420), activationKey, licenseType.ToString());
                    DiagnosticLogger.Write(4, 195, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(73373), returnMsg));
                    return false;
                }

                // The offline-tolerance check runs before the main request; a false result ends
                // the method with the code and message it set.
                if (!OfflineToleranceChecker.Check(this, webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode))
                    return false;
                //
                if (errorCode != EServerErrorCode.NoError)
                {
                    // A true result with a code other than NoError, such as
                    // ConnectionToServer_Failed within the offline allowance, also ends here and
                    // skips the validation request.
                    return true;
                }

                // When the policy allows, the keys are written to local storage before the server
                // call, so they are stored whatever the server answers.
                if (LocalKeyPolicy.ShouldPersist(this))
                    LocalKeyWriter.Write(this, activationKey, computerKey, computerID, null, null, null);

                //
                if (VersionStringChecker.IsNullOrEmpty(computerName))
                    computerName = ServerErrorDefaults.GetComputerName();
                //                
                DiagnosticLogger.Write(4, 780, StringResourceLookup.Get(66147), StringResourceLookup.Get(73309));

                // ServerValidationCall.Fails reports failure, so its result is inverted;
                // computerName has already fallen back to the local name when empty, and the raw
                // reply lands in serverResponse.
                validateOnServer = !ServerValidationCall.Fails(this, webServiceUrl, activationKey, computerKey, computerID, computerName,
                    ProductPropertyProvider.Get(this), autoReactivate, EComputerType.None, ComputerNameReader.Read(this), ref serverResponse);
                DiagnosticLogger.Write(4, 785, StringResourceLookup.Get(66147), StringConcatenator.Concat(StringResourceLookup.Get(73249), serverResponse));
                // The reply is parsed into li and returnMsg in both outcomes, so the error-code
                // checks below read what the server returned.
                LicenseResponseParser.Parse(this, serverResponse, ref li, ref returnMsg);

                if (!validateOnServer)
                {
                    // For exception or connection error codes the server time is fetched again;
                    // only if that also fails does the offline-tolerance check decide the result,
                    // otherwise validateOnServer stays false.
                    errorCode = ErrorCodeReader.GetErrorCode(li);
                    if (errorCode == EServerErrorCode.Exception || errorCode == EServerErrorCode.ConnectionToServer_Error ||
                          errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        if (!ServerTimeReader.TryGetServerTime(this, webServiceUrl, ref serverError, ref serverTime))
                            validateOnServer = OfflineToleranceChecker.Check(this, webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode);
                    }
                    else if (ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.License_Illegal ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.License_Revoked ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.RequestBlocked_ComputerIDRestriction ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.RequestBlocked_IpRestriction ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.RequestBlocked_OperationDisabled ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.RequestBlocked_CountryRestriction ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.License_NotFound ||
                             ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.License_NoProduct)
                    {
                        // These codes (illegal, revoked, not found, no product, or a request
                        // blocked by computer ID, IP, country or a disabled operation) cause the
                        // locally stored license data to be removed after logging.
                        DiagnosticLogger.Write(1, 210, StringResourceLookup.Get(66147), MessageFormatterEx.Format(StringResourceLookup.Get(72156), returnMsg, ErrorCodeReader.GetErrorCode(li)));
                        LicenseDataRemover.Remove(this);
                    }
                    else if (ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.License_Expired)
                    {
                        // Expired licenses go to ExpiredLicenseHandler instead of having their
                        // data removed.
                        ExpiredLicenseHandler.Handle(this);
                    }
                    //
                    DiagnosticLogger.Write(1, 215, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(72008), returnMsg));
                }
                else
                {
                    // On success, any message parsed from the reply is replaced with the standard
                    // success text.
                    returnMsg = ValidationMessages.GetSuccessMessage();
                    DiagnosticLogger.Write(4, 220, StringResourceLookup.Get(66147), MessageFormatter.Format(StringResourceLookup.Get(72046), ErrorCodeReader.GetErrorCode(li)));
                    //
                    if (ErrorCodeReader.GetErrorCode(li) == EServerErrorCode.NoError)
                    {
                        // The log details are built inside their own try, so an exception while
                        // formatting them is logged but leaves the successful result unchanged.
                        try
                        {
                            StringBuilder moId = StringBuilderPool.Create();

                            // An expiry entry is appended according to OfflineDateComparer's
                            // comparison of the expiry date with DateTime.MinValue.
                            if (OfflineDateComparer.Compare(ExpiryReader.GetExpiryDate(li), DateTime.MinValue))
                            {
                                DateTime expiryDate = ExpiryReader.GetExpiryDate(li);
                                StringBuilderAppender.AppendFormat(moId, StringResourceLookup.Get(71971), activationKey,
                                    DateStringConverter.Format(ref expiryDate, StringResourceLookup.Get(71882)));
                            }
                            if (!VersionStringChecker.IsNullOrEmpty(ProductNameReader.Read(li)))
                            {
                                StringBuilderAppender.AppendFormat(moId, StringResourceLookup.Get(71884), activationKey, ProductNameReader.Read(li));
                            }

                            // A days-remaining value of -1 adds no entry.
                            if (DaysRemainingReader.Read(li) != -1)
                            {
                                StringBuilderAppender.AppendFormat(moId, StringResourceLookup.Get(71923), activationKey, DaysRemainingReader.Read(li));
                            }

                            // The details entry is logged only when at least one piece was
                            // appended.
                            if (StringBuilderLength.Get(moId) > 0)
                            {
                                DiagnosticLogger.Write(4, 221, StringResourceLookup.Get(66147), StringConverter.Convert(moId));
                            }
                            else
                            {
                                lastSuccessfulServerSideValidation = DefaultDateTimeProvider.GetNow();
                            }
                        }
                        catch (Exception license1)
                        {
                            DiagnosticLogger.Write(1, 790, StringResourceLookup.Get(66147), global::MessageFormatter.Join(StringResourceLookup.Get(71836),
                                ExceptionMessageFormatter.GetMessage(license1), StringResourceLookup.Get(71870)));
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger qlmDebugException)
            {
                // A QlmExceptionDebugger is reported as Qlm_License_Error; any other exception
                // becomes EServerErrorCode.Exception with its stack trace logged, and both make
                // the method return false.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = ExceptionMessageFormatter.GetMessage(qlmDebugException);
                validateOnServer = false;
                DiagnosticLogger.Write(1, 460, StringResourceLookup.Get(66147), global::MessageFormatter.Join(StringResourceLookup.Get(71836),
                    ExceptionMessageFormatter.GetMessage(qlmDebugException), StringResourceLookup.Get(71761)));
            }
            catch (Exception exception)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = ExceptionMessageFormatter.GetMessage(exception);
                validateOnServer = false;
                DiagnosticLogger.Write(1, 461, StringResourceLookup.Get(66147), SingletonHolder031.Join(StringResourceLookup.Get(71836),
                    ExceptionMessageFormatter.GetMessage(exception), StringResourceLookup.Get(71763), StackTraceFormatter.Format(exception)));
            }
            finally
            {
                // Restores the saved URL on every exit path, including the early returns inside
                // the try.
                if (!VersionStringChecker.IsNullOrEmpty(previousWebServiceUrl))
                    ActiveUrlSetter.Set(this, previousWebServiceUrl);
            }

            // Reached after the try completes or after an exception is caught; the early returns
            // inside the try never get here.
            return validateOnServer;
        }
    }
}
