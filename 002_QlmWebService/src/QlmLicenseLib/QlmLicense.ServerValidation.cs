/*
 * Sends license and administration requests to a web service on behalf of this license object. For
 * each call, UseNetCoreServer chooses between a .NET Core endpoint helper and a SOAP client whose
 * async result is awaited with .Result. The central path is ValidateLicenseOnServerEx2. It may
 * skip the server because of settings, a time throttle or the license type. Otherwise it checks
 * the activation key locally on a copy of this object, applies an offline allowance by pinging the
 * server, then asks the server whether the computer is illegal and parses the reply into an
 * ILicenseInfo. Server verdicts can delete stored keys, and StoreDaysOffline keeps the offline day
 * count and its timestamp through StoreCookie.
 */
using QlmAspService;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Sets a server side property on the web service. Category can be either default, copylimit or other.
        /// The category determines which server method to use.
        /// </summary>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            // retVal stays false unless ParseResults reports success, so every exception path
            // returns false.
            bool retVal = false;
            string errorResponse = string.Empty;
            string serviceResponse = string.Empty;

            try
            {
                // Both checks run inside the outer try, so a failure in either is logged by the
                // outer catch and the method returns false instead of throwing.
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);

                try
                {
                    // The property name, not the value, is encoded with the admin encryption key
                    // and sent in the server's product argument; category and value travel
                    // unencoded.
                    string product = wsUtils.EncodeRequestData(name, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    // Both branches produce the raw response string that ParseResults reads below.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        serviceResponse = QlmLicenseWebServiceExtensions.SetServerProperty(this, GetWebServiceUrl(webServiceUrl), product, category, value);
                    }
                    else
                    {
                        // .Result blocks the calling thread until the SOAP call completes.
                        serviceResponse = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).SetServerPropertyAsync(QlmWebServiceUtils.soapExtension, product, category, value).Result.result;
                    }

                    // This LicenseInfo only receives ParseResults output and is dropped; only the
                    // success flag is kept.
                    ILicenseInfo li = new LicenseInfo();

                    retVal = ParseResults(serviceResponse, ref li, ref errorResponse);
                }
                catch (System.Net.WebException ex)
                {
                    // A web failure becomes error text that includes the service URL and is
                    // logged; retVal stays false.
                    errorResponse = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
                    LogEvent(4, 145, StringTable.GetResourceString(160877), errorResponse);
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one from DisplayNagDialog or
                // ValidateOnWebService, is logged and the method returns false.
                errorResponse = ExceptionFormatter.GetExceptionText(ex);
                LogEvent(4, 150, StringTable.GetResourceString(160877), errorResponse);
            }

            return retVal;
        }

        /// <summary>
        /// Determines if a license was revoked or suspended or moved to a new computer on the server.
        /// Receives both the ActivationKey and the ComputerKey from the computer that needs to be validated.
        /// ActivationKey is the key that is generated for this product from the server.
        /// ComputerKey is the unique key that TimeLimitedLicense and WebDemoLicense objects generate.
        /// ValidateLicenseOnServer returns true if the license is allowed to run on this computer. 
        /// If ValidateLicenseOnServer returns false, returnMsg will be set according to the reason/error.
        /// Use this function only when license type is online. It is not needed for normal perpetual licenses. 
        /// errorCode will be set to the underlying cause of any error.
        /// </summary>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out string returnMsg)
        {
            // Supplies the local machine name and turns automatic reactivation on, then goes
            // through ValidateLicenseOnServerEx, which discards the server's details.
            return ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, Environment.MachineName, true, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Determines if a license was revoked or suspended or moved to a new computer on the server.
        /// Receives both the ActivationKey and the ComputerKey from the computer that needs to be validated.
        /// ActivationKey is the key that is generated for this product from the server.
        /// ComputerKey is the unique key that TimeLimitedLicense and WebDemoLicense objects generate.
        /// ValidateLicenseOnServer returns true if the license is allowed to run on this computer. 
        /// If ValidateLicenseOnServer returns false, returnMsg will be set according to the reason/error.
        /// Use this function only when license type is online. It is not needed for normal perpetual licenses. 
        /// errorCode will be set to the underlying cause of error.
        /// </summary>
        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            // The LicenseInfo filled by the server call is dropped afterwards, so only the
            // boolean, errorCode and returnMsg reach the caller.
            ILicenseInfo li = new LicenseInfo();

            return ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref li, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Determines if a license was revoked or suspended or moved to a new computer on the server.
        /// Receives both the ActivationKey and the ComputerKey from the computer that needs to be validated.
        /// ActivationKey is the key that is generated for this product from the server.
        /// ComputerKey is the unique key that TimeLimitedLicense and WebDemoLicense objects generate.
        /// ValidateLicenseOnServer returns true if the license is allowed to run on this computer. 
        /// If ValidateLicenseOnServer returns false, returnMsg will be set according to the reason/error.
        /// Use this function only when license type is online. It is not needed for normal perpetual licenses. 
        /// errorCode will be set to the underlying cause of error.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {
            ILicenseInfo li = new LicenseInfo();

            // Same path as ValidateLicenseOnServerEx, but the pass or fail outcome goes to result
            // and the LicenseInfo filled by ParseResults is returned.
            result = ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref li, out errorCode, out returnMsg);

            return li;
        }

        /// <summary>
        /// Records an offline day count and the moment it was taken as two StoreCookie entries
        /// under one resource-table name: slot 0 holds the count and slot 1 the time. The out
        /// values of StoreCookie are ignored, and any exception is logged and swallowed, so callers
        /// can't tell whether the write succeeded.
        /// </summary>
        public void StoreDaysOffline(int daysOffline)
        {
            try
            {
                // A SimulatedDateTime other than DateTime.MinValue replaces the clock, so the
                // stored timestamp follows the simulated time instead of DateTime.Now.
                var now = (SimulatedDateTime == DateTime.MinValue ? DateTime.Now : SimulatedDateTime);
                LogEvent(4, 560, StringTable.GetResourceString(162700), string.Format(StringTable.GetResourceString(162351), now.ToString(StringTable.GetResourceString(162291), CultureInfo.CurrentCulture)));
                bool isExpired, isTampered;
                string error;
                StoreCookie(daysOffline.ToString(), StringTable.GetResourceString(163552), 0, out isExpired, out isTampered, out error);
                // The timestamp is written with the same resource format string that the log lines
                // use.
                StoreCookie(now.ToString(StringTable.GetResourceString(162291)), StringTable.GetResourceString(163552), 1, out isExpired, out isTampered, out error);
                LogEvent(4, 565, StringTable.GetResourceString(162700), string.Format(StringTable.GetResourceString(162238), daysOffline, now.ToString(StringTable.GetResourceString(162291), CultureInfo.CurrentCulture)));
            }
            catch (Exception ex)
            {
                LogEvent(1, 535, StringTable.GetResourceString(162700), string.Format(StringTable.GetResourceString(163549), ExceptionFormatter.GetExceptionText(ex)));
            }
        }

        /// <summary>
        /// Determines if a license was revoked or suspended or moved to a new computer on the server.
        /// Receives both the ActivationKey and the ComputerKey from the computer that needs to be validated.
        /// ActivationKey is the key that is generated for this product from the server.
        /// ComputerKey is the unique key that TimeLimitedLicense and WebDemoLicense objects generate.
        /// ValidateLicenseOnServer returns true if the license is allowed to run on this computer. 
        /// If ValidateLicenseOnServer returns false, returnMsg will be set according to the reason/error.
        /// Use this function only when license type is online. It is not needed for normal perpetual licenses. 
        /// errorCode will be set to the underlying cause of error. 
        /// This function returns ILicenseInfo so that the application can look at the additional server side information, like NewBlob, etc.
        /// </summary>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            // retVal starts true because each early exit returns its own value; afterwards it
            // changes only through IsIllegalComputerEx3, the offline allowance retry or a catch.
            bool retVal = true;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            // A caller may pass null; a fresh LicenseInfo gives ParseResults an object to fill.
            if (li == null)
                li = new LicenseInfo();

            string oldWebServiceUrl = string.Empty;

            try
            {
                LogEvent(4, 170, THIS_MODULE, string.Format("ValidateLicenseOnServer ({0}, {1}, {2}, {3})", webServiceUrl, activationKey, computerKey, computerID));

                // With server validation turned off, the method reports success and puts a note in
                // returnMsg, leaving errorCode at NoError.
                if (!ValidateOnServer)
                {
                    returnMsg = ConstructErrorResponse("ValidateOnServer is not enabled [Client Error].", null, webServiceUrl);
                    LogEvent(4, 175, THIS_MODULE, string.Format("ValidateLicenseOnServer - skipping validation."));
                    return true;
                }

                // An empty URL falls back to defaultWebServiceUrl, which may itself be empty; that
                // case is rejected further down.
                if (string.IsNullOrEmpty(webServiceUrl))
                    webServiceUrl = defaultWebServiceUrl;

                // On hosted servers the throttle interval is raised, through the property setter,
                // to at least the hosted minimum, so a lower configured value never applies there.
                if (IsBratelorHostedServer(webServiceUrl))
                {
                    if (this.maxServerSideValidationFrequency < this.maxServerSideValidationFrequencyHostedServers)
                        MaxServerSideValidationFrequency = maxServerSideValidationFrequencyHostedServers;
                }

                // Throttling applies only when it is enforced and the interval isn't -1. Example:
                // with an interval of 60 and GetTimeSinceLastServerValidation reporting 20
                // minutes, 20 < 60, so the call is skipped and true is returned.
                if (enforceServerSideValidationFrequency && maxServerSideValidationFrequency != -1)
                {
                    DateTime previous = new DateTime();
                    var diff = GetTimeSinceLastServerValidation(out previous);

                    if (diff.TotalMinutes < maxServerSideValidationFrequency)
                    {
                        returnMsg = ConstructErrorResponse("ValidateOnServer call was skipped because of the maxServerSideValidationFrequency condition. [Client Error].", null, webServiceUrl);
                        LogEvent(4, 177, THIS_MODULE, $"ValidateLicenseOnServer - skipping validation because of the maxServerSideValidationFrequency condition.");
                        return true;
                    }
                }

                //Override SOAP endpoint
                if (string.IsNullOrEmpty(webServiceUrl))
                    webServiceUrl = defaultWebServiceUrl;
                else
                {
                    // For the rest of this call the given URL becomes DefaultWebServiceUrl; the
                    // previous value is kept in oldWebServiceUrl for the finally block.
                    oldWebServiceUrl = DefaultWebServiceUrl;
                    DefaultWebServiceUrl = webServiceUrl;
                }

                // Starts as this object's license type and is replaced by the type read from
                // activationKey when a key is given.
                var licenseType = LicenseType;

                if (!string.IsNullOrEmpty(activationKey))
                {
                    // The key is checked locally on a new license object built from this one, with
                    // its validateOnServer field cleared and the .NET license engine selected.
                    QlmLicense license = new QlmLicense(this, false);
                    license.validateOnServer = false;
                    license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    LogEvent(4, 180, THIS_MODULE, $"ValidateLicenseOnServer - Validating activation key {activationKey}");
                    returnMsg = license.ValidateLicenseEx4(activationKey, string.Empty, ELicenseBinding.None, true, true, true);
                    var status = (int)license.GetStatus();
                    // Any one of the Revoked, InvalidLicenseCode, Corrupted or Tampered flags
                    // fails validation with License_NotValid before the server is contacted.
                    if (HasAnyFlag(status, (int)EStatusFlags.Revoked) || HasAnyFlag(status, (int)EStatusFlags.InvalidLicenseCode) || HasAnyFlag(status, (int)EStatusFlags.Corrupted) || HasAnyFlag(status, (int)EStatusFlags.Tampered))
                    {
                        returnMsg = string.Format(Resources.LocalizedString68, activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        LogEvent(1, 184, THIS_MODULE, $"ValidateLicenseOnServer - Validate activation key {activationKey} failed. Status: {status}, Error: {returnMsg}. [Client Error]");
                        return false;
                    }

                    licenseType = license.LicenseType;
                    LogEvent(4, 185, THIS_MODULE, $"ValidateLicenseOnServer - Validated activation key: {activationKey}. Type: {licenseType.ToString()}. Result: {returnMsg}");
                }

                // Reached when neither the argument nor defaultWebServiceUrl supplied a URL.
                if (string.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = Resources.LocalizedString82;
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    LogEvent(1, 190, THIS_MODULE, $"ValidateLicenseOnServer - Validated web service url. Result: {returnMsg}. [Client Error]");
                    return false;
                }

                // An empty key fails with errorCode still NoError, so callers must check the
                // boolean and not only errorCode.
                if (string.IsNullOrEmpty(activationKey))
                {
                    returnMsg = Resources.LocalizedString81;
                    LogEvent(4, 195, THIS_MODULE, $"ValidateLicenseOnServer - Validated activation key. Result: {returnMsg}. [Client Error]");
                    return false;
                }

                // Generic licenses pass without any server contact.
                if (IsGenericLicense(licenseType))
                {
                    returnMsg = "ValidateOnServer skipped because the license type is generic.";
                    LogEvent(4, 176, THIS_MODULE, $"ValidateLicenseOnServer - {returnMsg}. [Client Error]");
                    return true;
                }

                // A type that IsActivationLicense rejects fails here, again leaving errorCode at
                // NoError.
                if (!IsActivationLicense(licenseType))
                {
                    returnMsg = $"Invalid activation type for license key {activationKey}, License Type: {licenseType.ToString()}. [Client Error]";
                    LogEvent(4, 195, THIS_MODULE, $"ValidateLicenseOnServer - Validated activation key. Result: {returnMsg}");
                    return false;
                }

                // Pings the server and applies the offline allowance before the real check; a
                // false result already carries its returnMsg and errorCode.
                if (!ValidateWithOfflineAllowance(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode))
                {
                    return false;
                }

                // ValidateWithOfflineAllowance signals this case by returning true with
                // ConnectionToServer_Failed, so the caller sees success together with that code
                // and the server check is skipped.
                if (errorCode != EServerErrorCode.NoError)
                {
                    // Ping failed but the offline allowance is not exceeded
                    return true;
                }

                // Analytics are sent only after the ping has succeeded.
                if (PublishAnalytics)
                {
                    PublishAnalyticsToServer(activationKey, computerKey, computerID, null, null, null);
                }

                if (string.IsNullOrEmpty(computerName))
                {
                    computerName = Environment.MachineName;
                }

                LogEvent(4, 780, THIS_MODULE, $"ValidateLicenseOnServer: Calling server method: {nameof(IsIllegalComputerEx)}");

                // IsIllegalComputerEx3 returns true for a computer the server rejects, so retVal
                // is its negation; the raw reply comes back in serviceResponse.
                retVal = !IsIllegalComputerEx3(webServiceUrl, activationKey, computerKey, computerID, computerName, this.Version, autoReactivate, EComputerType.None, this.ApplicationVersion, out string serviceResponse);

                LogEvent(4, 785, THIS_MODULE, $"ValidateLicenseOnServer: Response from {nameof(IsIllegalComputerEx)}: {serviceResponse}");

                // ParseResults fills li, including ServerErrorCode, and may overwrite returnMsg;
                // its own return value is ignored because retVal already holds the verdict.
                ParseResults(serviceResponse, ref li, ref returnMsg);

                if (!retVal)
                {
                    errorCode = li.ServerErrorCode;

                    // For connection-type failures the server is pinged once more. Only if that
                    // ping fails does the offline allowance decide the result, so a failed call
                    // within the allowance can still pass. If the second ping succeeds, retVal
                    // stays false.
                    if (errorCode == EServerErrorCode.Exception || errorCode == EServerErrorCode.ConnectionToServer_Error || errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        //Check Ping
                        if (!PingEx(webServiceUrl, out string pingResp2, out DateTime serverTime2))
                        {
                            retVal = ValidateWithOfflineAllowance(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode);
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
                        // Each of these server verdicts removes all stored keys through
                        // DeleteAllKeys.
                        LogEvent(1, 210, THIS_MODULE, $"ValidateLicenseOnServer - Deleting keys because license status is illegal. Error: {returnMsg}. ServerErrorCode: {li.ServerErrorCode}");
                        DeleteAllKeys();
                    }
                    else if (li.ServerErrorCode == EServerErrorCode.License_Expired)
                    {
                        // An expired license removes only the computer keys.
                        DeleteComputerKeys();
                    }

                    LogEvent(1, 215, THIS_MODULE, $"ValidateLicenseOnServer - Error: {returnMsg}.");
                }
                else
                {
                    // On success, returnMsg is replaced by the success text, discarding what
                    // ParseResults wrote.
                    returnMsg = Resources.LocalizedString84;
                    LogEvent(4, 220, THIS_MODULE, $"ValidateLicenseOnServer - Success. Error Code: {li.ServerErrorCode}");
                    if (li.ServerErrorCode == EServerErrorCode.NoError)
                    {
                        try
                        {
                            var builder = new StringBuilder();

                            // DateTime.MinValue, an empty string and -1 each mean that the server
                            // sent no new value for that field.
                            if (li.NewExpiryDate != DateTime.MinValue)
                            {
                                builder.AppendFormat("Server has new expiry date for {0} : {1}", activationKey, li.NewExpiryDate.ToString("G"));
                            }
                            if (!string.IsNullOrEmpty(li.NewFeatures))
                            {
                                builder.AppendFormat("Server has new features for {0}: {1}", activationKey, li.NewFeatures);
                            }
                            if (li.NewFloatingSeats != -1)
                            {
                                builder.AppendFormat("Server has new floating seats for {0}: {1}", activationKey, li.NewFloatingSeats);
                            }

                            // lastSuccessfulServerSideValidation is set only when the server
                            // reported no new expiry, features or seats; when it did, the change
                            // is only logged here.
                            if (builder.Length > 0)
                            {
                                LogEvent(4, 221, THIS_MODULE, builder.ToString());
                            }
                            else
                            {
                                lastSuccessfulServerSideValidation = DateTime.Now;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(1, 790, THIS_MODULE, $"{nameof(ValidateLicenseOnServer)} - Error: {ex.Message}. [Client Error]");
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger ex)
            {
                // The library's own exception type maps to the license-error code; any other
                // exception maps to EServerErrorCode.Exception below.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = ex.Message;
                retVal = false;
                LogEvent(1, 460, THIS_MODULE, $"{nameof(ValidateLicenseOnServer)} - Error: {ex.Message}.");
            }
            catch (Exception ex)
            {
                errorCode = EServerErrorCode.Exception;
                returnMsg = ex.Message;
                retVal = false;
                LogEvent(1, 461, THIS_MODULE, $"{nameof(ValidateLicenseOnServer)} - Error: {ex.Message}. Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //Restore previous SOAP endpoint
                if (!string.IsNullOrEmpty(oldWebServiceUrl))
                    DefaultWebServiceUrl = oldWebServiceUrl;
            }

            return retVal;
        }

        /// <summary>
        /// Pings the server and returns whether validation may go on. errorCode tells a reachable
        /// server (NoError) from one that is down but still within the allowance
        /// (ConnectionToServer_Failed). An allowance of -1 from GetEffectiveMaxDaysOffline means no
        /// limit, and 0 means no offline use at all.
        /// </summary>
        private bool ValidateWithOfflineAllowance(string webServiceUrl, string activationKey, string computerKey, out string returnMsg, out EServerErrorCode errorCode)
        {
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            var daysOffline = GetEffectiveMaxDaysOffline(activationKey, computerKey);

            if (!PingEx(webServiceUrl, out string pingResp, out DateTime serverTime))
            {
                returnMsg = Resources.LocalizedString83 + pingResp;

                LogEvent(1, 200, StringTable.GetResourceString(163088), string.Format(StringTable.GetResourceString(163309), pingResp));

                // With unlimited offline use, a failed ping still passes and nothing is stored.
                if (daysOffline == -1)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }

                // Only a valid timestamp is written back through StoreDaysOffline, but the count
                // takes part in the comparison below either way.
                var currentDaysoffline = GetDaysOffline(out bool isValidTimeStamp);

                if (isValidTimeStamp)
                {
                    StoreDaysOffline(currentDaysoffline);
                }

                // Example: with an allowance of 7 days, 7 days offline passes because 7 > 7 is
                // false, while 8 fails; an allowance of 0 fails on any failed ping.
                if (daysOffline == 0 || currentDaysoffline > daysOffline)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                    returnMsg = $"{string.Format(Resources.LocalizedString27, productName)}{Environment.NewLine}{returnMsg}";
                    return false;
                }

                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // diff is server time minus local time.
            var diff = serverTime.Subtract(DateTime.Now);

            // Only a positive difference above 24 hours fails; for example, a server clock 30
            // hours ahead gives 30 and fails.
            if (diff.TotalHours > 24)
            {
                returnMsg = string.Format(Resources.LocalizedString85, diff.TotalHours);
                LogEvent(1, 205, StringTable.GetResourceString(163088), string.Format(StringTable.GetResourceString(163220), returnMsg));
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            // A successful ping resets the stored offline count to 0 with a fresh timestamp,
            // unless offline use is unlimited.
            if (daysOffline != -1)
                StoreDaysOffline(0);

            LogEvent(4, 455, StringTable.GetResourceString(163088), string.Format(StringTable.GetResourceString(162907)));

            return true;
        }

        #endregion IQlmLicense Members

        #region Archive Methods

        /// <summary>
        /// Sends the encoded key list and the archive criteria to the server and returns the raw
        /// reply in response without parsing it. DisplayNagDialog and ValidateOnWebService run
        /// outside the try, so their exceptions reach the caller; only a WebException from the
        /// request is turned into error text.
        /// </summary>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                // activationKeys is encoded as a single string with the admin encryption key; the
                // other criteria travel unencoded.
                string keys = wsUtils.EncodeRequestData(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ArchiveLicenses(this, GetWebServiceUrl(webServiceUrl), keys, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    // A new SOAP client is created for each call.
                    QlmWebService.QlmService qlmWebService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = qlmWebService.ArchiveLicensesAsync(QlmWebServiceUtils.soapExtension, keys, revoked, expiredTrials, expiredDays, from, to, simulate).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Undoes ArchiveLicenses for the given keys. It encodes the key list, calls the server and
        /// returns the raw reply; only a WebException is caught.
        /// </summary>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);

            try
            {
                string keys = wsUtils.EncodeRequestData(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UnarchiveLicenses(this, GetWebServiceUrl(webServiceUrl), keys);
                }
                else
                {
                    QlmWebService.QlmService qlmWebService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // The spelling is that of the SOAP client's member; the .NET Core branch calls
                    // UnarchiveLicenses.
                    response = qlmWebService.UnacrhiveLicensesAsync(QlmWebServiceUtils.soapExtension, keys).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }
        }

        #endregion Archive Methods

        #region Misc Methods

        /// <summary>
        /// Fetches the server's list of generic email providers into a StringCollection. The
        /// collection is empty when no list comes back or after a WebException. No nag dialog or
        /// web-service check runs before the call.
        /// </summary>
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            StringCollection providers = new StringCollection();

            try
            {
                string[] genericEmailProviders = null;

                // The .NET Core helper fills the array through ref; the SOAP path sends a request
                // holding the still-null array and reads the list from the response.
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetGenericEmailProviders(this, GetWebServiceUrl(webServiceUrl), ref genericEmailProviders);
                }
                else
                {
                    QlmWebService.QlmService qlmWebService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var genericEmailProvidersRequest = new GetGenericEmailProvidersRequest(QlmWebServiceUtils.soapExtension, genericEmailProviders);
                    var genericEmailProvidersResponse = qlmWebService.GetGenericEmailProvidersAsync(genericEmailProvidersRequest).Result;
                    response = genericEmailProvidersResponse.result;
                    genericEmailProviders = genericEmailProvidersResponse.genericEmailProviders;
                }

                // A null list leaves the collection empty instead of failing in AddRange.
                if (genericEmailProviders != null)
                {
                    providers.AddRange(genericEmailProviders);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            return providers;
        }

        /// <summary>
        /// Follows the same flow as GetGenericEmailProviders, for the list of banned providers.
        /// </summary>
        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            string response = string.Empty;
            StringCollection providers = new StringCollection();

            try
            {
                string[] bannedEmailProviders = null;

                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetBannedEmailProviders(this, GetWebServiceUrl(webServiceUrl), ref bannedEmailProviders);
                }
                else
                {
                    QlmWebService.QlmService qlmWebService = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var bannedEmailProvidersRequest = new GetBannedEmailProvidersRequest(QlmWebServiceUtils.soapExtension, bannedEmailProviders);
                    var bannedEmailProvidersResponse = qlmWebService.GetBannedEmailProvidersAsync(bannedEmailProvidersRequest).Result;
                    response = bannedEmailProvidersResponse.result;
                    bannedEmailProviders = bannedEmailProvidersResponse.bannedEmailProviders;
                }

                if (bannedEmailProviders != null)
                {
                    providers.AddRange(bannedEmailProviders);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            return providers;
        }

        #endregion Misc Methods

        #region Orders

        /// <summary>
        /// Returns the server's count of non-installed orders that match an encoded filter, or -1
        /// when the reply doesn't parse as success. VerifyOnWebService runs inside the try, but
        /// only a WebException is caught there.
        /// </summary>
        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string filter2 = string.Empty;
            string response = string.Empty;
            int count = -1;

            try
            {
                DisplayNagDialog();
                VerifyOnWebService(webServiceUrl);

                filter2 = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core helper may set count through ref, but a successful
                    // ParseResults below replaces it with the parsed value.
                    response = QlmLicenseWebServiceExtensions.GetNonInstalledOrdersCountEx(this, GetWebServiceUrl(webServiceUrl), filter2, ref count);
                }
                else
                {
                    response = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).GetNonInstalledOrdersCountExAsync(QlmWebServiceUtils.soapExtension, filter2).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The error text still goes through ParseResults below, so the returned count
                // depends on how that text parses.
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            var err = string.Empty;

            if (ParseResults(response, ref li, ref err))
            {
                count = li.NonInstalledOrdersCount;
            }

            return count;
        }

        /// <summary>
        /// Works like GetNonInstalledOrdersCountEx but filters by license model and date range, and
        /// returns 0 instead of -1 when the reply doesn't parse as success.
        /// </summary>
        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            string response = string.Empty;
            int count = 0;

            try
            {
                DisplayNagDialog();
                VerifyOnWebService(webServiceUrl);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetNonInstalledOrdersCount(this, GetWebServiceUrl(webServiceUrl), (int)licenseModel, minDate, maxDate, ref count);
                }
                else
                {
                    // The license model is cast through its integer value to the SOAP client's
                    // enum, so both enums must keep matching values.
                    response = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).GetNonInstalledOrdersCountAsync(QlmWebServiceUtils.soapExtension, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            ILicenseInfo li = new LicenseInfo();
            var err = string.Empty;

            if (ParseResults(response, ref li, ref err))
            {
                count = li.NonInstalledOrdersCount;
            }

            return count;
        }

        #endregion Orders
    }
}
