/*
 * Validates a license key against a license server and keeps track of how long the computer has
 * gone without reaching that server, storing that count in pipe-separated "cookies" held in a
 * file, in the registry or in a common-data folder. ValidateLicenseOnServerEx2 first checks the
 * key locally. It then calls ValidateServerConnection to ping the server and update the
 * days-offline counter, asks the server whether the computer is illegal, and deletes stored keys
 * for some server error codes. The "DO" cookie (legacy name "daysOffline") holds the offline day
 * count at index 0 and a date at index 1, which GetDaysOffline and GetTimeSinceServerSideCheck
 * read. StoreCookie and ReadCookie encrypt or decrypt the whole joined value when the default
 * crypto provider is selected. The remaining methods wrap admin server calls, each choosing
 * between a .NET Core endpoint and a SOAP proxy.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Validate the license key against the web service.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="computerID">computer ID</param>
        /// <param name="computerName">computer name</param>
        /// <param name="autoReactivate">used for computer locked licenses. Auto re-activates
        /// if computer name changes, but device-based computer ID remains the same</param>
        /// <param name="li">license info if called successfully</param>
        /// <param name="errorCode">error code if an exception occurs</param>
        /// <param name="returnMsg">message returned when an error occurs</param>
        /// <returns>Returns true if license is valid and false if license is invalid.
        /// If the server cannot be reached or <see cref="EServerErrorCode">the error is any other than one listed</see>, 
        /// the function returns true.
        /// You should check the errorCode and returnMsg variables each and every time for proper error handling.</returns>
        /// <remarks>Ensure that you read the documentation on how to validate licenses on the server.</remarks>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey,
            string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li,
            out EServerErrorCode errorCode, out string returnMsg)
        {
            // This local is the return value and shadows the field of the same name inside this
            // method. Any path that reaches the end without clearing it reports the license as
            // valid. Only the illegal-computer query, the connection retry and the two catch
            // blocks set it to false.
            bool validateOnServer = true;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;
            // A fresh LicenseInfo is created when none is passed, so ParseResults further down and
            // the caller always have an object to fill.
            if (li == null)
            {
                li = new LicenseInfo();
            }

            // This stays empty unless a caller URL replaces DefaultWebServiceUrl further down. The
            // finally block restores the default only when this is non-empty.
            string defaultWebServiceUrlBackup = string.Empty;

            try
            {
                LogEvent(4, 170, THIS_MODULE, string.Format("ValidateLicenseOnServer ({0}, {1}, {2}, {3})", webServiceUrl, activationKey,
                    computerKey, computerID));

                // When server validation is switched off, the call reports success without any
                // network traffic. The explanation goes back through returnMsg, and errorCode
                // stays NoError.
                if (!ValidateOnServer)
                {
                    returnMsg = ConstructErrorResponse("ValidateOnServer is not enabled [Client Error].", (WebException)null, webServiceUrl);
                    LogEvent(4, 175, THIS_MODULE, string.Format("ValidateLicenseOnServer - skipping validation."));
                    return true;
                }

                // The default URL is filled in before the hosted-server and frequency checks, so
                // those checks see the URL that will actually be called.
                if (string.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }

                //Check if the default value has changed and override it.
                if (IsBratelorHostedServer(webServiceUrl) && maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers)
                {
                    //force it to save.
                    this.MaxServerSideValidationFrequency = maxServerSideValidationFrequencyHostedServers;
                }

                // A frequency of -1 turns throttling off. If the last successful validation is
                // recent enough, the call is skipped and returns true. For example, a frequency of
                // 60 with the last success 30 minutes ago gives 30 < 60, so the call is skipped.
                // If no validation has ever succeeded, the elapsed time is TimeSpan.MaxValue and
                // the call is never skipped.
                if (enforceServerSideValidationFrequency && maxServerSideValidationFrequency != -1)
                {
                    //-- Check last validation time.
                    if (GetTimeSinceLastServerValidation(out DateTime lastOnlineCheck).TotalMinutes < maxServerSideValidationFrequency)
                    {
                        returnMsg = ConstructErrorResponse("ValidateOnServer call was skipped because of the maxServerSideValidationFrequency condition. [Client Error].", (WebException)null, webServiceUrl);
                        LogEvent(4, 177, THIS_MODULE, string.Format("ValidateLicenseOnServer - skipping validation because of the maxServerSideValidationFrequency condition."));
                        return true;
                    }
                }

                // A caller-supplied URL becomes DefaultWebServiceUrl only for the length of this
                // call, so that helpers reading the default use it. If the previous default was
                // empty, the backup is empty too and the finally block leaves the new URL in
                // place.
                if (string.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                else
                {
                    defaultWebServiceUrlBackup = DefaultWebServiceUrl;
                    DefaultWebServiceUrl = webServiceUrl;
                }

                // The type starts as this instance's license type and is replaced by the key's own
                // type once the key has been validated locally below.
                ELicenseType licenseType = LicenseType;

                if (!string.IsNullOrEmpty(activationKey))
                {
                    // A second license object checks the key locally with server validation turned
                    // off on that instance, so this check can't recurse into a server call. Its
                    // status and type are then read from that object.
                    QlmLicense license = new QlmLicense(this, false);
                    license.validateOnServer = false;
                    license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    LogEvent(4, 180, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validating activation key {0}", activationKey));
                    returnMsg = license.ValidateLicenseEx4(activationKey, string.Empty,
                        ELicenseBinding.None, true, true, true);
                    // If any one of the Expired, NotValid, Overused or SuspendedOrGrace flags is
                    // set, the call fails with License_NotValid before the server is contacted.
                    int status = (int)license.GetStatus();
                    if (HasFlag(status, (int)ELicenseStatus.Expired) || HasFlag(status, (int)ELicenseStatus.NotValid) ||
                       HasFlag(status, (int)ELicenseStatus.Overused) || HasFlag(status, (int)ELicenseStatus.SuspendedOrGrace))
                    {
                        returnMsg = string.Format(Resources.ResLicenseKeyInvalid, activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        LogEvent(1, 184, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validate activation key {0} failed. Status: {1}, Error: {2}. [Client Error]", activationKey, status, returnMsg));
                        return false;
                    }
                    licenseType = license.LicenseType;
                    LogEvent(4, 185, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validated activation key: {0}. Type: {1}. Result: {2}", activationKey, licenseType.ToString(), returnMsg));
                }

                // The URL can still be empty here if neither the caller nor the default supplied
                // one. That case is reported as a connection error.
                if (String.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = Resources.ResValidateOnServerNoLicenseServerUrl;
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    LogEvent(1, 190, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validated web service url. Result: {0}. [Client Error]", returnMsg));
                    return false;
                }

                // A missing key returns false, but errorCode stays NoError. Callers must read
                // returnMsg to tell this case apart.
                if (String.IsNullOrEmpty(activationKey))
                {
                    returnMsg = Resources.ResValidateOnServerNoActivationKey;
                    LogEvent(4, 195, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validated activation key. Result: {0}. [Client Error]", returnMsg));
                    return false;
                }

                // Generic license types skip the server entirely and count as valid. Any other
                // type that is not an activation license is rejected below.
                if (IsGenericLicense(licenseType))
                {
                    returnMsg = "ValidateOnServer skipped because the license type is generic.";
                    LogEvent(4, 176, THIS_MODULE, string.Format("ValidateLicenseOnServer - {0}. [Client Error]", returnMsg));
                    return true;
                }

                if (!IsActivationLicense(licenseType))
                {
                    returnMsg = string.Format("Invalid activation type for license key {0}, License Type: {1}. [Client Error]", activationKey, licenseType.ToString());
                    LogEvent(4, 195, THIS_MODULE, string.Format("ValidateLicenseOnServer - Validated activation key. Result: {0}", returnMsg));
                    return false;
                }

                // False means the ping failed and the offline allowance is used up, or the server
                // clock is more than a day ahead. errorCode and returnMsg then carry
                // ValidateServerConnection's values.
                if (ValidateServerConnection(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode) == false)
                {
                    return false;
                }
                // True together with an error code means the ping failed but the offline allowance
                // still holds. The license is accepted without querying the server.
                if (errorCode != EServerErrorCode.NoError)
                {
                    return true;
                }

                if (PublishAnalytics)
                {
                    PublishAnalyticsToServer(activationKey, computerKey, computerID, null, null, null);
                }

                // When no computer name is given, the local machine name is sent instead.
                if (string.IsNullOrEmpty(computerName))
                {
                    computerName = Environment.MachineName;
                }

                LogEvent(4, 780, THIS_MODULE, "ValidateLicenseOnServer: Calling server method: IsIllegalComputerEx");
                // IsIllegalComputerEx3 reports true for an illegal computer, so the result is
                // negated. The raw response string is handed to ParseResults, which fills li and
                // returnMsg from it.
                validateOnServer = !IsIllegalComputerEx3(webServiceUrl, activationKey, computerKey, computerID, computerName, this.Version,
                    autoReactivate, EComputerType.None, ApplicationVersion, out string results);
                LogEvent(4, 785, THIS_MODULE, "ValidateLicenseOnServer: Response from IsIllegalComputerEx: " + results);

                ParseResults(results, ref li, ref returnMsg);

                // On failure, the server's own error code from the parsed response becomes the
                // output error code.
                if (!validateOnServer)
                {
                    errorCode = li.ServerErrorCode;
                    // Transport-style errors trigger a fresh ping. If that ping also fails, the
                    // offline-allowance logic decides the result, so a server outage within the
                    // allowed offline days still returns true. If the ping succeeds, the result
                    // stays false.
                    if (errorCode == EServerErrorCode.Exception
                        || errorCode == EServerErrorCode.ConnectionToServer_Error
                        || errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        if (!PingEx(webServiceUrl, out string error, out DateTime dtServer))
                        {
                            validateOnServer = ValidateServerConnection(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode);
                        }
                    }
                    else if (li.ServerErrorCode == EServerErrorCode.License_Illegal ||
                        li.ServerErrorCode == EServerErrorCode.License_Revoked ||
                        li.ServerErrorCode == EServerErrorCode.RequestBlocked_ComputerIDRestriction ||
                        li.ServerErrorCode == EServerErrorCode.RequestBlocked_IpRestriction ||
                        li.ServerErrorCode == EServerErrorCode.RequestBlocked_OperationDisabled ||
                        li.ServerErrorCode == EServerErrorCode.RequestBlocked_CountryRestriction ||
                        li.ServerErrorCode == EServerErrorCode.License_NotFound ||
                        li.ServerErrorCode == EServerErrorCode.License_NoProduct)
                    {
                        //Delete license keys
                        LogEvent(1, 210, THIS_MODULE, string.Format("ValidateLicenseOnServer - Deleting keys because license status is illegal. Error: {0}. ServerErrorCode: {1}",
                            returnMsg, li.ServerErrorCode));
                        // These codes mean the server rejects the license outright, so every
                        // stored key is removed. Later local checks then find no license.
                        DeleteAllKeys();
                    }
                    else if (li.ServerErrorCode == EServerErrorCode.License_Expired)
                    {
                        // An expired license removes only the computer keys, not all keys.
                        DeleteComputerKeys();
                    }
                    LogEvent(1, 215, THIS_MODULE, string.Format("ValidateLicenseOnServer - Error: {0}.", returnMsg));
                }
                else
                {
                    // The success message replaces whatever ParseResults put into returnMsg.
                    returnMsg = Resources.ResValidateOnServerSuccess;
                    LogEvent(4, 220, THIS_MODULE, string.Format("ValidateLicenseOnServer - Success. Error Code: {0}", li.ServerErrorCode));
                    // Only a NoError response is inspected for pending changes. MinValue, an empty
                    // string and -1 are the "no change" sentinels tested below.
                    if(li.ServerErrorCode == EServerErrorCode.NoError)
                    {
                        try
                        {
                            StringBuilder sb = new StringBuilder();
                            if(li.NewExpiryDate != DateTime.MinValue)
                            {
                                sb.AppendFormat("Server has new expiry date for {0} : {1}", activationKey, li.NewExpiryDate.ToString("G"));
                            }
                            if (!string.IsNullOrEmpty(li.NewFeatures))
                            {
                                sb.AppendFormat("Server has new features for {0}: {1}", activationKey, li.NewFeatures);
                            }
                            if(li.NewFloatingSeats != -1)
                            {
                                sb.AppendFormat("Server has new floating seats for {0}: {1}", activationKey, li.NewFloatingSeats);
                            }

                            // The last-success time moves forward only when the server reports no
                            // pending changes. While a new expiry date, new features or new seats
                            // are waiting, the frequency throttle does not hold back the next
                            // call.
                            if (sb.Length > 0)
                            {
                                LogEvent(4, 221, THIS_MODULE, sb.ToString());
                            }
                            else
                            {
                                lastSuccessfulServerSideValidation = DateTime.Now;
                            }
                        }
                        catch (Exception _e)
                        {
                            // A failure while building the change report is logged only and does
                            // not change the result.
                            LogEvent(1, 790, THIS_MODULE, "ValidateLicenseOnServer - Error: " + _e.Message + ". [Client Error]");
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger e)
            {
                // Both catch blocks make the call return false and expose the exception message
                // through returnMsg. This exception type maps to Qlm_License_Error, and anything
                // else maps to Exception.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = e.Message;
                validateOnServer = false;
                LogEvent(1, 460, THIS_MODULE, "ValidateLicenseOnServer - Error: " + e.Message + ".");
            }
            catch (Exception e)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = e.Message;
                validateOnServer = false;
                LogEvent(1, 461, THIS_MODULE, "ValidateLicenseOnServer - Error: " + e.Message + ". Stack Trace: " + e.StackTrace);
            }
            finally
            {
                // Restores the default URL that was swapped out above, whether the method returns
                // early or throws.
                if (string.IsNullOrEmpty(defaultWebServiceUrlBackup) == false)
                {
                    DefaultWebServiceUrl = defaultWebServiceUrlBackup;
                }
            }

            return validateOnServer;
        }

        /// <summary>
        /// Returns false only when the offline allowance is exhausted or the server clock runs more
        /// than 24 hours ahead of the local one. A failed ping within the allowance returns true
        /// with ConnectionToServer_Failed, which the caller treats as accepted offline use.
        /// </summary>
        private bool ValidateServerConnection(string webServiceUrl, string activationKey, string computerKey, out string pingError, out EServerErrorCode errorCode)
        {
            pingError = string.Empty;
            errorCode = EServerErrorCode.NoError;
            DateTime dtServer;
            string error;
            // The limit depends on the key, because trial keys can have their own limit. A value
            // of -1 means unlimited.
            int maxDaysOfflineEx = GetMaxDaysOfflineAllowed(activationKey, computerKey);
            if (PingEx(webServiceUrl, out error, out dtServer) == false)
            {
                // The ping error detail is appended to the localized failure text. The returned
                // message can therefore carry both the resource text and the raw error.
                pingError = Resources.ResValidateOnServerPingFailed + error;
                LogEvent(1, 200, THIS_MODULE, string.Format("ValidateServerConnection - Ping failed: {0}.", error));
                // With a limit set, each failed ping brings the counter up to date and stores it.
                // For example, a limit of 7, a stored count of 5 and a last date 3 days back give
                // 8. Since 8 > 7, the result is MaxDaysOfflineExceeded. A limit of 0 fails on any
                // failed ping.
                if (maxDaysOfflineEx != -1)
                {
                    bool updateCookie;
                    int daysOffline = GetDaysOffline(out updateCookie);
                    if (updateCookie)
                    {
                        //Store it
                        StoreDaysOffline(daysOffline);
                    }

                    if (maxDaysOfflineEx == 0 || daysOffline > maxDaysOfflineEx)
                    {
                        errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                        pingError = string.Format(Resources.ResExceededMaxDaysOffline, productName) + Environment.NewLine + pingError;
                        return false;
                    }
                    else
                    {
                        errorCode = EServerErrorCode.ConnectionToServer_Failed;
                        return true;
                    }
                }
                else
                {
                    // With no limit, a failed ping is always tolerated and no counter is read or
                    // written.
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }
            }
            // The difference is server time minus local time, so only a server running more than
            // 24 hours ahead fails. For example, a server 30 hours ahead gives 30 > 24 and an
            // error. A local clock that is ahead gives negative hours, which pass this check.
            TimeSpan ts = dtServer - DateTime.Now;
            if (ts.TotalHours > 24)
            {
                pingError = string.Format(Resources.ResValidateOnServerTimeNotInSync, ts.TotalHours);
                LogEvent(1, 205, THIS_MODULE, string.Format("ValidateLicenseOnServer - Error: {0}.", pingError));
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }
            // A successful ping resets the stored offline counter to zero, but only when an
            // offline limit is in force.
            if (maxDaysOfflineEx != -1)
            {
                StoreDaysOffline(0);
            }
            LogEvent(4, 455, THIS_MODULE, string.Format("Ping succeeded. Stored last date/time online."));
            return true;
        }

        /// <summary>
        /// Archive licenses. Revoked or expired trial licenses that have been archived can be restored via unarchival
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="activationKeys">activation keys that need the product key attached to it.</param>
        /// <param name="revoked">archive revoked licenses</param>
        /// <param name="expiredTrials">archive expired trial licenses</param>
        /// <param name="response">error messsage or results</param>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            // The nag dialog and the API-edition check run outside the try block, so any exception
            // they throw reaches the caller.
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // The key list is protected with the admin encryption key before it is sent on
                // either path.
                string requestKeys = wsUtils.ProtectArgument(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // The server kind decides between the string-returning overload with the resolved
                // URL and the SOAP proxy. The SOAP call blocks on .Result, and a failure there
                // arrives as an AggregateException, which the WebException handler does not catch.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ArchiveLicenses(GetWebServiceUrl(webServiceUrl), requestKeys, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    QlmWebService.QlmService proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = proxy.ArchiveLicensesAsync(QlmWebServiceUtils.soapExtension, requestKeys, revoked, expiredTrials, expiredDays, from, to, simulate).Result.result;
                }
            }
            catch (WebException e)
            {
                // A WebException becomes a readable error string in response instead of being
                // thrown.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Unarchive licenses. Revoked or expired trial licenses can be restored.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="activationKeys">activation keys that need the product key attached to it.</param>
        /// <param name="response">error messsage or results</param>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            // Follows the same order as ArchiveLicenses: nag and edition check, key protection,
            // then either the .NET Core overload or the SOAP proxy.
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // The keys are protected with the admin key, as for archiving.
                string requestKeys = wsUtils.ProtectArgument(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UnarchiveLicenses(GetWebServiceUrl(webServiceUrl), requestKeys);
                }
                else
                {
                    QlmWebService.QlmService proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = proxy.UnacrhiveLicensesAsync(QlmWebServiceUtils.soapExtension, requestKeys).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            // The collection is returned even when empty. No list from the server and a
            // WebException both produce an empty result.
            StringCollection stringCollection = new StringCollection();
            try
            {
                string[] list = null;
                if (UseNetCoreServer(webServiceUrl))
                {
                    // On the .NET Core path, the overload fills list through the ref argument.
                    this.GetGenericEmailProviders(GetWebServiceUrl(webServiceUrl), ref list);
                }
                else
                {
                    QlmWebService.QlmService proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetGenericEmailProvidersRequest(QlmWebServiceUtils.soapExtension, list);
                    QlmAspService.GetGenericEmailProvidersResponse _response = proxy.GetGenericEmailProvidersAsync(request).Result;
                    response = _response.result;
                    list = _response.genericEmailProviders;
                }

                // A null list from either path adds nothing.
                if (list != null)
                    stringCollection.AddRange(list);
            }
            catch (WebException e)
            {
                // The constructed error text is not kept, so callers see only an empty collection.
                ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            return stringCollection;
        }

        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            // Works like GetGenericEmailProviders, using the banned-provider list instead. A
            // failure returns an empty collection.
            StringCollection stringCollection = new StringCollection();
            try
            {
                string[] list = null;
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The overload fills list through the ref argument.
                    this.GetBannedEmailProviders(GetWebServiceUrl(webServiceUrl), ref list);
                }
                else
                {
                    QlmWebService.QlmService proxy = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetBannedEmailProvidersRequest(QlmWebServiceUtils.soapExtension, list);
                    QlmAspService.GetBannedEmailProvidersResponse _response = proxy.GetBannedEmailProvidersAsync(request).Result;
                    response = _response.result;
                    list = _response.bannedEmailProviders;
                }

                if (list != null)
                    stringCollection.AddRange(list);
            }
            catch (WebException e)
            {
                // As above, the error text is discarded.
                ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            return stringCollection;
        }

        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string response = string.Empty;
            // The count starts at -1 and is replaced only when the parsed response succeeds, so -1
            // is what callers get on failure.
            int nonInstalledOrdersCount = -1;
            try
            {
                DisplayNagDialog();
                CheckEnterpriseApi(webServiceUrl);
                // The filter is protected with the admin key before it is sent.
                string requestFilter = wsUtils.ProtectArgument(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // This overload can also set the count through ref, but the ParseResults step
                    // below decides the final value.
                    response = this.GetNonInstalledOrdersCountEx(GetWebServiceUrl(webServiceUrl), requestFilter, ref nonInstalledOrdersCount);
                }
                else
                {
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, requestFilter)
                        .Result.response;
                }
            }
            catch (WebException e)
            {
                // Only a WebException is caught here. Exceptions from the nag dialog, the edition
                // check or .Result propagate.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // The count is read from the parsed server response and kept only if ParseResults
            // returns true.
            ILicenseInfo li = new LicenseInfo();
            string returnMsg = string.Empty;
            if (ParseResults(response, ref li, ref returnMsg))
            {
                nonInstalledOrdersCount = li.NonInstalledOrdersCount;
            }

            return nonInstalledOrdersCount;
        }

        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string response = string.Empty;
            // Unlike the Ex variant, this count starts at 0, so a failure returns 0 rather than
            // -1.
            int nonInstalledOrdersCount = 0;
            try
            {
                DisplayNagDialog();
                CheckEnterpriseApi(webServiceUrl);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetNonInstalledOrdersCount(GetWebServiceUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref nonInstalledOrdersCount);
                }
                else
                {
                    // The license model is converted to the service's enum by its numeric value.
                    response = CreateService(webServiceUrl, GUID, enableSoapExtension).GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, 
                        (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate)
                        .Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // The count is kept only if the response parses successfully.
            ILicenseInfo li = new LicenseInfo();
            string returnMsg = string.Empty;
            if (ParseResults(response, ref li, ref returnMsg))
            {
                nonInstalledOrdersCount = li.NonInstalledOrdersCount;
            }

            return nonInstalledOrdersCount;
        }

        private TimeSpan GetTimeSinceLastServerValidation(out DateTime dtLast)
        {
            // MinValue means no server validation has succeeded yet. Returning TimeSpan.MaxValue
            // makes the frequency check never skip in that case.
            if (lastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                dtLast = DateTime.MinValue;
                return TimeSpan.MaxValue;
            }
            dtLast = lastSuccessfulServerSideValidation;
            return DateTime.Now - lastSuccessfulServerSideValidation;
        }

        /// <summary>
        /// Returns amount of days where the computer could not be verified online with the web service
        /// </summary>
        public int GetDaysOffline()
        {
            // The update flag is discarded. Reading the count this way never writes the cookie.
            bool updateCookie;
            return GetDaysOffline(out updateCookie);
        }

        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            bool read = false;
            data = string.Empty;

            // The new name is tried first. ReadCookie also reports false for empty data, so an
            // empty value under the new name falls through to the legacy name.
            if (!(read = ReadCookie(newName, index, out data)))
            {
                read = ReadCookie(legacyName, index, out data);
            }

            return read;
        }

        private TimeSpan GetTimeSinceServerSideCheck(out DateTime dtDoubleCheck)
        {
            // Returns the time since the date stored at index 1 of the "DO" cookie. A simulated
            // date, when set, replaces the current time.
            TimeSpan ts = TimeSpan.Zero;
            DateTime now = DateTime.Now;
            dtDoubleCheck = DateTime.MinValue;
            // With a simulated date and no readable cookie date, the start date equals now and the
            // result is zero. Without a simulated date it stays MinValue, and the result is the
            // whole span since MinValue.
            if (this.SimulatedDateTime != DateTime.MinValue)
            {
                now = this.SimulatedDateTime;
                dtDoubleCheck = now;
            }
            
            string data = string.Empty;
            
            if (ReadCookie("DO", "daysOffline", 1, out data))
            {
                try
                {
                    try
                    {
                        // The full date-time format is tried first and the date-only format
                        // second. If both fail, the error is logged and the earlier start date is
                        // kept.
                        dtDoubleCheck = DateTime.ParseExact(data, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        dtDoubleCheck = DateTime.ParseExact(data, DATE_ONLY_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    this.LogEvent(1, 544, QlmLicense.THIS_MODULE, string.Format("GetServerSideValidationLastCheckDate - Error parsing days offline: {0}. Error: {1}", (object)data, (object)ex.Message));
                }
            }
            
                ts = now - dtDoubleCheck;
                return ts;
        }

        /// <summary>
        /// Checks if the license exceeds the offline duration specified.
        /// </summary>
        /// <param name="returnMsg">the string report when the method is run</param>
        /// <returns>true if more that MaxDaysOffline</returns>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            // -1 means no limit and 0 means any offline time counts as exceeded. In the 0 case,
            // returnMsg is left unchanged.
            if (maxDaysOffline == -1)
            {
                return false;
            }
            if (maxDaysOffline == 0)
            {
                return true;
            }
            // For example, a limit of 5 with 6 days offline returns true and sets the message.
            if (GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = string.Format(Resources.ResExceededMaxDaysOffline, productName);
                return true;
            }
            return false;
        }

        private int GetMaxDaysOfflineAllowed(string activationKey, string computerKey)
        {
            // The instance-wide limit applies unless the engine is version 6 or higher and the key
            // is a trial with its own trial limit.
            int maxDaysOfflineEx = this.maxDaysOffline;
            if (IsEngineVersion6OrHigher(Version))
            {
                bool isTrial = false;
                // When a computer key is present, it decides whether this is a trial. Otherwise
                // the activation key decides.
                if (!string.IsNullOrEmpty(computerKey))
                {
                    isTrial = IsLicenseKeyATrialLicense(computerKey);
                }
                else
                {
                    isTrial = IsLicenseKeyATrialLicense(activationKey);
                }

                // A trial limit of -1 means "not set", which keeps the general limit rather than
                // making the trial unlimited.
                if (isTrial && MaxDaysOfflineDuringTrial != -1)
                {
                    maxDaysOfflineEx = MaxDaysOfflineDuringTrial;
                }
            }
            return maxDaysOfflineEx;
        }

        /// <summary>
        /// Checks if the license exceeds the offline duration specified.
        /// </summary>
        /// <param name="returnMsg">the string report when the method is run</param>
        /// <returns>true if more that MaxDaysOffline</returns>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            // Same rules as ExceededOfflineDuration, but using the per-key limit from
            // GetMaxDaysOfflineAllowed.
            int maxDaysOfflineEx = GetMaxDaysOfflineAllowed(activationKey, computerKey);
            if (maxDaysOfflineEx == -1)
            {
                return false;
            }
            if (maxDaysOfflineEx == 0)
            {
                return true;
            }
            if (GetDaysOffline() > maxDaysOfflineEx)
            {
                returnMsg = string.Format(Resources.ResExceededMaxDaysOffline, productName);
                return true;
            }
            return false;
        }

        public bool StoreCookie(string data, string cookieName, int index,
            out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;
            machineLevelResult = userLevelResult = false;
            string newData = string.Empty;
            List<string> items = null;
            string oldData = string.Empty;
            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            // An index of -1 replaces the whole stored value. Any other index rewrites one
            // pipe-separated item and keeps the rest.
            if (index != -1)
            {
                // Index -1 returns the whole decrypted value, so the existing items can be split
                // and merged.
                ReadCookie(cookieName, -1, out oldData);

                if (!string.IsNullOrEmpty(oldData))
                {
                    items = new List<string>(oldData.Split('|'));
                }
                else
                {
                    items = new List<string>();
                }

                // Pads with empty items up to index + 1 items. For example, empty old data and
                // index 1 give ["", ""], which the loop below joins into "|" followed by the data.
                if (items.Count < index)
                {
                    for (int i = 0; i <= index; i++)
                    {
                        if (items.Count < (i + 1))
                        {
                            items.Insert(i, "");
                        }
                    }
                }
            }

            LogEvent(4, 160, THIS_MODULE, string.Format("StoreData - Encrypted"));

            if (items != null)
            {
                // Rebuilds the pipe-joined string with the new data at the target position. For
                // example, old "5|d1" with index 0 becomes data + "|d1".
                for (int i = 0; i < items.Count; i++)
                {
                    if (i == index)
                    {
                        newData += data;
                    }
                    else
                    {
                        newData += items[i];
                    }
                    if (i != items.Count - 1)
                    {
                        newData += "|";
                    }
                }

                // This covers the case where the index equals the current item count, so the item
                // is appended. For example, old "5" with index 1 becomes "5|" + data. Empty old
                // data with index 0 becomes just data.
                if (index >= items.Count)
                {
                    if (!string.IsNullOrEmpty(oldData))
                    {
                        newData = oldData + "|";
                    }
                    newData += data;
                }
            }
            else
            {
                newData = data;
            }

            // The whole joined string is protected as one value. ReadCookie must therefore decrypt
            // before it splits on '|'.
            if (this.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DefaultCryptoProvider)
            {
                data = wsUtils.ProtectArgument(newData, CommunicationEncryptionKey, encryptionEncoding);
            }
            else
            {
                data = newData;
            }

            // The key name is the instance GUID plus the cookie name, joined with '.' for files
            // and '\' for the registry. If no branch matches, such as the registry on a
            // non-Windows system, nothing is written and true is returned with both level results
            // false.
            if (StoreKeysLocation == EStoreKeysTo.EFile)
            {
                LogEvent(4, 150, THIS_MODULE, string.Format("StoreData to file ({0})", data));
                result = IsStore.WriteData(this.GUID + '.' + cookieName, data, this.StoreKeysOptions,
                    out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && isWindows)
            {
                LogEvent(4, 155, THIS_MODULE, string.Format("StoreData to registry ({0})", data));
                result = RegistryStore.StoreData(this.GUID + "\\" + cookieName, data, this.StoreKeysOptions,
                    this.Write32bitRegistryEntries, this.OverrideEncryptionKey,
                    out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
            {
                string path = GetStoreKeysCommonDataFolder();
                string fileName = BuildSuffixedLicenseFileName(cookieName);
                // The common-data store gives a single result, which is copied into the user-level
                // and machine-level results.
                result = userLevelResult = machineLevelResult =
                    IsCommonStore.WriteData(path, fileName, data, out errorMessage);
            }
            return result;
        }

        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;

            if (StoreKeysLocation == EStoreKeysTo.EFile)
            {
                string item = this.GUID + '.' + cookieName;
                LogEvent(4, 125, THIS_MODULE, string.Format("Reading data from file {0}.", item));
                // Whether the machine-level copy is preferred, and whether previous-version keys
                // are also read, depends on instance settings.
                data = IsStore.ReadData(item, this.FavorMachineLevelLicenseKey, this.ReadPreviousVersionKeys);
            }
            else if (StoreKeysLocation == EStoreKeysTo.ERegistry)
            {
                //if registry and not Windows OS, return.
                if (!OperatingSystem.IsWindows())
                {
                    // Registry storage reads nothing outside Windows and reports the cookie as
                    // absent.
                    return false;
                }
                string key = this.GUID + "\\" + cookieName;
                LogEvent(4, 130, THIS_MODULE, string.Format("Reading data from registry {0}.", key));
                data = RegistryStore.ReadValueFromRegistry(key, this.FavorMachineLevelLicenseKey, this.OverrideKeyStoreRegistry);
            }
            else if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
            {
                string path = GetStoreKeysCommonDataFolder();
                string fileName = BuildSuffixedLicenseFileName(cookieName);
                data = IsCommonStore.ReadData(path, fileName);
            }
            if (this.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DefaultCryptoProvider)
            {
                LogEvent(4, 135, THIS_MODULE, string.Format("Read data for cookie: {0},  Data: {1}", cookieName, data));

                string callerDataWithSignature = string.Empty;
                string expectedSignatureString = string.Empty;
                // Data that fails to decrypt is treated as absent instead of being returned raw,
                // so the read reports false.
                if (wsUtils.TryUnprotectArgument(data, this.CommunicationEncryptionKey,
                    encryptionEncoding, ref callerDataWithSignature, ref expectedSignatureString))
                {
                    data = callerDataWithSignature;
                    LogEvent(4, 140, THIS_MODULE, string.Format("Decrypted data for cookie {0}, Data {1}", cookieName, data));
                }
                else
                {
                    LogEvent(1, 145, THIS_MODULE, string.Format("Failed to decrypt data for cookie: {0}", cookieName));
                    data = string.Empty;
                }
            }

            // For example, "5|d" with index 1 gives "d", and with index 2 gives an empty string. A
            // value that is too short therefore reads as missing.
            if (!string.IsNullOrEmpty(data) && index != -1)
            {
                //Stored data may be corrupted or wrongly formatted, so the index is checked against the items found.
                string[] items = data.Split('|');
                if (index < items.Length)
                {
                    data = items[index].ToString();
                }
                else
                {
                    data = string.Empty;
                }
            }

            // Success means non-empty data, so a stored empty item cannot be told apart from a
            // missing one.
            return (data.Length > 0);
        }

        public virtual void DeleteCookie(string cookieName)
        {
            string errorMessage;
            // Uses the same per-backend naming as StoreCookie. Any error message from the store is
            // discarded.
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                IsStore.ClearData(this.GUID + '.' + cookieName, this.StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // Registry deletion is skipped entirely outside Windows.
                if (!OperatingSystem.IsWindows())
                {
                    return;
                }
                RegistryStore.DeleteStoreKeys(this.GUID + "\\" + cookieName, overrideKeyStoreRegistry, this.StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string path = GetStoreKeysCommonDataFolder();
                string fileName = BuildSuffixedLicenseFileName(cookieName);
                IsCommonStore.ClearData(path, fileName, out errorMessage);
            }
        }

        #region Server Functions
        public int GetDaysOffline(out bool updateCookie)
        {
            // Reads the stored day count and last-check date, then adds the whole days elapsed
            // since that date. It never writes the cookie itself. updateCookie tells the caller
            // when the new count should be stored.
            updateCookie = false;
            int daysOffline = 0;

            DateTime dtLocal;
            DateTime dtLastCheck = DateTime.Now;
            bool isFirstTimeRun = false;
            
            // A simulated date, when set, replaces the current time for both "now" and the
            // fallback last-check date.
            if (this.SimulatedDateTime != DateTime.MinValue)
            {
                dtLocal = this.SimulatedDateTime;
                dtLastCheck = dtLocal;
            }
            else
            {
                dtLocal = dtLastCheck;
            }


            LogEvent(4, 540, THIS_MODULE, string.Format("GetDaysOffline - Getting DaysOffline using currrent date: {0}", dtLocal.ToString(QlmLicense.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture)));
            string value = string.Empty;
            // A missing count marks a first run. A count that is present but unreadable stays 0
            // and is not treated as a first run.
            if (ReadCookie("DO", "daysOffline", 0, out value))
            {
                try
                {
                    daysOffline = Convert.ToInt32(value);
                }
                catch (Exception e)
                {
                    LogEvent(1, 541, THIS_MODULE, string.Format("GetDaysOffline - Error processing days offline: {0}. Error: {1}",
                        value, e.Message));
                }
            }
            else
            {
                isFirstTimeRun = true;
            }

            value = string.Empty;
            // Without a readable date, the last check defaults to now, which makes the elapsed
            // time zero.
            if (ReadCookie("DO", "daysOffline", 1, out value))
            {
                try
                {
                    try
                    {
                        // The full date-time format is tried first and the date-only format
                        // second. If both fail, the error is logged and the default date is kept.
                        dtLastCheck = DateTime.ParseExact(value, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        dtLastCheck = DateTime.ParseExact(value, DATE_ONLY_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception e)
                {
                    LogEvent(1, 542, THIS_MODULE, string.Format("GetDaysOffline - Error parsing days offline: {0}. Error: {1}",
                        value, e.Message));
                }
            }

            LogEvent(4, 545, THIS_MODULE, string.Format("GetDaysOffline - Retrieved DaysOffline: {0}, DateLastCheck: {1}", daysOffline, dtLastCheck.ToString(QlmLicense.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture)));

            TimeSpan ts = dtLocal - dtLastCheck;
            // A last-check date in the future means the clock went backwards. The count is forced
            // one past the larger of the two offline limits so either limit is exceeded, and the
            // cookie is not updated. For example, limits of 7 and 3 give 8.
            if (ts.Ticks < 0)
            {
                daysOffline = (MaxDaysOffline > MaxDaysOfflineDuringTrial ? MaxDaysOffline : MaxDaysOfflineDuringTrial) + 1;
                LogEvent(2, 550, THIS_MODULE, string.Format("GetDaysOffline - Detected date tampering. New DaysOffline: {0}", daysOffline));
            }
            else if (isFirstTimeRun || ts.Days >= 1)
            {
                updateCookie = true;
                daysOffline += ts.Days;
                LogEvent(4, 555, THIS_MODULE, string.Format("GetDaysOffline - Calculated days offline: {0}", daysOffline));
            }
            return daysOffline;
        }

        public virtual int GetNumberOfRunningInstances()
        {
            // Delegates with false as the only argument.
            return GetNumberOfRunningInstancesEx1(false);
        }
        #endregion

        #region Base System functions

        /// <summary>
        /// Creates a deactivation code for the given activation key and computer.
        /// </summary>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // Without a computer ID, one is derived from the given binding before the code is
            // built with the current UTC time.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerID(licenseBinding);
            }
            return QlmMisc.CreateDeactivationCode(activationKey, computerID, CommunicationEncryptionKey, DateTime.UtcNow);
        }
        #endregion
    }
}
