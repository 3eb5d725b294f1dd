/*
 * Client-side wrappers that run license-server operations from this partial class: account and
 * provider downloads, vendor-ID and activation-key lookups, an admin-encryption query, and uploads
 * of affiliates, organizations and computer properties. Each method first calls CheckForLicense
 * and EnforceServerProtocol on the URL. It then sends its arguments, often encrypted with the
 * internal or admin key, either to QlmService through the detokenized net.tcp binding or to
 * SoapOnly through the SOAP client from GetSoap. A WebException becomes response text from
 * GetWebExceptionMsg. Most methods then parse the reply into a fresh LicenseInfo and return one
 * field or a success flag.
 */
using System;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Downloads the UserAccounts
        /// </summary>
        public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
        {
            // Set first so that a URL matching neither UsesBinaryNetTcp nor UsesTextHttp leaves
            // the caller an empty response and skips any call.
            response = string.Empty;

            // Both guards run before any encryption or network work, and in this order in every
            // method here.
            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            try
            {
                var methodName = "DownloadUserAccounts";

                // The method name travels encrypted with the internal key and is sent as the first
                // argument next to the data set.
                var encryptedName = QlmEncryption.Encrypt(methodName, wsUtils.GetInternalEncryptionKey(), encryptionEncoding);

                // When neither transport test matches, no branch runs and no service call is made.
                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    // The service fills the caller's dataSet through the ref argument; nothing is
                    // deserialized locally, unlike DownloadECommerceProviders.
                    response = QlmService.DownloadUserAccounts(DetokenizeBinding(webServiceUrl), encryptedName, ref dataSet);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    // Reassigned so the catch block's error message names the address the SOAP
                    // client actually used, not the tokenized input.
                    webServiceUrl = ws.Url;
                    response = SoapOnly.DownloadUserAccounts(ws, ref dataSet);

                }
            }
            catch (System.Net.WebException wex)
            {
                // Only WebException is turned into response text; any other exception reaches the
                // caller.
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns the Vendor's Master ID
        /// </summary>
        /// <returns>Vendor's Master ID</returns>
        public string GetVendorID(string webServiceUrl, string user, out string response)
        {
            response = string.Empty;

            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            try
            {
                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    // The user value is sent as given, unlike the key lookups below, which encrypt
                    // their argument.
                    response = QlmService.GetVendorID(DetokenizeBinding(webServiceUrl), user);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.GetVendorID(ws, user);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }


            // A new LicenseInfo receives whatever ParseWebServiceResponse extracts from the raw
            // reply.
            ILicenseInfo licenseInfo = new LicenseInfo();

            string message = string.Empty;
            // The parse message is discarded here; the caller still has the raw reply through
            // response.
            if (ParseWebServiceResponse(response, ref licenseInfo, ref message))
            {
                return licenseInfo.VendorID;
            }

            // An empty string means the reply did not parse, including the empty reply left when
            // no transport matched.
            return string.Empty;
        }

        /// <summary>
        /// Returns Activation License Key from Order ID
        /// </summary>
        /// <returns>Activation License Key</returns>
        public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
        {
            response = string.Empty;

            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            try
            {
                // The order ID is encrypted with the admin key, not the internal key used for
                // method names and uploads.
                var encryptedOrderId = QlmEncryption.Encrypt(orderID, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);

                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.GetActivationKeyFromOrderID(DetokenizeBinding(webServiceUrl), encryptedOrderId);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.GetActivationKeyFromOrderID(ws, encryptedOrderId);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = new LicenseInfo();

            string message = string.Empty;
            if (ParseWebServiceResponse(response, ref licenseInfo, ref message))
            {
                // On a successful parse the license data is returned as ALK XML from AsALKXml;
                // otherwise the result is empty.
                return licenseInfo.AsALKXml();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns Activation License Key from UserData
        /// </summary>
        /// <returns>Activation License Key</returns>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            response = string.Empty;

            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            try
            {
                // Same flow as the order-ID lookup: admin-key encryption, transport dispatch, then
                // parse to ALK XML.
                var encryptedUserData = QlmEncryption.Encrypt(userData, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);

                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.GetActivationKeyFromUserData(DetokenizeBinding(webServiceUrl), encryptedUserData);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.GetActivationKeyFromUserData(ws, encryptedUserData);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = new LicenseInfo();

            string message = string.Empty;
            if (ParseWebServiceResponse(response, ref licenseInfo, ref message))
            {
                return licenseInfo.AsALKXml();
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns Activation License Key from LegacyKey
        /// </summary>
        /// <returns>Activation License Key</returns>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            response = string.Empty;
            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            try
            {
                // Legacy keys follow the same admin-key path as order IDs and user data.
                var encryptedLegacyKey = QlmEncryption.Encrypt(legacyKey, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);

                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.GetActivationKeyFromLegacyKey(DetokenizeBinding(webServiceUrl), encryptedLegacyKey);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.GetActivationKeyFromLegacyKey(ws, encryptedLegacyKey);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = new LicenseInfo();
            
            string message = string.Empty;
            if (ParseWebServiceResponse(response, ref licenseInfo, ref message))
            {
                // As in the other lookups, only a successful parse yields a key; the parse message
                // is dropped.
                return licenseInfo.AsALKXml();
            }
            return string.Empty;
        }

        /// <summary>
        /// returns whether the server uses admin encryption
        /// </summary>
        /// <returns>bool</returns>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;

            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);
            try
            {
                // The caller-supplied method name is encrypted with the admin key before the
                // server is asked about it.
                var encryptedMethodName = QlmEncryption.Encrypt(methodName, wsUtils.GetAdminEncryptionKey(), encryptionEncoding);

                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.UsesAdminEncryption(DetokenizeBinding(webServiceUrl), encryptedMethodName);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.UsesAdminEncryption(ws, encryptedMethodName);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = new LicenseInfo();
            
            string message = string.Empty;
            if (ParseWebServiceResponse(response, ref licenseInfo, ref message))
            {
                // The answer comes from the parsed UsesAdminEncryption flag.
                return licenseInfo.UsesAdminEncryption;
            }

            // When parsing fails, the method reports true, so an unreachable server or an
            // unmatched URL counts as using admin encryption.
            return true;
        }


        /// <summary>
        /// Downloads the eComm Providers
        /// </summary>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;

            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            // Receives the serialized provider data; it stays empty if no call is made or a
            // WebException occurs.
            var output = string.Empty;
            try
            {
                // The literal method name is encrypted with the internal key, the same key used
                // below to read the result.
                var encryptedMethodName = QlmEncryption.Encrypt("DownloadECommerceProviders", wsUtils.GetInternalEncryptionKey(), encryptionEncoding);

                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.DownloadECommerceProviders(DetokenizeBinding(webServiceUrl), encryptedMethodName, ref output);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.DownloadECommerceProviders(ws, encryptedMethodName, ref output);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }

            var msgX = string.Empty;
            // Deserialization into the caller's dataSet runs after every path, even after a
            // WebException with output still empty. Its message in msgX is discarded.
            wsUtils.DeserializeToDataSet(output, wsUtils.GetInternalEncryptionKey(),encryptionEncoding, ref dataSet, ref msgX);
        }

        /// <summary>
        /// Upload the product's affiliate's to the database
        /// </summary>
        /// <returns>True if successful</returns>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            output = string.Empty;
            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            var response = string.Empty;
            try
            {
                // The affiliates XML is encrypted with the internal key; lastAffiliateUpdate goes
                // as a plain DateTime.
                var input = QlmEncryption.Encrypt(affiliatesXml, wsUtils.GetInternalEncryptionKey(), encryptionEncoding);
                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.UploadAffiliates(DetokenizeBinding(webServiceUrl), input, lastAffiliateUpdate);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.UploadAffiliates(ws, input, lastAffiliateUpdate);
                }
            }
            catch (System.Net.WebException wex)
            {
                // The error text replaces the reply and is then parsed like any other response.
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();

            // The out parameter output gets the parse message by ref, so the caller sees the
            // server's or parser's text. The result is true only when parsing succeeds.
            if (ParseWebServiceResponse(response, ref licenseInfo, ref output))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Upload Licensed Computer's System Properties
        /// </summary>
        /// <returns>True if successful</returns>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            message = string.Empty;
            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            // Here output holds the raw reply, and message is the out parameter the caller reads.
            var output = string.Empty;
            try
            {
                var input = QlmEncryption.Encrypt(propertiesXml, wsUtils.GetInternalEncryptionKey(), encryptionEncoding);
                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    output = QlmService.UploadComputerProperties(DetokenizeBinding(webServiceUrl), input);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;

                    // This inner handler wraps only the SOAP call; the net.tcp branch above has no
                    // matching SoapException handling.
                    try
                    {
                        output = SoapOnly.UploadComputerProperties(ws, input);

                    }
                    catch (System.Web.Services.Protocols.SoapException sex)
                    {
                        // Only a SoapException with exactly this HResult is converted into reply
                        // XML by GetWsReplyXml, with an empty first argument, so it flows through
                        // the normal parse below. Any other SoapException is rethrown and escapes
                        // the method, because the outer catch handles only WebException.
                        if (sex.HResult == -2146233087)
                        {
                            output = QlmWebServiceUtils.GetWsReplyXml(string.Empty, sex);
                        }

                        else
                        {
                            throw;
                        }
                    }
                }

            }
            catch (System.Net.WebException wex)
            {
                output = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();

            // The parse writes its message straight into the caller's message; success depends
            // solely on the parse result.
            if (ParseWebServiceResponse(output, ref licenseInfo, ref message))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upload the product's organizations to the database
        /// </summary>
        /// <returns>True if successful</returns>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {
            output = string.Empty;
            CheckForLicense();

            EnforceServerProtocol(webServiceUrl);

            var response = string.Empty;
            try
            {
                // Organization XML is encrypted with the internal key like the affiliates upload;
                // lastUpdate is sent unencrypted.
                var input = QlmEncryption.Encrypt(orgXml, wsUtils.GetInternalEncryptionKey(), encryptionEncoding);
                if (UsesBinaryNetTcp(webServiceUrl))
                {
                    response = QlmService.UploadOrganizations(DetokenizeBinding(webServiceUrl), input, lastUpdate);
                }
                else if (UsesTextHttp(webServiceUrl))
                {
                    var ws = GetSoap(webServiceUrl, GetServiceCredentials(), enableSoapExtension);
                    webServiceUrl = ws.Url;
                    response = SoapOnly.UploadOrganizations(ws, input, lastUpdate);
                }
            }
            catch (System.Net.WebException wex)
            {
                response = GetWebExceptionMsg(GetErrorContext(), wex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();

            // As in UploadAffiliates, output is overwritten with the parse message, and true is
            // returned only on a successful parse.
            if (ParseWebServiceResponse(response, ref licenseInfo, ref output))
            {
                return true;
            }

            return false;
        }
    }
}
