/*
 * Administrative calls on QlmLicense that send data to, or read data from, a license web service.
 * Every method calls ServiceInitializer.Initialize, points the instance at the given URL, encrypts
 * one string argument with encryptionEncoding, and picks a transport: IsSslEnabled routes the call
 * through WebRequest to the base URL, otherwise through the SOAP proxy from GetQlmService. A
 * WebException never escapes; ProcessWebException turns it into a response string that goes on
 * through the same parsing as a server reply. Most methods then parse the response with
 * ProcessResponse into an ILicenseInfo and report success from that parse.
 */
using System;
using System.Net;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    //============================================================================
    //  QlmLicense application programing interface (API)
    //============================================================================
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public Administration Methods

        /// <summary>
        /// Sends the encrypted method name and returns the flag read from the parsed response's
        /// resultDescription. Because ret starts at true, a response that ProcessResponse rejects,
        /// including text built from a WebException, makes this method return true.
        /// </summary>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string errorMessage = string.Empty;
            bool ret = true;
            
            try
            {
                // Unlike the other methods here, the key comes from
                // InstanceHolder380.GetEncoding(wsUtils) rather than wsUtils.ProductKey.
                string args = wsUtils.EncryptString(methodName, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args);
                else
                {
                    // The SOAP reply field read here is results, while the other calls in this
                    // file read result.
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    response = QlmService.UsesAdminEncryption(QlmWebServiceUtils.soapExtension, args).results;
                }
            }
            catch (WebException wEx)
            {
                // The converted error text becomes the response, so the parsing below still runs
                // on it.
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }

            ILicenseInfo license = new ILicenseInfo();
            // Only a successful parse replaces the default; errorMessage is local and never
            // reaches the caller.
            if (ProcessResponse(response, ref license, ref errorMessage))
            {
                ret = license.resultDescription;
            }

            return ret;
        }

        #endregion
        #region Public Administration Methods

        /// <summary>
        /// Fills dataSet by decrypting the provider data returned with the reply, while response
        /// carries the service's status text. After a WebException, eProvidersData stays empty and
        /// dataSet is left to wsUtils.ProcessResponse to handle with empty input.
        /// </summary>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string errorMessage = string.Empty;
            string eProvidersData = string.Empty;
            try
            {
                // The encrypted argument is this method's own name, so the service receives no
                // caller data.
                string args = wsUtils.EncryptString(nameof(DownloadECommerceProviders), wsUtils.ProductKey, encryptionEncoding);

                QlmService QlmService;
                DownloadECommerceProvidersRequest input;
                DownloadECommerceProvidersResponse output;
                // Over SSL the WebRequest overload writes the provider data into eProvidersData by
                // ref; over SOAP it is copied from output.eProvidersXml.
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args, ref eProvidersData);
                else
                {
                    QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    input = new DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, args, eProvidersData);
                    output = QlmService.DownloadECommerceProviders(input);
                    response = output.result;
                    eProvidersData = output.eProvidersXml;
                }
            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }
            // Runs whichever transport was used and after a caught WebException; its errorMessage
            // is discarded, so callers see only dataSet and response.
            wsUtils.ProcessResponse(eProvidersData, wsUtils.ProductKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// Only affiliatesXml is encrypted; lastAffiliateUpdate travels as a plain DateTime on both
        /// transports. Returns false unless ProcessResponse accepts the reply.
        /// </summary>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate,
                                    out string output)
        {
            output = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            bool ret = false;
            string response = string.Empty;
            string errorMessage = string.Empty;

            try
            {
                string args = wsUtils.EncryptString(affiliatesXml, wsUtils.ProductKey, encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args, lastAffiliateUpdate);
                else
                {
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    response = QlmService.UploadAffiliates(QlmWebServiceUtils.soapExtension, args,
                                                           lastAffiliateUpdate).result;
                }
            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }

            ILicenseInfo license = new ILicenseInfo();
            // output doubles as the buffer ProcessResponse fills, so callers get its message
            // rather than the raw response.
            if (ProcessResponse(response, ref license, ref output))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// The one method in this file with an extra handler for AggregateException, and only on
        /// the SOAP path; the SSL path has no such handler.
        /// </summary>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            message = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string response = string.Empty;
            try
            {
                string args = wsUtils.EncryptString(propertiesXml, wsUtils.ProductKey, encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args);
                else
                {
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    try
                    {
                        // An exception thrown by the proxy call may arrive wrapped in an
                        // AggregateException, which the outer WebException handler would not
                        // catch.
                        response = QlmService.UploadComputerProperties(QlmWebServiceUtils.soapExtension, args).result;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException whose HResult equals this fixed value is
                        // turned into a response.
                        var isInner = ex.HResult == -2146233088;
                        if (isInner)
                        {
                            // The converted text is parsed below exactly like a server reply.
                            response = ProcessAggregateException("", ex);
                        }
                        else
                        {
                            // Any other AggregateException is not a WebException, so it passes the
                            // outer catch and leaves this method to the caller.
                            throw ex;
                        }
                    }
                }

            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }

            ILicenseInfo license = new ILicenseInfo();
            // message receives whatever ProcessResponse writes, and the return value mirrors
            // whether parsing succeeded.
            if (ProcessResponse(response, ref license, ref message))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same flow as UploadAffiliates: orgXml is encrypted, lastUpdate is sent unencrypted, and
        /// output receives the parse message.
        /// </summary>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate,
                                        out string output)
        {
            output = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            bool ret = false;
            string response = string.Empty;
            string errorMessage = string.Empty;

            try
            {
                string args = wsUtils.EncryptString(orgXml, wsUtils.ProductKey, encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args, lastUpdate);
                else
                {
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    response = QlmService.UploadOrganizations(QlmWebServiceUtils.soapExtension,
                                                              args, lastUpdate).result;
                }
            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }
            ILicenseInfo license = new ILicenseInfo();
            if (ProcessResponse(response, ref license, ref output))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Here the out parameter keeps the raw service text or the converted WebException text,
        /// not a parse message.
        /// </summary>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string args = wsUtils.EncryptString(userAccountsXml, wsUtils.ProductKey, encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args);
                else
                {
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    // As with the other upload methods, the SOAP path sends the encrypted args,
                    // so both transports carry the same payload for the same call.
                    response = QlmService.UploadUserAccounts(QlmWebServiceUtils.soapExtension,
                                                             args).result;
                }
            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }

            // The parse message goes into a local that is never returned, so callers must read
            // response for details.
            string errorMessage = string.Empty;
            ILicenseInfo license = new ILicenseInfo();
            if (ProcessResponse(response, ref license, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Encrypts the account name alone; message receives the text ProcessResponse produces.
        /// </summary>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            message = string.Empty;
            string errorMessage = string.Empty;
            string response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string args = wsUtils.EncryptString(userAccount, wsUtils.ProductKey, encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args);
                else
                {
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    response = QlmService.UnlockUserAccount(QlmWebServiceUtils.soapExtension,
                                                            args).result;
                }
            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }

            ILicenseInfo license = new ILicenseInfo();
            if (ProcessResponse(response, ref license, ref message))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only userAccountName is encrypted; the QlmUserAccount object is handed unchanged to both
        /// WebRequest and the SOAP proxy.
        /// </summary>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua,
                                      out string message)
        {
            message = string.Empty;
            string errorMessage = string.Empty;
            string response = string.Empty;
            ServiceInitializer.Initialize(this);
            // Endpoint setup here uses OrganizationEndpointConfigurer, whereas the other methods
            // in this file use ServiceUrlConfigurator, so any change to URL handling has to be
            // made in both.
            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                string args = wsUtils.EncryptString(userAccountName, wsUtils.ProductKey, encryptionEncoding);
                if (IsSslEnabled(webServiceUrl))
                    response = WebRequest(GetBaseUrl(webServiceUrl), args, ua);
                else
                {
                    QlmService QlmService = GetQlmService(webServiceUrl, GetListenerKey(), enableSoapExtension);
                    response = QlmService.CreateUserAccount(QlmWebServiceUtils.soapExtension,
                                                            args, ua).result;
                }
            }
            catch (WebException wEx)
            {
                response = ProcessWebException(GetLogHandle(), wEx, webServiceUrl);
            }

            ILicenseInfo license = new ILicenseInfo();
            // A true return depends only on ProcessResponse accepting the reply; a WebException
            // turned into text takes the same path.
            if (ProcessResponse(response, ref license, ref message))
            {
                return true;
            }
            return false;
        }

        #endregion



    }
}
