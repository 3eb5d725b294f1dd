/*
 * Validates a license against a remote license web service, falls back to local offline rules when
 * that service can't be reached, and offers two administrative calls that archive or unarchive
 * licenses. ValidateLicenseOnServerEx2 runs a chain of gating checks first: whether a new
 * connection is needed, the minimum hours between server validations, a local check of the
 * activation key's property flags, and the license type. It then calls IsOfflineLicenseValid to
 * decide whether offline use is still allowed before it contacts the server. Error codes parsed
 * from the server response decide whether to rerun the offline check, clear the stored license
 * properties, or clear the license load file. The archive methods choose REST or SOAP from the URL
 * and turn a WebException into a response message.
 */
using System;
using System.Net;
using System.Data.OleDb;
using Newtonsoft.Json;
using System.Text;
using Microsoft.Win32;
using QlmLicenseLib.QlmWebService;
using QlmServerUtils;
using System.Data.Common;
using IsUtils;

namespace QlmLicenseLib
{
    #region Connection to QLM web service

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Server side date validation

        /// <summary>
        /// A true result does not always mean the server confirmed the license. Several exits
        /// return true without any server call: no new connection needed, the frequency limit not
        /// yet reached, an inactive license type, or an offline fallback with an error code set.
        /// Callers should read errorCode and returnMsg as well. li is created when null and filled
        /// from the server response.
        /// </summary>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID,
           string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            bool ret = true;
            bool startNewConnection;
            DateTime dotNetLastSuccessfulValidation;
            QlmLicense sc;
            int licProperties;
            ELicenseType licenseType;
            string response = null;

            returnMsg = String.Empty;
            errorCode = EServerErrorCode.NoError;

            if (li == null) li = new LicenseInfo();

            var oldWebServiceUrl = String.Empty;

            try
            {
                Log.Information(Constants.QLM_LICENSE_ERROR, $"Enter: {webServiceUrl}::{activationKey}::{computerKey}::{computerID}");

                startNewConnection = NewWebServiceConnectionRequired();
                if (startNewConnection == false)
                {
                    // Skipping the server here counts as success; only the message explains why.
                    returnMsg = Resources.NewWebServiceConnectionRequired.Replace("%1%", webServiceUrl);
                    Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + Resources.NewWebServiceConnectionRequired.Replace("%1%", webServiceUrl));
                    return true;
                }

                if (String.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }

                #region Server side validation frequency

                // Hosted servers get at least the hosted-server interval. For example, with a
                // current maximum of 1 hour and a hosted minimum of 24, the maximum is raised to
                // 24 before the check below.
                if (UrlChecker.IsHostedServer(webServiceUrl) && maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers)
                {
                    SetMaxServerSideValidationFrequency(maxServerSideValidationFrequencyHostedServers);
                }

