using System.ComponentModel;
using QlmLicenseLib.QlmWebService;
using System;
using System.IO.Compression;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using LicenseContext = QlmLicenseLib.QlmWebService.LicenseContext;
using QlmLicenseLib.Properties;
using IsUtils;

namespace QlmLicenseLib
{
    #region Implementation

    /// <summary>
    ///     Represents a QLM license instance.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        ///     Retrieves an activation key from a user data ID.
        /// </summary>
        /// <remarks>
        ///     <para>Virtual machine activation method</para>
        ///     <note>This method is subject to license manager settings. Ensure virtual machine activation method is enabled in the license manager prior to using this method.</note>
        /// </remarks>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="userData">User data. Can be a serial number, purchase ID or customer email address.</param>
        /// <param name="response">Possible values:
        /// <para>INVALIDREQUEST : Identifier is invalid</para>
        /// <para>EXPIRED : The requested key has expired</para>
        /// <para>ACTIVATIONLIMITREACHED : Activation limit reached</para>
        /// <para>INVALIDSTATE : The requested key is in an invalid state</para>
        /// <para>VALID : Successful request</para>
        /// </param>
        /// <returns>The activation key or empty if not found.</returns>
        public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
        {
            // Every out value starts empty, so a caller always gets a non-null string even when
            // the request fails before the server replies.
            response = string.Empty;
            var activationKey = string.Empty;
            // The settings are loaded before the parameter is encoded because the encoding uses
            // the public encryption key and `encryptionEncoding`, which come from the license
            // settings.
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            var encodedUserData = wsUtils.GetEncodedMethodParameter(userData, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            // Over UDP the request goes through `_soapClient` and no SOAP connection is opened.
            // This branch has no `WebException` handler, so any exception it throws reaches the
            // caller.
            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                response = wsUtils.RequestResponse(_soapClient, encodedUserData);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);

                    response = connection.GetActivationKeyFromUserData(QlmWebServiceUtils.soapExtension, encodedUserData).response;
                }
                catch (WebException ex)
                {
                    // A network failure is turned into a response string instead of being thrown.
                    // That string then goes through the same decoding below, where a failed decode
                    // yields an empty key.
                    response = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }




            ILicenseInfo info = new LicenseInfo();

            // The key is returned only when the response decodes and parses. In every other case,
            // including a web error, the caller gets an empty string and should read `response`
            // for the reason.
            if (wsUtils.TryDecodeAndParseResponse(response, ref info, ref activationKey))
                return activationKey;
            else
                activationKey = string.Empty;

