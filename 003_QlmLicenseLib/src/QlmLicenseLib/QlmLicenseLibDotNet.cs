/*
 * Sends requests to a license web service and checks the signed reply before using it. Each
 * method, either directly or through UpdateLicenseInfoEx, resets the session state, points this
 * instance at the given URL, and sends one request. The request goes either through a client-mode
 * sender or through a SOAP QlmService object. The raw response string is then passed to
 * LicenseInfoParser.Parse. ServiceAvailabilityChecker.UseClientMode picks the route on every call.
 * A WebException is turned into response text by WebExceptionHandler instead of being thrown.
 * Values are read out of the parsed ILicenseInfo only when the parse reports it verified.
 */
using System;
using System.Text;
using System.Net;
using QlmLicenseLib.QlmWebService;
using System.Windows.Forms;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.Xml.Xsl;
using System.Text.Json;
using static QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Sends an encrypted filter to the service and returns whether the reply verifies;
        /// errorMessage receives whatever the parser writes into its ref argument. Only
        /// WebException is caught here, so any other exception from encryption, client creation or
        /// parsing propagates to the caller.
        /// </summary>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string

        errorMessage)
        {
            // Reset must come before Configure so that state from the previous call is cleared and
            // does not carry over to the new URL.
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            errorMessage = string.Empty;

            string response = string.Empty;

            try 
            {
                // The filter is encrypted with the key from EncryptionKeyProvider2 and this
                // instance's encryptionEncoding before either transport sees it, so both routes
                // send the same encrypted text.
                string encriptedFilter = ValueEncryptor.Encrypt(wsUtils, filter, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                
                // The route is decided per call from the URL and instance state, not once per
                // instance, so consecutive calls may use different transports.
                bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);
                if (useClientMode)
                {
                    response = UpgradeRequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encriptedFilter);
                }
                else 
                {
                    // The SOAP route builds a fresh service client each call with the instance
                    // credentials and the enableSoapExtension flag; the shared
                    // QlmWebServiceUtils.soapExtension is passed to the request builder.
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);
                    response = LatestVersionResponseReader.Read(LatestVersionRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encriptedFilter)).response;
                }
            }
            catch (WebException ex)
            {
                // The handler returns text in place of a server reply, so execution continues to
                // the parse step with that text as the response.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
            }

            
            // A new empty license object is created for every call and filled by the parser
            // through ref.
            ILicenseInfo lc = LicenseInfoFactory.Create();

            string signInfo = string.Empty;
            
            // The parser's verdict decides the return value; the parsed object itself is discarded
            // in this method.
            bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref errorMessage);

            if (!verified)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the latest version string for a product. productID, majorVersion and
        /// minorVersion equal to -1 are replaced with this instance's own values; for example,
        /// passing (-1, 2, -1) sends the stored product ID, major 2 and the stored minor version.
        /// The whole body sits inside a catch-all, so no exception escapes: on any failure,
        /// response holds the exception description and the returned url is whatever was set before
        /// the failure, empty unless the client-mode sender set it.
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion,

        out string downloadUrl, out string notes, out string response)
        {
            // The out parameters are assigned first so that every exit path, including the outer
            // catch, returns them defined.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            string url = string.Empty;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);

                if (productID == -1) 
                    productID = Holder322.GetProductID(this);
                if (majorVersion == -1) 
                    majorVersion = Holder323.GetMajorVersion(this);
                if (minorVersion == -1) 
                    minorVersion = Holder324.GetMinorVersion(this);

                // This inner try only turns WebException into response text; other exceptions fall
                // through to the outer catch, which skips parsing entirely.
                try
                {
                    bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);

                    if (useClientMode)
                    {
                        // The client-mode sender may also fill url, downloadUrl and notes through
                        // ref; if the parse below verifies, these values are overwritten from the
                        // parsed info.
                        response = VersionInfoRequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), productID, majorVersion, minorVersion, ref url, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);
                        // The SOAP route returns only the response text; the three version fields
                        // come solely from parsing that text.
                        response = LatestVersionSoapResponseReader.Read(LatestVersionSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion)).result;
                    }
                }
                catch (WebException ex)
                {
                    response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
                }

                ILicenseInfo lc = LicenseInfoFactory.Create();

                
                string signInfo = string.Empty;

                // signInfo receives the parser's ref output and is not used further here.
                bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref signInfo);

                
                // The version, download URL and notes are read only from a verified reply, so an
                // unverified reply leaves the earlier values in place.
                if (verified)
                {
                    url = VersionResultExtractor.Extract(lc);
                    downloadUrl = DownloadUrlExtractor.Extract(lc);
                    notes = ReleaseNotesExtractor.Extract(lc);

                }

            }
            catch (Exception ex)
            {
                response = ExceptionDescriber.Describe(ex);
            }

            return url;
        }

        /// <summary>
        /// Same flow as GetLatestVersion, but the request also carries the activation key and
        /// computer key, and the reply gives the latest version this license is eligible for. The
        /// -1 substitution of product and version values applies here too.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion,
        out string downloadUrl, out string notes, out string response) 
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            string url = string.Empty;

            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);

                if (productID == -1) 
                    productID = Holder322.GetProductID(this);
                if (majorVersion == -1) 
                    majorVersion = Holder323.GetMajorVersion(this);
                if (minorVersion == -1) 
                    minorVersion = Holder324.GetMinorVersion(this);

                try
                {
                    bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);
                    
                    if (useClientMode)
                    {                    
                        // Both routes take the keys as given, with no encryption step, unlike the
                        // filter and email in other methods of this file.
                        response = LatestEligibleVersionRequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl),
                            activationKey, computerKey, productID, majorVersion, minorVersion,
                            ref url, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);
                        response = EligibleVersionSoapResponseReader.Read(EligibleVersionSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension,
                            activationKey, computerKey, productID, majorVersion, minorVersion)).result;
                    }
                }
                catch (WebException ex)
                {
                    response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
                }

                ILicenseInfo lc = LicenseInfoFactory.Create();

                string signInfo = string.Empty;

                bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref signInfo);

                if (verified)
                {
                    // The extractors used here are the same as in GetLatestVersion, so the reply
                    // is expected in the same layout.
                    url = VersionResultExtractor.Extract(lc);
                    downloadUrl = DownloadUrlExtractor.Extract(lc);
                    notes = ReleaseNotesExtractor.Extract(lc);

                }

            }
            catch (Exception ex)
            {
                response = ExceptionDescriber.Describe(ex);
            }

            return url;
        }

        /// <summary>
        /// Uses the same eligible-version request as GetLatestEligibleVersion, but returns the
        /// eligible version and passes the latest version out separately. productID, majorVersion
        /// and minorVersion are sent exactly as given, with no -1 substitution.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion,

        out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string eligibleVersion = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            
            try
            {
                ServiceSessionReset.Reset(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);

                try
                {
                    bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);

                    if (useClientMode)
                    {                    
                        // In client mode the sender's ref output for the version goes into
                        // latestVersion, not into the returned eligibleVersion.
                        response = LatestEligibleVersionRequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl),
                            activationKey, computerKey, productID, majorVersion, minorVersion,
                            ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);
                        response = EligibleVersionSoapResponseReader.Read(EligibleVersionSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension,
                            activationKey, computerKey, productID, majorVersion, minorVersion)).result;
                    }
                }
                catch (WebException ex)
                {
                    response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
                }

                ILicenseInfo lc = LicenseInfoFactory.Create();

                string signInfo = string.Empty;

                bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref signInfo);

                if (verified)
                {
                    // The eligible version comes from LicenseInfoExtractor2, while latestVersion
                    // comes from VersionResultExtractor as in the other version methods, so one
                    // reply supplies both values.
                    eligibleVersion = LicenseInfoExtractor2.Extract(lc);
                    latestVersion = VersionResultExtractor.Extract(lc);
                    downloadUrl = DownloadUrlExtractor.Extract(lc);
                    notes = ReleaseNotesExtractor.Extract(lc);

                }

            }
            catch (Exception ex)
            {
                response = ExceptionDescriber.Describe(ex);
            }

            return eligibleVersion;
        }

        /// <summary>
        /// Sends a customer email with a flag for mail-list inclusion and returns whether the reply
        /// verifies. As in UpgradeProductProperties, only WebException is caught.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            response = string.Empty;

            try 
            {
                // The email is encrypted with EncryptionKeyProvider's key, whereas the filter and
                // activation-key methods use EncryptionKeyProvider2.
                string qlmCustomerEmail = ValueEncryptor.Encrypt(wsUtils, customerEmail, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);

                if (useClientMode)
                {
                    response = MailListRequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmCustomerEmail, includeInMailList);
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);
                    response = MailListSoapResponseReader.Read(MailListSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, qlmCustomerEmail, includeInMailList)).response;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
            }

            

            ILicenseInfo lc = LicenseInfoFactory.Create();

            string signInfo = string.Empty;

            bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref signInfo);

            if (!verified)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convenience form that always targets the non-history table with an empty filter.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response) 
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        /// <summary>
        /// Sends license data for an activation key and returns whether the reply verifies.
        /// historyTable selects which table name is used.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            response = string.Empty;

            string encriptedActivationKey;

            try
            {
                encriptedActivationKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                // The table name is looked up from resources by numeric id. Only the SOAP route
                // uses it; the client-mode sender receives the historyTable flag instead.
                string table = historyTable ? ResourceStringLookup.GetString(58083) : ResourceStringLookup.GetString(58095);

            
                bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);

                if (useClientMode)
                {
                    response = LicenseUpdateExRequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encriptedActivationKey, licenseData, historyTable, filter);
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);

                    // The first SOAP attempt includes Holder357's value for this instance. If it
                    // fails with an AggregateException, a second request is tried that omits that
                    // value.
                    try
                    {
                        response = LicenseUpdateExSoapResponseReader.Read(LicenseUpdateExSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encriptedActivationKey, licenseData, table, filter, Holder357.GetValue(this))).response;
                    }
                    catch (AggregateException ex)
                    {
                        int hresult = ExceptionHelper.GetHResult(ex);
                    
                        // The retry happens only for this exact HResult. Any other
                        // AggregateException is swallowed, leaving response empty, and the empty
                        // string is still parsed, so the result then depends on how the parser
                        // treats empty input.
                        bool is401Error = hresult == -2146233088;
                        if (is401Error)
                        {                    
                            response = LicenseUpdateExTableSoapResponseReader.Read(LicenseUpdateExTableSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encriptedActivationKey, licenseData, table, filter)).response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
            }

            ILicenseInfo lc = LicenseInfoFactory.Create();

            string signInfo = string.Empty;

            bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref signInfo);


            if (!verified)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like UpdateLicenseInfoEx, but it returns a license object built from the reply plus any
        /// dataSet the service sends back, or null when the reply does not verify. errorMessage
        /// receives the parser's ref output.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            ILicenseInfo ilc;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string response = string.Empty;
            // dataSet starts empty and is also passed into the SOAP request builder, so the
            // request always carries an empty dataSet. Only the reply can fill it.
            string dataSet = string.Empty;
            errorMessage = string.Empty;

            string encriptedActivationKey;
            
            try
            {
                encriptedActivationKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                // This uses a different pair of resource ids from UpdateLicenseInfoEx for the
                // history and non-history table names.
                string table = historyTable ? ResourceStringLookup.GetString(57954) : ResourceStringLookup.GetString(57966);

               
                bool useClientMode = ServiceAvailabilityChecker.UseClientMode(this, webServiceUrl);

                if (useClientMode)
                {
                    response = LicenseUpdateEx2RequestSender.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encriptedActivationKey, licenseData, historyTable, filter, ref dataSet);
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetCredentials(this), enableSoapExtension);
                    try
                    {
                        // Building the request and invoking it are separate steps here, because
                        // the reply has two parts: the response text and the dataSet.
                        var request = LicenseUpdateEx2SoapRequestBuilder.Build(QlmWebServiceUtils.soapExtension, encriptedActivationKey, licenseData, table, filter, Holder357.GetValue(this), dataSet);
                        var result = LicenseUpdateEx2SoapResponseReader.Read(LicenseUpdateEx2SoapCallBuilder.Invoke(service, request));
                        dataSet = result.dataSet;
                        response = result.response;
                    }
                    catch (AggregateException ex)
                    {
                        int hresult = ExceptionHelper.GetHResult(ex);
                    
                        bool is401Error = hresult == -2146233088;
                        if (is401Error)
                        {
                            // The fallback reuses the UpdateLicenseInfoEx request, whose reply
                            // carries no dataSet, so dataSet stays empty after a retry.
                            response = LicenseUpdateExSoapResponseReader.Read(LicenseUpdateExSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encriptedActivationKey, licenseData, table, filter, Holder357.GetValue(this))).response;
                        }
                    }
                }

            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetErrorType(), ex, webServiceUrl);
            }

            ILicenseInfo lc = LicenseInfoFactory.Create();

            string signInfo = string.Empty;

            // The parsed lc is used only for the verification check; the returned object is built
            // separately below.
            bool verified = LicenseInfoParser.Parse(this, response, ref lc, ref errorMessage);

            if (verified)
            {
                // The result is built from the original, unencrypted activation key together with
                // the raw response and dataSet, at the Basic level of extended information.
                ilc = LicenseInfoBuilder.Build(this, activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else
            {
                ilc = null;
            }
            return ilc;
        }
    }
}
