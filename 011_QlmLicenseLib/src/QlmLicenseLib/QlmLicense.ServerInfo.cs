#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Xml.Serialization;
using QLM.Internal;
using static QlmLicenseLib.QlmException;
using static QlmLicenseLib.QlmLicense;
using static QlmLicenseLib.QlmLicenseLibUtil;
using static QlmLicenseLib.QlmLogUtil;
using static QlmLicenseLib.QlmWebServiceUtils;
using static QlmLicenseLib.QlmWebServicesUtils2;

#endregion

namespace QlmLicenseLib
{
    /// <summary>
    ///     QML license class. Provides methods to access and control the QLM licensing
    ///     system.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region XService
        /// <summary>
        ///     Returns the activation details lof for all system with a given activation key.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM Web Service. </param>
        /// <param name="activationKey"> Activation key. </param>
        /// <param name="dataSet">
        ///     out param, returns the dataset containing the activation details in a dataset.
        /// </param>
        /// <param name="response"> returns the raw XML result from the web service </param>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            // Set first so the out parameter is assigned on every path, including when encryption
            // throws before any server call.
            response = string.Empty;

            EnterLogLevel();
            ConnectionSettings.AppendWebServiceUrl(webServiceUrl);

            try
            {
                // Encrypt the activationKey before sending it to the webservice.
                var encryptedActivationKey = TripleDesEncrypter.Encrypt(
                    activationKey, // Activation Key
                    wsUtils.Passphrase, // GUID
                    encryptionEncoding // Encoding
                );

                // The URL scheme chooses the transport: plain HTTP goes through the REST client,
                // HTTPS through the SOAP proxy.
                bool https = UseSecureHttp(webServiceUrl);
                if (false == https)
                {
                    // Use the REST API.
                    var uploadComputerProperties = new QlmAspService.GetActivationLogRequest(
                        QlmWebServiceUtils.soapExtension,
                        encryptedActivationKey,
                        dataSet
                    );

                    var svc = new QlmWebService.QlmService(
                        webServiceUrl,
                        ConnectionSettings.WebServiceMethodTimeout,
                        this.enableSoapExtension
                    );

                    // Blocking on Result wraps any failure of the REST call in an
                    // AggregateException, which the WebException handler below does not catch.
                    var result = svc.PostAsync<QlmAspService.GetActivationLogResponse>(uploadComputerProperties).Result;
                    response = result.result;
                    dataSet = result.dataSet;
                }
                else
                    // Use SOAP
                    response = ConnectionSettings.QlmAspService(webServiceUrl).GetActivationLog(encryptedActivationKey, ref dataSet);
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is caught here; other exceptions, such as an
                // AggregateException from the blocking REST call, reach the caller.
                response = HandleException(LicenseKey.None, ex, webServiceUrl);
            }
        }


        /// <summary>
        ///     Returns an array of LicenseInfo object containing all activation details
        ///     associated with a given Activation Key. The QlmWebService is used to validate the
        ///     Activation key.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM Web Service. </param>
        /// <param name="activationKey"> Activation key in clear text. </param>
        /// <param name="message">
        ///     returns a status text of the opertion. Use
        ///     'GetActivationStatusMessage()' to retrive a message that matches the errocode
        ///     returned by 'status'.
        /// </param>
        /// <returns>
        ///     an array of LicenseInfo object containing all activation details
        ///     associated with the provided Activation Key.
        /// </returns>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            var serverMessage = string.Empty;
            string dataSet = string.Empty;
            message = string.Empty;
            List<ILicenseInfo> licenseInfoList = null;

            EnterLogLevel();
            ConnectionSettings.AppendWebServiceUrl(webServiceUrl);

            try
            {
                // Encrypt the activationKey before sending it to the webservice.
                var encryptedActivationKey = TripleDesEncrypter.Encrypt(
                    activationKey, // Activation Key
                    wsUtils.Passphrase, // GUID
                    encryptionEncoding // Encoding
                );

                bool https = UseSecureHttp(webServiceUrl);
                if (false == https)
                {
                    // Use the REST API.
                    var svc = new QlmWebService.QlmService(
                        webServiceUrl,
                        ConnectionSettings.WebServiceMethodTimeout,
                        this.enableSoapExtension
                    );

                    var uploadComputerProperties = new QlmAspService.GetActivatedSystemsRequest(
                        QlmWebServiceUtils.soapExtension,
                        encryptedActivationKey,
                        dataSet
                    );

                    var result = svc.PostAsync<QlmAspService.GetActivatedSystemsResponse>(uploadComputerProperties).Result;
                    serverMessage = result.result;
                    dataSet = result.dataSet;
                }
                else
                    // Use SOAP
                    serverMessage = ConnectionSettings.QlmAspService(webServiceUrl).GetActivatedSystems(encryptedActivationKey, ref dataSet);

                ILicenseInfo license = new LicenseInfo();
                // The dataset is only parsed when the server message reports success and the
                // dataset is non-empty; otherwise the method returns null rather than an empty
                // array.
                if (true == GetActivationStatus(serverMessage, ref license, ref message))
                    if (false == EmptyString(dataSet))
                        licenseInfoList = SaveLicenseInfoList(dataSet, out _);
            }
            catch (System.Net.WebException ex)
            {
                // The handled message is stored but never copied to message, so on a WebException
                // the caller gets null with message left empty.
                serverMessage = HandleException(LicenseKey.None, ex, webServiceUrl);
            }

            // Null means either a failed status, an empty dataset or a web error.
            return licenseInfoList?.ToArray();
        }


        /// <summary>
        ///     Gets the QLM Version, Product Version and Product Last Update date of the web server
        ///     located at the specified server URL.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM Web Service. </param>
        /// <param name="qlmVersion"> out param. QLM license server version. </param>
        /// <param name="productVersion"> out param. </param>
        /// <param name="productLastUpdate"> out param. </param>
        /// <param name="affiliatesLastUpdate"> out param. </param>
        /// <returns> Returns true on success, false otherwise </returns>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // The seven extra outputs of GetServerInfoEx2 are discarded; this overload only
            // exposes the first four.
            return GetServerInfoEx2(
                webServiceUrl,
                out qlmVersion,
                out productVersion,
                out productLastUpdate,
                out affiliatesLastUpdate,
                out _,
                out _,
                out _,
                out _,
                out _,
                out _,
                out _
            );
        }
        #endregion Methods

        #region WSE20
        /// <summary>
        ///     Gets the server information from the remote QLM web server instance
        ///     located at the specified server url.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM web server. </param>
        /// <returns> Returns true on success, false otherwise </returns>
        private bool ReadServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // Unlike GetServerInfoEx2, no license key is sent and every exception is swallowed, so
            // false is the only sign of failure.
            var status = false;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            productVersion = string.Empty;
            qlmVersion = string.Empty;

            try
            {
                EnterLogLevel();

                // Add the license server to the list of know url, local or remote.
                ConnectionSettings.AppendWebServiceUrl(webServiceUrl);

                bool https = UseSecureHttp(webServiceUrl);
                if (false == https)
                {
                    // Use the REST API.
                    var svc = new QlmWebService.QlmService(
                        webServiceUrl,
                        ConnectionSettings.WebServiceMethodTimeout,
                        this.enableSoapExtension
                    );
                    var getServerInfoRequest = new QlmAspService.GetServerInfoExRequest(
                        QlmWebServiceUtils.soapExtension,
                        qlmVersion,
                        productVersion,
                        productLastUpdate,
                        affiliatesLastUpdate);
                    var result = svc.PostAsync<QlmAspService.GetServerInfoExResponse>(getServerInfoRequest).Result;

                    qlmVersion = result.dbVersion;
                    productVersion = result.productVersion;
                    productLastUpdate = result.dateLastProductUpdate;
                    affiliatesLastUpdate = result.dateLastAffiliatesUpdate;

                    // Success is set once the REST call returns, whatever values the server put in
                    // the response.
                    status = true;
                }
                else
                {
                    // Use SOAP
                    ConnectionSettings.QlmAspService(webServiceUrl).GetServerInfoEx(
                        out qlmVersion,
                        out productVersion,
                        out productLastUpdate,
                        out affiliatesLastUpdate);

                    status = true;
                }
            }
            catch
            {
            }

            return status;
        }


        /// <summary>
        ///     Gets the server information from the remote QLM web server instance
        ///     located at the specified server url.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM REST API web server. </param>
        /// <returns> Returns true on success, false otherwise </returns>
        public bool GetServerInfoEx(
            string webServiceUrl,
            out string qlmVersion,
            out string productVersion,
            out DateTime productLastUpdate,
            out DateTime affiliatesLastUpdate,
            out string serverLicenseKey,
            out string portalLicenseKey,
            out string webServiceVersion,
            out string portalLicenseKeys)
        {
            // These three dates are filled by GetServerInfoEx2 but not returned by this overload.
            DateTime dateLastCustomersUpdate, dateLastOrganizationsUpdate, dateLastEmailTemplatesUpdate;

            // Keep support for the Obsolete GetServerInfoEx method and still return all information available.
            return GetServerInfoEx2(
                webServiceUrl,
                out qlmVersion,
                out productVersion,
                out productLastUpdate,
                out affiliatesLastUpdate,
                out serverLicenseKey,
                out portalLicenseKey,
                out webServiceVersion,
                out portalLicenseKeys,
                out dateLastCustomersUpdate,
                out dateLastOrganizationsUpdate,
                out dateLastEmailTemplatesUpdate
            );
        }


        /// <summary>
        ///     Gets the server information from the remote QLM web server instance
        ///     located at the specified server url.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM REST API web server. </param>
        /// <returns> Returns true on success, false otherwise </returns>
        public bool GetServerInfoEx2(
            string webServiceUrl,
            out string qlmVersion,
            out string productVersion,
            out DateTime productLastUpdate,
            out DateTime affiliatesLastUpdate,
            out string serverLicenseKey,
            out string portalLicenseKey,
            out string webServiceVersion,
            out string portalLicenseKeys,
            out DateTime dateLastCustomersUpdate,
            out DateTime dateLastOrganizationsUpdate,
            out DateTime dateLastEmailTemplatesUpdate)
        {
            // Every out value starts at an empty string or DateTime.MinValue, so a caller sees
            // those defaults for any field the server did not fill, including when the method
            // returns false.
            var status = false;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            productVersion = string.Empty;
            qlmVersion = string.Empty;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;
            dateLastCustomersUpdate = DateTime.MinValue;
            dateLastOrganizationsUpdate = DateTime.MinValue;
            dateLastEmailTemplatesUpdate = DateTime.MinValue;

            try
            {
                EnterLogLevel();

                // Add the license server to the list of know url, local or remote.
                ConnectionSettings.AppendWebServiceUrl(webServiceUrl);

                try
                {
                    // The locally stored license key is encrypted and sent with the request; an
                    // exception here is swallowed by the outer catch and the method returns false.
                    var license = LicenseCheck.Create();
                    var encryptedKey = TripleDesEncrypter.Encrypt(
                        license.GetLicenseKey(),
                        wsUtils.Passphrase, // GUID
                        encryptionEncoding // Encoding
                    );

                    bool https = UseSecureHttp(webServiceUrl);
                    if (false == https)
                    {
                        // Use the REST API.
                        var svc = new QlmWebService.QlmService(
                            webServiceUrl,
                            ConnectionSettings.WebServiceMethodTimeout,
                            this.enableSoapExtension
                        );

                        try
                        {
                            var uploadComputerProperties = new QlmAspService.GetServerInfoEx3Request(
                                QlmWebServiceUtils.soapExtension,
                                encryptedKey,
                                qlmVersion,
                                productVersion,
                                productLastUpdate,
                                affiliatesLastUpdate,
                                serverLicenseKey,
                                portalLicenseKey,
                                webServiceVersion,
                                portalLicenseKeys
                            );

                            var result = svc.PostAsync<QlmAspService.GetServerInfoEx3Response>(uploadComputerProperties).Result;

                            qlmVersion = result.dbVersion;
                            productVersion = result.productVersion;
                            productLastUpdate = result.dateLastProductUpdate;
                            affiliatesLastUpdate = result.dateLastAffiliatesUpdate;
                            serverLicenseKey = result.serverLicenseKey;
                            portalLicenseKey = result.portalLicenseKey;
                            webServiceVersion = result.webServiceVersion;
                            portalLicenseKeys = result.portalLicenseKeys;
                        }
                        catch (AggregateException ex)
                        {
                            // 0x80131500 (COR_E_EXCEPTION)
                            var errorCode = ex.HResult;
                            // An AggregateException with HResult 0x80131500 is taken to mean the
                            // server lacks GetServerInfoEx3, so the older GetServerInfoEx2 call is
                            // tried instead; any other HResult is swallowed here and the method
                            // still reports success with default values.
                            bool serviceNotSupported = errorCode == unchecked((int)0x80131500);
                            if (serviceNotSupported)
                            {
                                // GetServerInfoEx2 has no portalLicenseKeys field, so that output
                                // stays an empty string when this fallback is used.
                                var getServerInfoEx = new QlmAspService.GetServerInfoEx2Request(
                                    QlmWebServiceUtils.soapExtension,
                                    encryptedKey,
                                    qlmVersion,
                                    productVersion,
                                    productLastUpdate,
                                    affiliatesLastUpdate,
                                    serverLicenseKey,
                                    portalLicenseKey,
                                    webServiceVersion);

                                var result = svc.PostAsync<QlmAspService.GetServerInfoEx2Response>(getServerInfoEx).Result;

                                qlmVersion = result.dbVersion;
                                productVersion = result.productVersion;
                                productLastUpdate = result.dateLastProductUpdate;
                                affiliatesLastUpdate = result.dateLastAffiliatesUpdate;
                                serverLicenseKey = result.serverLicenseKey;
                                portalLicenseKey = result.portalLicenseKey;
                                webServiceVersion = result.webServiceVersion;
                            }
                        }

                        // On the REST path status becomes true even when the AggregateException
                        // was not a missing-method error, so true means the call was made, not
                        // that the fields were filled.
                        status = true;
                    }
                    else
                    {
                        // Use SOAP
                        var dbInfo = LoadDbInfo(ConnectionSettings.QlmAspService(webServiceUrl));
                        // LoadDbInfo may return null, in which case status stays false and all
                        // outputs keep their defaults.
                        if (dbInfo != null)
                        {
                            qlmVersion = dbInfo.DbVersion;
                            productVersion = dbInfo.ProductVersion;
                            productLastUpdate = dbInfo.LastProductUpdate;
                            affiliatesLastUpdate = dbInfo.LastAffiliatesUpdate;
                            serverLicenseKey = dbInfo.LicenseKey;
                            portalLicenseKey = dbInfo.PortalLicenseKey;
                            webServiceVersion = dbInfo.WebServiceVersion;
                            // Only the SOAP path fills the customer, organization and email
                            // template dates; on the REST path they remain DateTime.MinValue.
                            portalLicenseKeys = dbInfo.PortalLicenseKeys;
                            dateLastCustomersUpdate = dbInfo.LastCustomersUpdate;
                            dateLastOrganizationsUpdate = dbInfo.LastOrganizationsUpdate;
                            dateLastEmailTemplatesUpdate = dbInfo.LastEmailTemplatesUpdate;

                            status = true;
                        }
                    }
                }
                catch (System.Net.WebException)
                {
                }
            }
            catch
            {
            }

            return status;
        }


        /// <summary>
        ///     Gets the server information from the remote QLM web server instance
        ///     located at the specified server url.
        /// </summary>
        /// <param name="webServiceUrl"> URL of the QLM REST API web server. </param>
        /// <returns> The license server information, or null if none could be retrieved. </returns>
        public DbInfo GetServerInfoEx5(string webServiceUrl)
        {
            string response = string.Empty;

            DbInfo dbInfo = null;

            try
            {
                EnterLogLevel();

                // Add the license server to the list of know url, local or remote.
                ConnectionSettings.AppendWebServiceUrl(webServiceUrl);

                try
                {
                    var license = LicenseCheck.Create();

                    var encryptedKey = TripleDesEncrypter.Encrypt(
                        license.GetLicenseKey(),
                        wsUtils.Passphrase, // GUID
                        encryptionEncoding // Encoding
                    );

                    bool https = UseSecureHttp(webServiceUrl);
                    if (false == https)
                    {
                        // Use the REST API.
                        var svc = new QlmWebService.QlmService(
                            webServiceUrl,
                            ConnectionSettings.WebServiceMethodTimeout,
                            this.enableSoapExtension
                        );

                        try
                        {
                            var uploadComputerProperties = new QlmAspService.GetServerInfoEx5Request(
                                QlmWebServiceUtils.soapExtension,
                                encryptedKey,
                                response);

                            var result = svc.PostAsync<QlmAspService.GetServerInfoEx5Response>(uploadComputerProperties).Result;
                            response = result.serverInfoXml;
                        }
                        catch (AggregateException ex)
                        {
                            // 0x80131500 (COR_E_EXCEPTION)
                            var errorCode = ex.HResult;
                            // Same missing-method test as in GetServerInfoEx2: 0x80131500 on the
                            // REST call is read as the server not offering GetServerInfoEx5.
                            bool serviceNotSupported = errorCode == unchecked((int)0x80131500);
                            if (serviceNotSupported)
                            {
                                // Fall back to GetServerInfoEx2()
                                dbInfo = new DbInfo();
                                // The return value of GetServerInfoEx2 is ignored, so on its
                                // failure dbInfo is still a non-null object holding the default
                                // values.
                                GetServerInfoEx2(
                                    webServiceUrl,
                                    out dbInfo.DbVersion,
                                    out dbInfo.ProductVersion,
                                    out dbInfo.LastProductUpdate,
                                    out dbInfo.LastAffiliatesUpdate,
                                    out dbInfo.LicenseKey,
                                    out dbInfo.PortalLicenseKey,
                                    out dbInfo.WebServiceVersion,
                                    out dbInfo.PortalLicenseKeys,
                                    out dbInfo.LastCustomersUpdate,
                                    out dbInfo.LastOrganizationsUpdate,
                                    out dbInfo.LastEmailTemplatesUpdate);
                            }
                        }
                    }
                    else
                        // Use SOAP
                        ConnectionSettings.QlmAspService(webServiceUrl).GetServerInfoEx5(encryptedKey, ref response);
                }
                catch (System.Net.WebException)
                {
                }

                // After the fallback response is still empty, so dbInfo from GetServerInfoEx2 is
                // kept; after a successful Ex5 call a new DbInfo replaces it and is filled from
                // the XML.
                if (false == EmptyString(response))
                {
                    dbInfo = new DbInfo();
                    DbInfoSerializer.Deserialize(dbInfo, response);
                }
            }
            catch
            {
            }

            return dbInfo;
        }
        #endregion WSE20
    }
}