            return activationKey;
        }

        /// <summary>
        ///     Retrieves an activation key from a legacy activation key.
        /// </summary>
        /// <remarks>
        ///     <para>Virtual machine activation method</para>
        ///     <note>This method is subject to license manager settings. Ensure virtual machine activation method is enabled in the license manager prior to using this method.</note>
        /// </remarks>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="legacyKey">A legacy activation key.</param>
        /// <param name="response">Possible values:
        /// <para>INVALIDREQUEST : Identifier is invalid</para>
        /// <para>EXPIRED : The requested key has expired</para>
        /// <para>ACTIVATIONLIMITREACHED : Activation limit reached</para>
        /// <para>INVALIDSTATE : The requested key is in an invalid state</para>
        /// <para>VALID : Successful request</para>
        /// </param>
        /// <returns>A license activation key.</returns>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            response = string.Empty;
            var activationKey = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            // The legacy key is encoded with the same public key and encoding as every other
            // request parameter in this class.
            var encodedLegacyKey = wsUtils.GetEncodedMethodParameter(legacyKey, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                response = wsUtils.RequestResponse(_soapClient, encodedLegacyKey);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);
                    // The SOAP reply's `response` field is still encoded here. It is decoded only
                    // by `TryDecodeAndParseResponse`.
                    response = connection.GetActivationKeyFromLegacyKey(QlmWebServiceUtils.soapExtension, encodedLegacyKey).response;
                }
                catch (WebException ex)
                {
                    response = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }


            ILicenseInfo info = new LicenseInfo();

            // Same rule as `GetActivationKeyFromUserData`: a decode or parse failure gives an
            // empty key, never null.
            if (wsUtils.TryDecodeAndParseResponse(response, ref info, ref activationKey))
                return activationKey;
            else
                activationKey = string.Empty;

            return activationKey;
        }

        /// <summary>
        ///     Queries the QLM web service to check if the current methodName uses admin or standard encryption.
        /// </summary>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;
            var results = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            var encodedMethodName = wsUtils.GetEncodedMethodParameter(methodName, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                response = wsUtils.RequestResponse(_soapClient, encodedMethodName);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);
                    // This reply carries the encoded boolean in its `results` field, not in
                    // `response` as the key lookups do.
                    response = connection.UsesAdminEncryption(QlmWebServiceUtils.soapExtension, encodedMethodName).results;
                }
                catch (WebException ex)
                {
                    response = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }



            ILicenseInfo info = new LicenseInfo();

            // `bool.Parse` accepts only "True" or "False", ignoring case and surrounding
            // whitespace. Any other decoded text throws `FormatException` to the caller.
            if (wsUtils.TryDecodeAndParseResponse(response, ref info, ref results))
                return bool.Parse(results);
            // When the reply cannot be decoded, including after a web error, the method reports
            // admin encryption (true) rather than standard.
            return true;
        }

        /// <summary>
        /// Downloads available providers and returns results as a XML string.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="dataSet">A dataSet that stores the results of the download.</param>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;
            var eProvidersXml = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            // The request parameter is this fixed identifier, encoded like any user-supplied
            // value. Callers pass no request data of their own.
            var encodedRequest = wsUtils.GetEncodedMethodParameter("22a9aa45-2f2b-4627-959d-752e88bab668", wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                // The UDP overload takes `eProvidersXml` by ref and fills it with the provider
                // list. The returned string is only the status.
                response = wsUtils.RequestResponse(_soapClient, encodedRequest, ref eProvidersXml);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);
                    // `eProvidersXml` is still empty when the request is built. The server returns
                    // the list in the reply's `eProvidersXml` field, not in `result`.
                    var request = new QlmAspService.DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, encodedRequest, eProvidersXml);
                    var downloadResponse = connection.DownloadECommerceProviders(request);
                    eProvidersXml = downloadResponse.eProvidersXml;
                    response = downloadResponse.result;
                }
                catch (WebException ex)
                {
                    response = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }


            var decodedResult = string.Empty;
            // The provider XML is decoded whatever `response` says. After a web error
            // `eProvidersXml` is still empty, and the decoded XML, if any, is written into the
            // caller's `dataSet`. `decodedResult` is not used after this call.
            wsUtils.TryDecodeParameter(eProvidersXml, wsUtils.GetPublicEncryptionKey(), encryptionEncoding, ref dataSet, ref decodedResult);
        }

        /// <summary>
        /// Uploads or updates affiliate information.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="affiliatesXml">XML version of License.Affiliates object created using soap serialization. To generate this XML, refer to the documentation page.</param>
        /// <param name="lastAffiliateUpdate">The last time the affiliates were updated.</param>
        /// <param name="output">Summary from the web service about what affiliate was added
        /// or updated.</param>
        /// <returns>True if the affiliate was successfully uploaded or updated, false otherwise.</returns>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            output = string.Empty;
            var decodedResponse = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            // Only the XML is encoded. The update timestamp is sent as a plain `DateTime` on both
            // transports.
            var encodedAffiliatesXml = wsUtils.GetEncodedMethodParameter(affiliatesXml, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                decodedResponse = wsUtils.RequestResponse(_soapClient, encodedAffiliatesXml, lastAffiliateUpdate);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);

                    decodedResponse = connection.UploadAffiliates(QlmWebServiceUtils.soapExtension, encodedAffiliatesXml, lastAffiliateUpdate).result;
                }
                catch (WebException ex)
                {
                    decodedResponse = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }


            ILicenseInfo info = new LicenseInfo();
            var message = string.Empty;
            // `output` receives the decoded server summary. The return value is true only when
            // that summary decodes and parses, so a web error returns false with `output` holding
            // whatever the parse produced.
            return wsUtils.TryDecodeAndParseResponse(decodedResponse, ref info, ref output);
        }

        /// <summary>
        /// Uploads or updates computer properties.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="propertiesXml">XML version of License.Computer object created using soap serialization and encrypted using AES encryption. To generate this XML, refer to the documentation page.</param>
        /// <param name="message">Summary from the web service about what computer properties were added
        /// or updated.</param>
        /// <returns>True if the computer properties were successfully uploaded or updated, false otherwise.</returns>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            message = string.Empty;
            var decodedResponse = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            // The caller's XML is described as already AES-encrypted. This adds the transport
            // encoding on top of that.
            var encodedPropertiesXml = wsUtils.GetEncodedMethodParameter(propertiesXml, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                decodedResponse = wsUtils.RequestResponse(_soapClient, encodedPropertiesXml);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);

                    // This call can fault through a task, so the `AggregateException` handler
                    // below is needed in addition to the `WebException` one.
                    decodedResponse = connection.UploadComputerProperties(QlmWebServiceUtils.soapExtension, encodedPropertiesXml).result;
                }
                catch (AggregateException ex)
                {
                    // Only a faulted task recognized by `TaskFaultedDueToOptionalParameter` is
                    // turned into a handled web error. The handler treats its inner exception as a
                    // `WebException`, and every other aggregate fault is rethrown unchanged.
                    if (wsUtils.TaskFaultedDueToOptionalParameter(ex))
                        decodedResponse = wsUtils.HandleWebException(webServiceUrl, (WebException)ex.InnerException);
                    else
                        throw;
                }
                catch (WebException ex)
                {
                    decodedResponse = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }


            ILicenseInfo info = new LicenseInfo();
            // `message` receives the decoded summary. The return value reports whether decoding
            // and parsing succeeded.
            return wsUtils.TryDecodeAndParseResponse(decodedResponse, ref info, ref message);
        }

        /// <summary>
        /// Uploads or updates organization information.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="orgXml">XML version of License.Customer object created using soap serialization. To generate this XML, refer to the documentation page.</param>
        /// <param name="lastUpdate">The last time the org was updated.</param>
        /// <param name="output">Summary from the web service about what organization was added
        /// or updated.</param>
        /// <returns>True if the organization was successfully uploaded or updated, false otherwise.</returns>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {
            output = string.Empty;
            var decodedResponse = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            var encodedOrgXml = wsUtils.GetEncodedMethodParameter(orgXml, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                // Organizations follow the same pattern as affiliates: encoded XML plus a plain
                // `DateTime` stamp.
                decodedResponse = wsUtils.RequestResponse(_soapClient, encodedOrgXml, lastUpdate);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);

                    decodedResponse = connection.UploadOrganizations(QlmWebServiceUtils.soapExtension, encodedOrgXml, lastUpdate).result;
                }
                catch (WebException ex)
                {
                    decodedResponse = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }


            ILicenseInfo info = new LicenseInfo();
            // False covers both a server-side rejection that fails to parse and a local web error
            // turned into a response string.
            return wsUtils.TryDecodeAndParseResponse(decodedResponse, ref info, ref output);
        }

        /// <summary>
        /// Uploads or updates user account information.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL.</param>
        /// <param name="userAccountsXml">XML version of a User Account object created using soap serialization and encrypted using AES encryption. To generate this XML, refer to the documentation page.</param>
        /// <param name="response">Summary from the web service about what user account was added
        /// or updated.</param>
        /// <returns>True if the user was successfully uploaded or updated, false otherwise.</returns>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            response = string.Empty;
            wsUtils.SetUncompletedProperties(this);
            wsUtils.LoadLicenseSettings(this, webServiceUrl);

            var encodedUserAccountsXml = wsUtils.GetEncodedMethodParameter(userAccountsXml, wsUtils.GetPublicEncryptionKey(), encryptionEncoding);

            if (wsUtils.IsUsingUdpProtocol(webServiceUrl))
            {
                // Unlike the other upload methods, `response` here keeps the raw server reply
                // rather than the decoded summary.
                response = wsUtils.RequestResponse(_soapClient, encodedUserAccountsXml);
            }
            else
            {
                QlmService connection = null;
                try
                {
                    connection = wsUtils.PrepareWebServiceConnection(webServiceUrl, proxy, enableSoapExtension);

                    response = connection.UploadUserAccounts(QlmWebServiceUtils.soapExtension, encodedUserAccountsXml).result;
                }
                catch (WebException ex)
                {
                    response = wsUtils.HandleWebException(webServiceUrl, ex);
                }
            }


            ILicenseInfo info = new LicenseInfo();
            var results = string.Empty;

            // The decoded summary goes into `results`, which is discarded. Callers get only the
            // success flag and the raw `response`.
            return wsUtils.TryDecodeAndParseResponse(response, ref info, ref results);
        }
    }

    #endregion Implementation
}
