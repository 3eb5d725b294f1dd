/*
 * Sends license and version requests to a license web service and reports whether the reply
 * parses. Each public method follows the same path: it prepares this instance for the given URL
 * and picks a transport. A custom domain goes to the ASP service; any other URL goes to a SOAP
 * proxy whose async call is waited on synchronously. A WebException is turned into a message and
 * stored in the same response string a server reply would fill. That string is then handed to
 * LicenseResponseParser.ParseResults, whose success decides the return value and which outputs are
 * filled.
 */
using System;
using System.Security.Cryptography;
using QlmWebServiceUtilsLib;

namespace QlmLicenseLib
{
    public partial class QlmLicense : QlmLicenseLib.IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only when ParseResults accepts the response; errorMessage is filled by that
        /// parser. Only WebException is caught, so any other exception, including one from the
        /// setup calls above the try, reaches the caller.
        /// </summary>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            bool retVal = false;
            string response = string.Empty;

            errorMessage = string.Empty;

            // Initialization and URL setup run before the transport is chosen, because every later
            // helper is given this instance rather than the URL alone.
            StaticHolder552.Initialize(this);
            StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

            try
            {
                //Encrypt values, with any necessary padding,
                //this is necessary as encrypted data must be a multiple of 8 to be decrypted
                string encFilter = wsUtils.EncryptStr(filter, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

                //If the domain is *NOT* one of the Bratelor domains then use the Bratelor ASP service (i.e. a non-Bratelor domain)
                if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                {
                    // Custom-domain branch: the ASP service built for this URL receives the
                    // encrypted filter, not the plain one.
                    response = ActivationKeyRequestBuilder3.UpgradeProductProperties(this, StaticHolder555.CreateAspService(this, webServiceUrl), encFilter);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService objService;
                    // SOAP branch: the proxy is built with this instance's proxy settings and its
                    // soap-extension flag.
                    objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                    // GetResult waits on the async call, and only the reply's response field is
                    // kept for parsing.
                    response = LicenseSettingsResponseReader2.GetResult(LicenseSettingsRequestBuilder2.UpgradeProductPropertiesAsync(objService, QlmWebServiceUtils.soapExtension, encFilter)).response;
                }
            }
            catch (System.Net.WebException wex)
            {
                // The exception becomes text in response, so it goes through the same parser as a
                // real server reply.
                response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            #region Parse Results

            ILicenseInfo lic;
            // A fresh, empty license object serves only as the parser's target; this method keeps
            // just the success flag and discards the parsed object.
            lic = Holder369.CreateLicenseInfo();

            if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
            {
                retVal = true;
            }

            #endregion

            return retVal;
        }

        /// <summary>
        /// Returns the latest version string, or an empty string when the reply does not parse.
        /// Every step, including setup, is inside a catch-all, so this method reports failures
        /// through response instead of throwing.
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string retVal = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try
            {
                StaticHolder552.Initialize(this);
                StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

                #region If the current parameters are incorrect use the previously set values

                // -1 means "use the stored value": productID -1 becomes this instance's stored
                // product ID, while 0 or any other negative number is sent unchanged; the two
                // version numbers follow the same rule.
                if (productID == -1)
                {
                    productID = SelfHolder3382.GetProductID(this);
                }

                if (majorVersion == -1)
                {
                    majorVersion = SelfHolder3392.GetMajorVersion(this);
                }

                if (minorVersion == -1)
                {
                    minorVersion = SelfHolder3402.GetMinorVersion(this);
                }
                #endregion

                try
                {
                    if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                    {
                        // The ASP builder gets retVal, downloadUrl and notes by ref and may fill
                        // them. The parse step below overwrites them only when it succeeds, so on
                        // a failed parse whatever the builder set is still returned.
                        response = LatestVersionRequestBuilder.GetLatest(this, StaticHolder555.CreateAspService(this, webServiceUrl), productID, majorVersion, minorVersion, ref retVal, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService objService;
                        objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                        // This SOAP reply exposes its text as result rather than response.
                        response = LatestVersionResponseReader.GetResult(LatestVersionRequestFactory2.GetLatestAsync(objService, QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion)).result;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
                }

                // The parser's error text goes into this local and is dropped; the caller only
                // sees the raw response.
                string errorMessage = string.Empty;

                #region Parse Results

                ILicenseInfo lic;
                lic = Holder369.CreateLicenseInfo();

                if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
                {
                    // On success, the version, download URL and notes all come from the parsed
                    // license, not from the transport call.
                    retVal = LicenseVersionExtractor.GetVersion(lic);
                    downloadUrl = LicenseDownloadUrlExtractor.GetDownloadUrl(lic);
                    notes = LicenseNotesExtractor.GetNotes(lic);
                }

                #endregion
            }
            catch (System.Exception ex)
            {
                // The exception text replaces response; the other outputs keep whatever they held
                // when the exception was thrown.
                response = Holder108.GetExceptionMessage(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Same flow as GetLatestVersion, with the same -1 substitution, but it also sends the
        /// activation and computer keys. Those keys are passed exactly as given, with no encryption
        /// step in this method.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string retVal = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                StaticHolder552.Initialize(this);
                StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

                #region If the current parameters are incorrect use the previously set values

                if (productID == -1)
                {
                    productID = SelfHolder3382.GetProductID(this);
                }

                if (majorVersion == -1)
                {
                    majorVersion = SelfHolder3392.GetMajorVersion(this);
                }

                if (minorVersion == -1)
                {
                    minorVersion = SelfHolder3402.GetMinorVersion(this);
                }
                #endregion

                try
                {
                    if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                    {
                        // As in GetLatestVersion, the ASP builder may fill the ref outputs, and
                        // these survive only if the parse below fails.
                        response = EligibleVersionRequestBuilder.GetLatestEligibleVersion(this, StaticHolder555.CreateAspService(this, webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref retVal, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService objService;
                        objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                        response = EligibleVersionResponseReader.GetResult(EligibleVersionRequestFactory.GetLatestEligibleVersionAsync(objService, QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion)).result;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
                }

                string errorMessage = string.Empty;

                #region Parse Results

                ILicenseInfo lic;
                lic = Holder369.CreateLicenseInfo();

                if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
                {
                    // On success, the parsed values overwrite anything the ASP builder wrote into
                    // the outputs.
                    retVal = LicenseVersionExtractor.GetVersion(lic);
                    downloadUrl = LicenseDownloadUrlExtractor.GetDownloadUrl(lic);
                    notes = LicenseNotesExtractor.GetNotes(lic);
                }

                #endregion
            }
            catch (System.Exception ex)
            {
                response = Holder108.GetExceptionMessage(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Uses the same eligible-version service call as GetLatestEligibleVersion, but it returns
        /// this product's version and reports the latest version through latestVersion. No -1
        /// substitution is done on the parameters here.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string retVal = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                StaticHolder552.Initialize(this);
                StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

                try
                {
                    if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                    {
                        // The ASP branch uses the caller's product ID and version numbers as
                        // passed, and fills latestVersion, not retVal, through ref.
                        response = EligibleVersionRequestBuilder.GetLatestEligibleVersion(this, StaticHolder555.CreateAspService(this, webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService objService;
                        objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                        // The SOAP branch ignores the productID, majorVersion and minorVersion
                        // parameters and sends this instance's stored values instead.
                        response = EligibleVersionResponseReader.GetResult(EligibleVersionRequestFactory.GetLatestEligibleVersionAsync(objService, QlmWebServiceUtils.soapExtension, activationKey, computerKey, SelfHolder3382.GetProductID(this), SelfHolder3392.GetMajorVersion(this), SelfHolder3402.GetMinorVersion(this))).result;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
                }

                string errorMessage = string.Empty;

                #region Parse Results

                ILicenseInfo lic;
                lic = Holder369.CreateLicenseInfo();

                if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
                {
                    latestVersion = LicenseVersionExtractor.GetVersion(lic);
                    // Two different fields of the same parsed license split the result: GetVersion
                    // feeds latestVersion and GetThisProductVersion feeds the return value.
                    retVal = LicenseNameExtractor.GetThisProductVersion(lic);
                    notes = LicenseNotesExtractor.GetNotes(lic);
                    downloadUrl = LicenseDownloadUrlExtractor.GetDownloadUrl(lic);
                }

                #endregion
            }
            catch (System.Exception ex)
            {
                response = Holder108.GetExceptionMessage(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns true only when the reply parses. The email is encrypted before sending, and
        /// includeInMailList is passed through unchanged to either transport.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            response = string.Empty;

            StaticHolder552.Initialize(this);
            StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

            try
            {
                //Encrypt values, with any necessary padding,
                //this is necessary as encrypted data must be a multiple of 8 to be decrypted
                string encCustomerEmail = wsUtils.EncryptStr(customerEmail, StaticHolder187.GetEncryptionKey(wsUtils), encryptionEncoding);

                // The email above is encrypted with a key from StaticHolder187.GetEncryptionKey,
                // while the other methods here use EncryptionKeyProvider.
                if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                {
                    response = MailListRequestBuilder.SubscribeToMailList(this, StaticHolder555.CreateAspService(this, webServiceUrl), encCustomerEmail, includeInMailList);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService objService;
                    objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                    response = MailListResponseReader.GetResult(MailListRequestFactory.SubscribeToMailListAsync(objService, QlmWebServiceUtils.soapExtension, encCustomerEmail, includeInMailList)).response;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            // The parser's error text is only local here; the caller gets the raw response through
            // the out parameter.
            string errorMessage = string.Empty;
            ILicenseInfo lic;
            lic = Holder369.CreateLicenseInfo();
            bool retVal = false;
            #region Parse Results
            if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
            {
                retVal = true;
            }
            #endregion
            return retVal;
        }

        /// <summary>
        /// Delegates to LicenseUpdateInvoker with history turned off and an empty filter, so it
        /// never runs the fallback logic in UpdateLicenseInfoEx.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            bool retVal = false;
            response = string.Empty;
            retVal = LicenseUpdateInvoker.UpdateLicenseInfo(this, webServiceUrl, activationKey, licenseData, false, string.Empty, ref response);
            return retVal;
        }

        /// <summary>
        /// Sends the encrypted activation key with the license data, history flag and filter, and
        /// returns whether the reply parses. The SOAP branch retries once on a specific failure
        /// code.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            response = string.Empty;
            bool retVal = false;

            StaticHolder552.Initialize(this);
            StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

            try
            {
                string encActivationKey = wsUtils.EncryptStr(activationKey, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                // The SOAP call takes the history flag as one of two looked-up strings, while the
                // ASP branch below takes the bool itself.
                string historyTableText = historyTable ? StringTable.Lookup(208057) : StringTable.Lookup(208034);

                if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                {
                    response = LicenseInfoHistoryRequestBuilder.UpdateLicenseInfoEx(this, StaticHolder555.CreateAspService(this, webServiceUrl), encActivationKey, licenseData, historyTable, filter);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService objService;
                    objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                    try
                    {
                        // The first SOAP attempt also sends this instance's client data.
                        response = LicenseInfoExResponseReader.GetResult(LicenseInfoExRequestFactory.UpdateLicenseInfoExAsync(objService, QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, historyTableText, filter, SelfHolder3732.GetClientData(this))).response;
                    }
                    catch (System.AggregateException aex)
                    {
                        // When the aggregate failure carries this exact code, the request is
                        // repeated through the fallback call without client data. Any other
                        // AggregateException is caught and dropped, leaving response empty for the
                        // parser.
                        if (AggregateExceptionCodeReader.GetHResult(aex) == -2146233088)
                        {
                            response = LicenseInfoExFallbackResponseReader.GetResult(LicenseInfoExFallbackRequestFactory.UpdateLicenseInfoExAsync(objService, QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, historyTableText, filter)).response;
                        }
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            #region Parse Results
            ILicenseInfo lic;
            lic = Holder369.CreateLicenseInfo();
            string errorMessage = string.Empty;
            if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
            {
                retVal = true;
            }
            #endregion

            return retVal;
        }

        /// <summary>
        /// Like UpdateLicenseInfoEx but returns a license object built from the reply and its
        /// dataset, or null when the reply does not parse. errorMessage carries the parser's error
        /// text.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string dataSet = string.Empty;
            string response = string.Empty;
            ILicenseInfo retVal;

            StaticHolder552.Initialize(this);
            StaticHolder553.SetWebServiceUrl(this, webServiceUrl);

            try
            {
                string encActivationKey = wsUtils.EncryptStr(activationKey, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                // These lookups use different string ids from UpdateLicenseInfoEx for the same
                // true/false choice.
                string historyTableText = historyTable ? StringTable.Lookup(208783) : StringTable.Lookup(208827);

                if (StaticHolder554.IsCustomDomain(this, webServiceUrl))
                {
                    // The ASP builder fills dataSet by ref alongside the returned response.
                    response = LicenseInfoEx2RequestBuilder.UpdateLicenseInfoEx2(this, StaticHolder555.CreateAspService(this, webServiceUrl), encActivationKey, licenseData, historyTable, filter, ref dataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService objService;
                    objService = StaticHolder558.CreateWebService(this, webServiceUrl, StaticHolder557.GetProxySettings(this), this.enableSoapExtension);

                    try
                    {
                        QlmAspService.UpdateLicenseInfoEx2Request request;
                        // The request is built with dataSet still empty, because nothing has been
                        // received yet on this branch.
                        request = LicenseInfoEx2RequestFactory.CreateRequest(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, historyTableText, filter, SelfHolder3732.GetClientData(this), dataSet);
                        QlmAspService.UpdateLicenseInfoEx2Response wsResponse;
                        wsResponse = LicenseInfoEx2ResponseReader.GetResult(LicenseInfoEx2ServiceInvoker.UpdateLicenseInfoEx2Async(objService, request));
                        response = wsResponse.response;
                        // Both the response text and the returned dataset are kept; the dataset
                        // later feeds the license object.
                        dataSet = wsResponse.dataSet;
                    }
                    catch (System.AggregateException aex)
                    {
                        // On the matching failure code, the plain UpdateLicenseInfoEx call is used
                        // instead. It returns no dataset, so dataSet stays empty; any other
                        // AggregateException leaves response empty.
                        if (AggregateExceptionCodeReader.GetHResult(aex) == -2146233088)
                        {
                            response = LicenseInfoExResponseReader.GetResult(LicenseInfoExRequestFactory.UpdateLicenseInfoExAsync(objService, QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, historyTableText, filter, SelfHolder3732.GetClientData(this))).response;
                        }
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                response = ErrorMessageBuilder2.GetExceptionMessage(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            #region Parse Results

            ILicenseInfo lic;
            lic = Holder369.CreateLicenseInfo();

            // The parsed lic is used only as a pass/fail check; the returned object is built
            // separately below.
            if (LicenseResponseParser.ParseResults(this, response, ref lic, ref errorMessage))
            {
                // The license is rebuilt from the unencrypted activation key, the raw response and
                // the dataset at the Basic information level.
                retVal = LicenseInfoEx2Builder.CreateLicenseInfo(this, activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else
            {
                // A failed parse, which includes a WebException message or an empty response,
                // yields null, with details in errorMessage.
                retVal = null;
            }
            #endregion
            return retVal;
        }
    }
}
