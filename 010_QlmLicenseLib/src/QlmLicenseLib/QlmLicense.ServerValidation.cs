/*
 * Adds server-side license operations to QlmLicense. ValidateLicenseOnServerEx2 runs a chain of
 * gates: runtime check, validation throttle, local key decoding, license model checks, an online
 * check, and then a reactivation call. It parses that call's response into the caller's
 * ILicenseInfo and turns the server error code into lock or expiry state. The remaining methods
 * share one transport pattern: if SoapVersionCheck accepts the URL, they call a resolved endpoint;
 * otherwise, when FallbackModeCheck allows it, they build a QlmService client, and a WebException
 * becomes an error message instead of propagating. The order-count methods then parse the
 * tunnelled response to get their number.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true when validation passed or was skipped: not runtime, throttled, already
        /// activated, or the online check returned true but set an error code. Returns false for an
        /// invalid key, no usable URL or key, a failed model check, a failed online check, a failed
        /// reactivation, or any exception. Callers must read errorCode as well as the return value,
        /// because some false returns leave it at NoError.
        /// </summary>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            // Filled by LicenseReactivator through ref and then handed to ResponseParser, so it
            // holds the raw server answer.
            string serverSideLicenseString = null;
            // Only LastValidationReader fills valLastRan; the next two are filled only by
            // LicenseStatusChecker on the connection-error retry path.
            DateTime valLastRan = default;
            DateTime expiryDate = default;
            string expiryDateBehaviourUsed = null;
            bool result = true;

            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;
            // A null li is replaced here, so ResponseParser always has an object to fill and the
            // caller gets it back through ref.
            if (li == null)
            {
                li = LicenseInfoFactory.Create();
            }
            // Stays empty unless the stored URL is swapped below; the finally block restores it
            // only when it is non-empty.
            var savedWebServiceUrl = string.Empty;
            try
            {
                DiagnosticLog.Write(4, 170, StringResourceLookup.GetString(148283), MessageFormatter.Format(StringResourceLookup.GetString(148265), new object[] { webServiceUrl, activationKey, computerKey, computerID }));
                // Outside runtime the method reports success with an explanatory message and never
                // touches the server.
                if (!LicenseStateChecker.IsRuntime(this))
                {
                    returnMsg = WebExceptionHandler.BuildErrorMessage(this, StringResourceLookup.GetString(148166), null, webServiceUrl);
                    DiagnosticLog.Write(4, 175, StringResourceLookup.GetString(148283), MessageFormatter.Format(StringResourceLookup.GetString(148118), Array.Empty<object>()));
                    return true;
                }

                // The default is substituted first so that the hosted-server test below sees the
                // URL that will actually be used.
                if (StringEmptyCheck.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }

                // Hosted URLs impose a floor: a configured frequency below
                // maxServerSideValidationFrequencyHostedServers is raised to that value before the
                // throttle check reads it.
                if (UrlValidator.IsHosted(webServiceUrl) && maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers)
                {
                    ValidationFrequencyUpdater.Update(this, maxServerSideValidationFrequencyHostedServers);
                }

                // A frequency of -1 turns throttling off. Otherwise the time since the last run is
                // turned into a number and compared with the frequency. A call that comes too soon
                // returns true without contacting the server, so throttling counts as success.
                if (enforceServerSideValidationFrequency && maxServerSideValidationFrequency != -1)
                {
                    TimeSpan span = LastValidationReader.Read(this, ref valLastRan);
                    if (DoubleReader.Read(ref span) < maxServerSideValidationFrequency)
                    {
                        returnMsg = WebExceptionHandler.BuildErrorMessage(this, StringResourceLookup.GetString(148133), null, webServiceUrl);
                        DiagnosticLog.Write(4, 177, StringResourceLookup.GetString(148283), MessageFormatter.Format(StringResourceLookup.GetString(148018), Array.Empty<object>()));
                        return true;
                    }
                }

                // The URL can still be empty here only if defaultWebServiceUrl is empty. A
                // non-empty URL is written into license state for this call, and the value
                // returned by ComputerIdProvider.Get is kept so the finally block can write it
                // back.
                if (StringEmptyCheck.IsNullOrEmpty(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                else
                {
                    savedWebServiceUrl = ComputerIdProvider.Get(this);
                    LicenseStateWriter.Write(this, webServiceUrl);
                }

                // Starts from the model resolved for this instance; if a key is supplied, the
                // model read from that key replaces it.
                var licenseModel = LicenseTypeResolver.Resolve(this);
                QlmLicense qlmLicense = null;

                if (!StringEmptyCheck.IsNullOrEmpty(activationKey))
                {
                    // The key is decoded on a separately loaded QlmLicense whose validateOnServer
                    // flag is cleared and whose engine is set to DotNet, so this instance's own
                    // state isn't altered by the decode.
                    qlmLicense = LicenseLoader.Load(this, false);
                    qlmLicense.validateOnServer = false;
                    EngineSetter.Set(qlmLicense, ELicenseEngineLibrary.DotNet);
                    DiagnosticLog.Write(4, 180, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(163211), activationKey));
                    returnMsg = LicenseKeyValidator.Validate(qlmLicense, activationKey, string.Empty, ELicenseBinding.None, true, true, true);

                    // The decoded status is read as an integer of bit flags. If any of 8, 16, 128
                    // or 256 is set, the key is rejected as License_NotValid: a status of 24
                    // (8|16) fails, while a status of 4 passes.
                    int usageFlags = (int)LicenseStatusReader3.Read(qlmLicense);

                    if (BitFlagHelper.Test(usageFlags, 8) || BitFlagHelper.Test(usageFlags, 16) || BitFlagHelper.Test(usageFlags, 256) || BitFlagHelper.Test(usageFlags, 128))
                    {
                        returnMsg = StringFormatHelper.Format(MessageProvider.Get(), activationKey);
                        errorCode = EServerErrorCode.License_NotValid;
                        DiagnosticLog.Write(1, 184, StringResourceLookup.GetString(148283), ErrorMessageFormatter2.Format(StringResourceLookup.GetString(163155), activationKey, usageFlags, returnMsg));
                        return false;
                    }

                    licenseModel = LicenseTypeReader.Read(qlmLicense);
                    DiagnosticLog.Write(4, 185, StringResourceLookup.GetString(148283), ErrorMessageFormatter2.Format(StringResourceLookup.GetString(163113), activationKey, licenseModel.ToString(), returnMsg));
                }

                // Reached with an empty URL only when no default exists; this is reported as a
                // connection error.
                if (StringEmptyCheck.IsNullOrEmpty(webServiceUrl))
                {
                    returnMsg = ConnectionErrorMessages.Get();
                    errorCode = EServerErrorCode.ConnectionToServer_Error;
                    DiagnosticLog.Write(1, 190, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(162969), returnMsg));
                    return false;
                }

                // A missing key returns false but leaves errorCode at NoError.
                if (StringEmptyCheck.IsNullOrEmpty(activationKey))
                {
                    returnMsg = NullUrlMessages.Get();
                    DiagnosticLog.Write(4, 195, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(162890), returnMsg));
                    return false;
                }

                // When the activation check accepts the model, the method returns true at this
                // point and skips the server round trip.
                if (LicenseActivationChecker.Check(this, licenseModel))
                {
                    returnMsg = StringResourceLookup.GetString(162874);
                    DiagnosticLog.Write(4, 176, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(163832), returnMsg));
                    return true;
                }
                // A failed revocation check for the model returns false, again with errorCode
                // still NoError.
                if (!LicenseRevocationChecker.Check(this, licenseModel))
                {
                    returnMsg = ErrorMessageFormatter.Format(StringResourceLookup.GetString(163734), activationKey, licenseModel.ToString());
                    DiagnosticLog.Write(4, 195, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(163653), returnMsg));
                    return false;
                }

                // The online validator can return false, which ends the method, or return true
                // while setting errorCode through ref.
                if (!OnlineLicenseValidator.Validate(this, webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode))
                {
                    return false;
                }

                // A true result that carries an error code returns true at once, so the
                // reactivation call below runs only when errorCode is still NoError.
                if (errorCode != EServerErrorCode.NoError)
                {
                    return true;
                }
                // Registers the computer only when the offline check passes; the three trailing
                // arguments are passed as null.
                if (LicenseOfflineChecker.Check(this))
                {
                    ComputerRegistrar.Register(this, activationKey, computerKey, computerID, null, null, null);
                }
                // A null or empty computer name is replaced with the one from ComputerNameProvider
                // before it is sent.
                if (StringEmptyCheck.IsNullOrEmpty(computerName))
                {
                    computerName = ComputerNameProvider.Get();
                }

                DiagnosticLog.Write(4, 780, StringResourceLookup.GetString(148283), StringResourceLookup.GetString(163589));
                // result is the negation of LicenseReactivator's return value: a false from
                // Reactivate means success here. serverSideLicenseString is filled either way.
                result = !LicenseReactivator.Reactivate(this, webServiceUrl, activationKey, computerKey, computerID, computerName, CallerContextProvider.Get(this), autoReactivate, EComputerType.None, ComputerTypeProvider.Get(this), ref serverSideLicenseString);
                DiagnosticLog.Write(4, 785, StringResourceLookup.GetString(148283), StringConcatHelper.Concat(StringResourceLookup.GetString(163577), serverSideLicenseString));
                // The response is parsed before branching so that both branches can read the
                // server's error code from li; parsing may also change returnMsg.
                ResponseParser.Parse(this, serverSideLicenseString, ref li, ref returnMsg);
                if (!result)
                {
                    // For exception or connection error codes, the method retries
                    // OnlineLicenseValidator only if LicenseStatusChecker returns false, and
                    // result then takes the retry's outcome.
                    errorCode = ErrorCodeMapper.Map(li);
                    if (errorCode == EServerErrorCode.Exception || errorCode == EServerErrorCode.ConnectionToServer_Error || errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        if (!LicenseStatusChecker.Check(this, webServiceUrl, ref expiryDateBehaviourUsed, ref expiryDate))
                        {
                            result = OnlineLicenseValidator.Validate(this, webServiceUrl, activationKey, computerKey, ref returnMsg, ref errorCode);
                        }
                    }
                    else if (ErrorCodeMapper.Map(li) == EServerErrorCode.License_Illegal ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.License_Revoked ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.RequestBlocked_ComputerIDRestriction ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.RequestBlocked_IpRestriction ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.RequestBlocked_OperationDisabled ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.RequestBlocked_CountryRestriction ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.License_NotFound ||
                                ErrorCodeMapper.Map(li) == EServerErrorCode.License_NoProduct)
                    {
                        // Illegal, revoked, not-found and no-product codes, plus the
                        // blocked-request codes, lock the license; expired marks it expired; any
                        // other code is only logged.
                        DiagnosticLog.Write(1, 210, StringResourceLookup.GetString(148283), ErrorMessageFormatter.Format(StringResourceLookup.GetString(163462), returnMsg, ErrorCodeMapper.Map(li)));
                        LicenseLocker.SetLocked(this);
                    }
                    else if (ErrorCodeMapper.Map(li) == EServerErrorCode.License_Expired)
                    {
                        LicenseExpirer.SetExpired(this);
                    }

                    DiagnosticLog.Write(1, 215, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(163346), returnMsg));
                }
                else
                {
                    // On success returnMsg is replaced with the reactivation message, overwriting
                    // whatever the parser put there.
                    returnMsg = ReactivationMessageProvider.Get();
                    DiagnosticLog.Write(4, 220, StringResourceLookup.GetString(148283), StringFormatHelper.Format(StringResourceLookup.GetString(163368), ErrorCodeMapper.Map(li)));
                    // The summary log and timestamp update run only when the server reported
                    // NoError.
                    if (ErrorCodeMapper.Map(li) == EServerErrorCode.NoError)
                    {
                        try
                        {
                            // Gathers optional details: the expiry date when DateComparer accepts
                            // it against DateTime.MinValue, a text field when non-empty, and an
                            // integer field when not -1.
                            StringBuilder sb = StringBuilderFactory.Create();

                            if (DateComparer.Compare(LicenseDateReader.Read(li), DateTime.MinValue))
                            {
                                DateTime expiration = LicenseDateReader.Read(li);
                                LogEntryWriter.Append(sb, StringResourceLookup.GetString(162299), activationKey, DateFormatter2.Format(ref expiration, StringResourceLookup.GetString(162196)));
                            }

                            if (!StringEmptyCheck.IsNullOrEmpty(LicenseFieldReader.Read(li)))
                                LogEntryWriter.Append(sb, StringResourceLookup.GetString(162198), activationKey, LicenseFieldReader.Read(li));

                            if (LicenseIntReader.Read(li) != -1)
                                LogEntryWriter.Append(sb, StringResourceLookup.GetString(162219), activationKey, LicenseIntReader.Read(li));

                            // lastSuccessfulServerSideValidation is updated only when none of
                            // those details was appended; if any detail exists it is logged and
                            // the timestamp stays unchanged.
                            if (BuilderLengthHelper.GetLength(sb) > 0)
                            {
                                DiagnosticLog.Write(4, 221, StringResourceLookup.GetString(148283), StringConverter.Convert(sb));
                            }
                            else
                            {
                                lastSuccessfulServerSideValidation = Clock.Now();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while building the summary is logged and swallowed, so
                            // result stays true.
                            DiagnosticLog.Write(1, 790, StringResourceLookup.GetString(148283), StringJoiner2.Join(StringResourceLookup.GetString(162118), ExceptionFormatter.Format(ex), StringResourceLookup.GetString(162072)));
                        }
                    }
                }
            }
            catch (QlmExceptionDebugger qqqx)
            {
                // The more specific QlmExceptionDebugger is caught before the general handler and
                // mapped to Qlm_License_Error.
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = ExceptionFormatter.Format(qqqx);
                result = false;
                DiagnosticLog.Write(1, 460, StringResourceLookup.GetString(148283), StringJoiner2.Join(StringResourceLookup.GetString(162118), ExceptionFormatter.Format(qqqx), StringResourceLookup.GetString(162057)));
            }
            catch (Exception ex)
            {
                //some exception occurred
                errorCode = EServerErrorCode.Exception;
                // Any other exception maps to the Exception code and a false result, and the
                // message carries the exception text.
                returnMsg = ExceptionFormatter.Format(ex);
                result = false;
                DiagnosticLog.Write(1, 461, StringResourceLookup.GetString(148283), ExceptionDetailsFormatter.Format(StringResourceLookup.GetString(162118), ExceptionFormatter.Format(ex), StringResourceLookup.GetString(162059), ExceptionStackFormatter.Format(ex)));
            }
            finally
            {
                // Runs on every exit, early returns included, and restores the stored URL only if
                // it was swapped earlier.
                if (!StringEmptyCheck.IsNullOrEmpty(savedWebServiceUrl))
                    LicenseStateWriter.Write(this, savedWebServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// numDays comes from OfflineDaysOverride, where -1 means no offline limit. If the status
        /// check fails, the result is: -1 gives true with ConnectionToServer_Failed; 0, or more
        /// days offline than allowed, gives false with MaxDaysOfflineExceeded; anything else gives
        /// true with ConnectionToServer_Failed. For example, with numDays 7, three days offline
        /// passes and eight fails.
        /// </summary>
        private bool ValidateOfflineGracePeriod(string webServiceUrl, string activationKey, string computerKey, out string returnMsg, out EServerErrorCode errorCode)
        {
            DateTime lastAccess = default;
            string storedInfo = null;
            bool daysOfflineSet = false;
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;
            Clock.Now();
            int numDays = OfflineDaysOverride.Get(this, activationKey, computerKey);

            if (!LicenseStatusChecker.Check(this, webServiceUrl, ref storedInfo, ref lastAccess))
            {
                returnMsg = StringConcatHelper.Concat(OfflineDaysSource.Get(), storedInfo);
                DiagnosticLog.Write(1, 200, StringResourceLookup.GetString(162107), StringFormatHelper.Format(StringResourceLookup.GetString(162089), storedInfo));
                if (numDays == -1)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }

                // daysOfflineSet reports whether a stored value was found, and only then is the
                // count written back to offline state.
                int daysOffline = OfflineDaysReader.Read(this, ref daysOfflineSet);
                if (daysOfflineSet)
                    OfflineStateWriter.Write(this, daysOffline);

                if (numDays == 0 || daysOffline > numDays)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                    returnMsg = StringJoiner2.Join(StringFormatHelper.Format(LicenseMessages.Get(), productName), ExtraMessageProvider.Get(), returnMsg);
                    return false;
                }

                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // When the status check succeeds, the stored last-access time is compared with the
            // clock. A gap above 24 hours, such as 30, fails with TimeDifferenceExceedsThreshold.
            TimeSpan ts = DateDifference.Between(lastAccess, Clock.Now());

            if (TimeSpanHoursReader.Read(ref ts) > 24d)
            {
                returnMsg = StringFormatHelper.Format(TimeDifferenceMessageProvider.Get(), TimeSpanHoursReader.Read(ref ts));
                DiagnosticLog.Write(1, 205, StringResourceLookup.GetString(162107), StringFormatHelper.Format(StringResourceLookup.GetString(161990), returnMsg));
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            // Within that window the offline day counter is reset to 0, unless offline is
            // unlimited (-1).
            if (numDays != -1)
                OfflineStateWriter.Write(this, 0);

            DiagnosticLog.Write(4, 455, StringResourceLookup.GetString(162107), MessageFormatter.Format(StringResourceLookup.GetString(161948), Array.Empty<object>()));
            return true;
        }

        /// <summary>
        /// The guard and URL validation run outside the try, so their exceptions reach the caller.
        /// The keys are encrypted with the wsUtils key and encryptionEncoding before either
        /// transport is used. If neither transport applies, response stays empty. Only WebException
        /// is converted into a response message.
        /// </summary>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            QlmService localQlmService = null;
            response = string.Empty;
            LicenseRequestGuard.EnsureInitialized(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                string message2 = RequestEncryptor.Encrypt(wsUtils, activationKeys, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.IsSupported(this, webServiceUrl))
                {
                    response = ArchiveRequester.Request(this, EndpointResolver.Resolve(this, webServiceUrl), message2, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
                {
                    localQlmService = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    // Reassigning the URL from the client means a later WebException message names
                    // the address the client actually used.
                    webServiceUrl = ServiceUrlResolver.GetUrl(localQlmService);
                    response = ArchiveRequestBuilder.Send(localQlmService, message2, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.BuildErrorMessage(this, ErrorContextProvider.GetMessage(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same encrypt-then-send pattern as archiving, but sends only the encrypted
        /// keys.
        /// </summary>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            QlmService localQlmService = null;
            response = string.Empty;
            LicenseRequestGuard.EnsureInitialized(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            try
            {
                string message2 = RequestEncryptor.Encrypt(wsUtils, activationKeys, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.IsSupported(this, webServiceUrl))
                {
                    response = UnarchiveRequester.Request(this, EndpointResolver.Resolve(this, webServiceUrl), message2);
                }
                else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
                {
                    localQlmService = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetUrl(localQlmService);
                    response = UnarchiveRequestBuilder.Send(localQlmService, message2);
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.BuildErrorMessage(this, ErrorContextProvider.GetMessage(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Failures yield an empty collection. The error message built from a WebException is not
        /// returned, so callers can't tell a failed call from an empty list.
        /// </summary>
        public StringCollection GetGenericEmailProviders(string webServiceUrl)
        {
            var lstRtns = StringCollectionFactory.Create();
            try
            {
                string[] providers = null;

                if (SoapVersionCheck.IsSupported(this, webServiceUrl))
                {
                    GenericEmailProvidersLoader.Load(this, EndpointResolver.Resolve(this, webServiceUrl), ref providers);
                }
                else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
                {
                    QlmService localQlmService = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetUrl(localQlmService);
                    EmailProviderReader.Read(localQlmService, ref providers);
                }

                // providers stays null when neither transport branch ran or the loader left it
                // unset, and then nothing is appended.
                if (providers != null)
                    StringCollectionAppender.Append(lstRtns, providers);
            }
            catch (WebException e)
            {
                WebExceptionHandler.BuildErrorMessage(this, ErrorContextProvider.GetMessage(), e, webServiceUrl);
            }

            return lstRtns;
        }

        /// <summary>
        /// Same pattern as the generic provider lookup, but it reads the banned list instead.
        /// </summary>
        public StringCollection GetBannedEmailProviders(string webServiceUrl)
        {
            var lstRtns = StringCollectionFactory.Create();
            try
            {
                string[] providers = null;

                if (SoapVersionCheck.IsSupported(this, webServiceUrl))
                {
                    BannedEmailProvidersLoader.Load(this, EndpointResolver.Resolve(this, webServiceUrl), ref providers);
                }
                else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
                {
                    QlmService localQlmService = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetUrl(localQlmService);
                    BannedEmailProvidersReader.Read(localQlmService, ref providers);
                }

                if (providers != null)
                    StringCollectionAppender.Append(lstRtns, providers);
            }
            catch (WebException e)
            {
                WebExceptionHandler.BuildErrorMessage(this, ErrorContextProvider.GetMessage(), e, webServiceUrl);
            }

            return lstRtns;
        }

        /// <summary>
        /// Returns whatever OfflineDaysReader yields, without reporting whether a stored value
        /// existed.
        /// </summary>
        public int GetDaysOffline()
        {
            bool daysOfflineSet = false;
            return OfflineDaysReader.Read(this, ref daysOfflineSet);
        }

        /// <summary>
        /// Returns true when either name yields data, and data holds the value from whichever read
        /// succeeded.
        /// </summary>
        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {
            bool result = false;
            data = string.Empty;

            result = CookieReader.Read(this, newName, index, ref data);

            // Failover to legacy cookie name
            if (!result)
                result = CookieReader.Read(this, legacyName, index, ref data);

            return result;
        }

        /// <summary>
        /// count starts at -1 and is replaced only by the SOAP call's ref output or by a successful
        /// parse of the response. The filter is encrypted before sending. In the fallback path a
        /// SoapException is turned into the response text, so it still goes through the parser.
        /// </summary>
        public int GetNonInstalledOrdersCountEx(string webServiceUrl, string filter)
        {
            string serializedOrderRequest = null;
            QlmService localQlmService = null;
            var tunnelResponse = string.Empty;

            var count = -1;

            try
            {
                LicenseRequestGuard.EnsureInitialized(this);

                // Called with the URL before any request is built, and inside the try, so only a
                // WebException from it is converted.
                OfflineRegistrar.Register(this, webServiceUrl);
                serializedOrderRequest = RequestEncryptor.Encrypt(wsUtils, filter, EncryptionKeyProvider.GetKey(wsUtils),
                    encryptionEncoding);
                if (SoapVersionCheck.IsSupported(this, webServiceUrl))
                {
                    tunnelResponse = InstalledOrdersCounter.Count(this, EndpointResolver.Resolve(this, webServiceUrl), serializedOrderRequest, ref count);
                }
                else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
                {
                    localQlmService = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetUrl(localQlmService);
                    try
                    {
                        tunnelResponse = SoapOrdersCounter.Count(localQlmService, serializedOrderRequest);
                    }
                    catch (SoapException soapEx)
                    {
                        tunnelResponse = ExceptionReporter.BuildErrorMessage(ErrorContextProvider.GetMessage(), soapEx, webServiceUrl);
                    }
                }
            }
            catch (WebException e)
            {
                tunnelResponse = WebExceptionHandler.BuildErrorMessage(this, ErrorContextProvider.GetMessage(), e, webServiceUrl);
            }

            // A fresh ILicenseInfo keeps this parse separate from any validation state; if parsing
            // fails, the earlier count is returned unchanged.
            ILicenseInfo li = LicenseInfoFactory.Create();
            var returnMsg = string.Empty;
            if (ResponseParser.Parse(this, tunnelResponse, ref li, ref returnMsg))
            {
                count = ResponseCountReader.Read(li);
            }

            return count;
        }

        /// <summary>
        /// Unlike the filter-based variant, count starts at 0, so a failed request whose response
        /// doesn't parse returns 0 rather than -1.
        /// </summary>
        public int GetNonInstalledOrdersCount(string webServiceUrl, ELicenseModel licenseModel, DateTime minDate, DateTime maxDate)
        {
            QlmService localQlmService = null;
            string tunnelResponse = string.Empty;
            int count = 0;
            try
            {
                LicenseRequestGuard.EnsureInitialized(this);
                OfflineRegistrar.Register(this, webServiceUrl);
                if (SoapVersionCheck.IsSupported(this, webServiceUrl))
                {
                    tunnelResponse = OrdersCountRequester.Request(this, EndpointResolver.Resolve(this, webServiceUrl), (int)licenseModel, minDate, maxDate, ref count);
                }
                else if (FallbackModeCheck.IsEnabled(this, webServiceUrl))
                {
                    localQlmService = ServiceClientFactory.Create(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetUrl(localQlmService);
                    try
                    {
                        // The model is cast to the service's own ELicenseModel type; enum-to-enum
                        // casts keep the numeric value, so the two enums must agree on their
                        // numbers.
                        tunnelResponse = OrdersCountProxyCaller.Call(localQlmService, (QlmAspService.ELicenseModel)licenseModel, minDate, maxDate);
                    }
                    catch (SoapException soapEx)
                    {
                        tunnelResponse = ExceptionReporter.BuildErrorMessage(ErrorContextProvider.GetMessage(), soapEx, webServiceUrl);
                    }
                }
            }
            catch (WebException e)
            {
                tunnelResponse = WebExceptionHandler.BuildErrorMessage(this, ErrorContextProvider.GetMessage(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.Create();
            string returnMsg = string.Empty;
            if (ResponseParser.Parse(this, tunnelResponse, ref li, ref returnMsg))
            {
                // A successful parse overrides any count the SOAP call set through ref, so the
                // parsed response has the final word.
                count = ResponseCountReader.Read(li);
            }

            return count;
        }
    }
}