                // A maximum of -1 turns the interval check off.
                if (enforceServerSideValidationFrequency && (maxServerSideValidationFrequency != -1))
                {
                    // The returned value is the time elapsed since the last successful server
                    // validation. With a 24-hour maximum and a validation 5 hours ago, 5 < 24, so
                    // the call returns true with the frequency message and never reaches the
                    // server.
                    var lastSuccessfulValidation = GetLastSuccessfulServerSideValidation(out dotNetLastSuccessfulValidation);
                    var hours = (lastSuccessfulValidation).TotalHours;
                    if (hours < maxServerSideValidationFrequency)
                    {
                        returnMsg = Resources.ServerSideValidationFrequencyExceeded.Replace("%1%", webServiceUrl);
                        Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + Resources.ServerSideValidationFrequencyExceeded);
                        return true;
                    }
                }

                #endregion

                if (String.IsNullOrEmpty(webServiceUrl) == false)
                {
                    // The previous history URL is kept so the finally block can restore it; the
                    // URL passed in is recorded only for the duration of this call.
                    oldWebServiceUrl = GetLicenseWebServiceUrlHistory();
                    SetLicenseWebServiceUrlHistory(webServiceUrl);
                }
                else
                {
                    webServiceUrl = defaultWebServiceUrl;
                }

                // Starts with this instance's license type, which is replaced by the locally
                // loaded license's type when a key is given.
                licenseType = GetLicenseType();
                if (String.IsNullOrEmpty(activationKey) == false)
                {
                    // The local license is loaded into a separate instance, with validateOnServer
                    // cleared and the engine set to DotNet, before its properties are checked.
                    sc = LoadDotNetLicense(false);
                    sc.validateOnServer = false;
                    sc.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                    Log.Information(Constants.QLM_LICENSE_ERROR, String.Format(Resources.ValidatingLicenseLocally, activationKey));

                    returnMsg = sc.CheckDotNetLicensePropertiesDyMsg(activationKey, String.Empty, ELicenseBinding.None, true, true, true);
                    licProperties = Convert.ToInt32(sc.GetDotNetLicensePropertiesDy());
                    // If any of bits 8, 16, 128 or 256 is set, the key is rejected before any
                    // server call. For example, flags 136 contain 128 and 8 and are rejected,
                    // while flags 4 pass.
                    if (((licProperties & 8) != 0) || ((licProperties & 16) != 0) || ((licProperties & 256) != 0) || ((licProperties & 128) != 0))
                    {
                        returnMsg = String.Format(Resources.ActivationKeyIsNotValid, activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        Log.Information(Constants.QLM_LICENSE_ERROR, Resources.LicenseIsNotValid.Replace("%1%", activationKey).Replace("%2%", licProperties.ToString()) + ": " + returnMsg);
                        return false;
                    }

                    licenseType = sc.GetLicenseType();
                    Log.Information(Constants.QLM_LICENSE_ERROR, String.Format(Resources.LicenseValidatedLocally, activationKey, licenseType.ToString(), returnMsg));
                }

                // After both default substitutions, an empty URL leaves no server to contact, so
                // the call fails with a connection error.
                if (String.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = Resources.ConnectionToQlmServerCouldNotBeEstablished;
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + returnMsg);
                    return false;
                }

                // A missing key returns false, while errorCode remains NoError.
                if (String.IsNullOrEmpty(activationKey))
                {
                    returnMsg = Localize.NoLicenseRegistered;
                    Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + returnMsg);
                    return false;
                }

                // Inactive license types count as valid and are never sent to the server.
                var isInactive = IsLicenseTypeInactive(licenseType);
                if (isInactive)
                {
                    returnMsg = Localize.LicenseIsInActive;
                    Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + returnMsg);
                    return true;
                }

                if (IsLicenseTypeSupported(licenseType) == false)
                {
                    returnMsg = String.Format(Resources.LicenseTypeNotSupported, activationKey, licenseType.ToString());
                    Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + returnMsg);
                    return false;
                }

                // The offline rules run before the server call. A false result means that either
                // the maximum offline days or the 24-hour clock gap was exceeded, and validation
                // stops with the code that check set.
                if (IsOfflineLicenseValid(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode) == false)
                {
                    return false;
                }

                // A non-zero code after a successful offline check comes from the branch where the
                // host could not report a last validation but offline days were still allowed.
                // That case returns true without contacting the server.
                if ((Int32)errorCode != 0)
                {
                    return true;
                }

                // The computer key and ID are reset to the supplied values only when the network
                // is reported online.
                var online = ResetStateIfNetworkIsOffline();
                if (online)
                {
                    ResetToComputerKeyAndId(activationKey, computerKey, computerID, null, null, null);
                }

                if (String.IsNullOrEmpty(computerName))
                {
                    computerName = Environment.MachineName;
                }

                Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ValidateLicenseOnServer);

                #region Client side connection validation

                // The result is the inverse of the has-errors call. The response is filled by
                // reference and parsed even on failure, because the branches below read
                // li.ErrorCode from it.
                ret = !ValidateLicenseOnServerHasErrors(webServiceUrl, activationKey, computerKey, computerID, computerName, GetWebServiceInstanceId(), autoReactivate, EComputerType.None, IsTrial(), ref response);

                Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ValidateLicenseOnServerResponse + response);

                ParseLicenseInfo(response, ref li, ref returnMsg);

                #endregion

                if (ret == false)
                {
                    errorCode = li.ErrorCode;

                    //if server validation times out, fall back to client side validation
                    if ((errorCode == EServerErrorCode.Exception) || (errorCode == EServerErrorCode.ConnectionToServer_Error) || (errorCode == EServerErrorCode.ConnectionToServer_Failed))
                    {
                        // The offline rules are rerun only when the host also cannot report a last
                        // successful validation. If it can, ret stays false and the server's error
                        // code is kept.
                        if (GetLastSuccessfulServerSideValidationFromWcfHost(webServiceUrl, out var error, out var recentLastSuccessfulServerSideValidation) == false)
                        {
                            // This can turn the result back into true, with
                            // ConnectionToServer_Failed, while offline days remain.
                            ret = IsOfflineLicenseValid(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode);
                        }
                    }
                    else
                    {
                        // These definitive refusals from the server clear the stored dynamic
                        // license properties. An expired license instead clears the load file, and
                        // any other code leaves local state unchanged.
                        if (li.ErrorCode == EServerErrorCode.License_Illegal ||
                            li.ErrorCode == EServerErrorCode.License_Revoked ||
                            li.ErrorCode == EServerErrorCode.RequestBlocked_ComputerIDRestriction ||
                            li.ErrorCode == EServerErrorCode.RequestBlocked_IpRestriction ||
                            li.ErrorCode == EServerErrorCode.RequestBlocked_OperationDisabled ||
                            li.ErrorCode == EServerErrorCode.RequestBlocked_CountryRestriction ||
                            li.ErrorCode == EServerErrorCode.License_NotFound ||
                            li.ErrorCode == EServerErrorCode.License_NoProduct)
                        {
                            Log.Information(Constants.QLM_LICENSE_ERROR, returnMsg + " : " + li.ErrorCode);
                            ResetDotNetLicensePropertiesDy();
                        }
                        else if (li.ErrorCode == EServerErrorCode.License_Expired)
                        {
                            ClearLicenseLoadFile();
                        }
                    }

                    Log.Information(Constants.QLM_LICENSE_ERROR, "result=" + returnMsg);
                }
                else
                {
                    // Only a NoError result goes on to record licensee details.
                    returnMsg = Resources.LicenseIsValid;

                    Log.Information(Constants.QLM_LICENSE_ERROR, String.Format(Resources.SuccessfullyValidatedLicense, li.ErrorCode));

                    if (li.ErrorCode == EServerErrorCode.NoError)
                    {
                        try
                        {
                            var val = new StringBuilder();

                            // DateTime.MinValue stands for no expiry date and -1 for no
                            // maintenance days, so those fields are skipped.
                            if (li.LicenseeInfo.ExpiryDate != DateTime.MinValue)
                            {
                                val.AppendFormatLine("<ExpiryDate><![CDATA[{0}::{1}]]></ExpiryDate>", activationKey, li.LicenseeInfo.ExpiryDate.ToString("d"));
                            }

                            if (String.IsNullOrEmpty(li.Licensee.Email) == false)
                            {
                                val.AppendFormatLine("<Email><![CDATA[{0}::{1}]]></Email>", activationKey, li.Licensee.Email);
                            }

                            if (li.Licensee.MaintenanceDays != -1)
                            {
                                val.AppendFormatLine("<MaintenanceDays><![CDATA[{0}::{1}]]></MaintenanceDays>", activationKey, li.Licensee.MaintenanceDays);
                            }

                            if (val.Length > 0)
                            {
                                Log.Information(Constants.QLM_LICENSE_ERROR, val.ToString());
                            }
                            else
                            {
                                // The last-successful-validation timestamp is set to UtcNow only
                                // when none of the three detail lines was produced.
                                lastSuccessfulServerSideValidation = DateTime.UtcNow;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while reading licensee details is only logged, and ret
                            // stays true.
                            Log.Information(Constants.QLM_LICENSE_ERROR, Resources.LicenseAndLicenseeInfoCouldNotBeRetrieved + " : " + ExceptionFormatter.DumpException(ex));
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger ex)
            {
                // The library-specific exception type maps to Qlm_License_Error. Any other
                // exception, handled below, maps to Exception, and both force a false result.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = ExceptionFormatter.DumpException(ex);
                ret = false;
                Log.Information(Constants.QLM_LICENSE_ERROR, Resources.ConnectionToQlmServerCouldNotBeEstablished + " : " + ExceptionFormatter.DumpException(ex));
            }
            catch (Exception ex)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = ExceptionFormatter.DumpException(ex);
                ret = false;
                Log.Information(Constants.QLM_LICENSE_ERROR, $"{Resources.ConnectionToQlmServerCouldNotBeEstablished} : {ExceptionFormatter.DumpException(ex)} : {ex.StackTrace}");
            }
            finally
            {
                // The previous URL is restored only if one existed; otherwise the URL set during
                // this call stays stored.
                if (String.IsNullOrEmpty(oldWebServiceUrl) == false)
                {
                    SetLicenseWebServiceUrlHistory(oldWebServiceUrl);
                }
            }

            return ret;
        }

        /// <summary>
        /// A maximum of -1 days offline turns day counting off, and 0 allows no offline days at
        /// all. When the host gives a timestamp, the rule is a gap of at most 24 hours from the
        /// current UTC time; when it doesn't, the offline-day count decides.
        /// </summary>
        private Boolean IsOfflineLicenseValid(string webServiceUrl, string activationKey, string computerKey,
            out string returnMsg, out EServerErrorCode errorCode)
        {
            DateTime lastSuccessfulServerSideValidationDt;
            string error;
            int maxDaysOffline;

            returnMsg = String.Empty;
            errorCode = EServerErrorCode.NoError;

            // The maximum is read before contacting the host because both branches below need it.
            maxDaysOffline = GetMaxDaysOffline(activationKey, computerKey);

            if (GetLastSuccessfulServerSideValidationFromWcfHost(webServiceUrl, out error, out lastSuccessfulServerSideValidationDt) == false)
            {
                returnMsg = Resources.LastServerValidationError + error;
                Log.Information(Constants.QLM_LICENSE_ERROR, String.Format(Resources.LastServerValidationNotRetrieved, error));

                if (maxDaysOffline != -1)
                {
                    // The offline-day count is saved back only when the getter reports that it
                    // changed.
                    var daysOffline = GetDaysOffline(out bool daysOfflineChanged);
                    if (daysOfflineChanged)
                    {
                        SetDaysOffline(daysOffline);
                    }

                    // The comparison is strict. With a maximum of 7, a count of 7 still passes,
                    // while 8 fails with MaxDaysOfflineExceeded.
                    if (maxDaysOffline == 0 || daysOffline > maxDaysOffline)
                    {
                        errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                        returnMsg = String.Format(Resources.MaxDaysOfflineExceeded, productName) + Environment.NewLine + returnMsg;
                        return false;
                    }
                }

                // Offline use is still allowed, but the code marks that the host was not reached,
                // and the caller acts on that.
                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // The host's timestamp is compared with UtcNow, so it is treated as UTC. A validation
            // 30 hours ago fails; one 10 hours ago passes.
            var span = DateTime.UtcNow - lastSuccessfulServerSideValidationDt;
            if (span.TotalHours > 24)
            {
                returnMsg = String.Format(Resources.TimeDifferenceExceedsThreshold, span.TotalHours);
                Log.Information(Constants.QLM_LICENSE_ERROR, String.Format(Resources.OfflineValidationFailed, returnMsg));
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            if (maxDaysOffline != -1)
            {
                // A fresh host timestamp resets the offline-day count to zero, but only while day
                // counting is turned on.
                SetDaysOffline(0);
            }

            Log.Information(Constants.QLM_LICENSE_ERROR, Resources.OfflineValidationSucceeded);

            return true;
        }

        #endregion

        /// <summary>
        /// Initialization and URL checks run outside the try, so their exceptions reach the caller.
        /// Inside the try only WebException is caught and turned into the response text; the
        /// filters are passed unchanged to either transport.
        /// </summary>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            response = string.Empty;

            EnsureWebServiceInitialized();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                // The key list is split and encoded with the web service's encryption key before
                // either transport sends it.
                var array = QlmWebServiceUtils.SplitAndEncoding(wsUtils, activationKeys, wsUtils.EncryptionKey, encryptionEncoding);

                QlmService qlmService = null;

                if (UseRestApi(webServiceUrl))
                {
                    response = ArchiveLicensesRest(GetRestApiUrl(webServiceUrl), array, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    // The SOAP path parses the raw service reply and returns only its result
                    // field.
                    qlmService = GetQlmService(webServiceUrl, GetWebServiceCredentials(), enableSoapExtension);
                    var result = QlmWebServiceUtils.ParseArchiveLicensesResponse(QlmWebServiceUtils.ArchiveLicenses(qlmService, QlmWebServiceUtils.soapExtension, array, revoked, expiredTrials, expiredDays, from, to, simulate));
                    response = result.result;
                }
            }
            catch (WebException ex)
            {
                response = ExceptionFormatter.DumpException(Localize.CheckWebAddress, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same path as ArchiveLicenses without any filters. Only WebException from
        /// inside the try is turned into the response, and errors from initialization or URL checks
        /// propagate.
        /// </summary>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            response = string.Empty;

            EnsureWebServiceInitialized();
            CheckWebServiceUrl(webServiceUrl);

            try
            {
                var array = QlmWebServiceUtils.SplitAndEncoding(wsUtils, activationKeys, wsUtils.EncryptionKey, encryptionEncoding);

                QlmService qlmService = null;

                if (UseRestApi(webServiceUrl))
                {
                    // The REST path returns the service's text directly; the SOAP path below
                    // parses its reply first.
                    response = UnarchiveLicensesRest(GetRestApiUrl(webServiceUrl), array);
                }
                else
                {
                    qlmService = GetQlmService(webServiceUrl, GetWebServiceCredentials(), enableSoapExtension);
                    var result = QlmWebServiceUtils.ParseUnarchiveLicensesResponse(QlmWebServiceUtils.UnarchiveLicenses(qlmService, QlmWebServiceUtils.soapExtension, array));
                    response = result.result;
                }
            }
            catch (WebException ex)
            {
                response = ExceptionFormatter.DumpException(Localize.CheckWebAddress, ex, webServiceUrl);
            }
        }
    }

    #endregion
}
