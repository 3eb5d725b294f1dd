/*
 * Sends license-administration and version-lookup requests to a license web service and turns each
 * reply into a boolean, a version string or a license object. Each method calls DisplayNagDialog
 * and SetWebService, directly or through UpdateLicenseInfoEx. It then picks a transport: when
 * UseNetCoreServer is true for the URL it calls a same-named overload on this instance with the
 * address from GetWebServiceUrl, and otherwise it builds a SOAP proxy with GetProxy and blocks on
 * its async call. The update methods encrypt the key, filter or e-mail they send, while the
 * version lookups send activationKey and computerKey unchanged. A WebException becomes a reply
 * through ConstructErrorResponse, and the reply, real or constructed, goes through ParseResults to
 * decide the result.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Xml.Schema;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    [Serializable()]
    [ProgId("Bratelor.QlmLicense")]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Sends customProperties for the license identified by activationKey and returns the
        /// verdict of ParseResults, which also writes any error text into errorMessage. The key is
        /// encrypted with a cipher key that GetCipherKey derives from the URL, productVersion and
        /// the admin encryption settings, not with the admin key directly as the other update
        /// methods do.
        /// </summary>
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            SetWebService(webServiceUrl);
            try
            {
                string cipherKey = GetCipherKey(webServiceUrl, productVersion, Globals.KEY_ADMIN_ENCRYPTION, wsUtils.AdminEncryptionKey);
                string encKey = wsUtils.Encrypt(activationKey, cipherKey, encryptionEncoding);

                // Both branches leave a reply string in response, and that string is parsed the
                // same way below whichever server type answered.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.SetProductProperties(GetWebServiceUrl(webServiceUrl), encKey, customProperties);
                }
                else
                {
                    QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                    response = proxy.SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encKey, customProperties).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException webEx)
            {
                // An unreachable server does not make the method throw; the constructed error text
                // is parsed instead, so the return value is whatever ParseResults makes of it.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // info is only a receiver for ParseResults; callers get the boolean and the error
            // text, not the parsed license data.
            ILicenseInfo info = new LicenseInfo();
            string dataSet = string.Empty;
            return ParseResults(response, ref info, ref errorMessage);
        }

        /// <summary>
        /// Asks the server to upgrade product properties for the licenses matched by filter. The
        /// filter is encrypted with the admin encryption key itself, without going through
        /// GetCipherKey.
        /// </summary>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            SetWebService(webServiceUrl);
            try
            {
                string encFilter = wsUtils.Encrypt(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpgradeProductProperties(GetWebServiceUrl(webServiceUrl), encFilter);
                }
                else
                {
                    QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                    response = proxy.UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encFilter).Result.response;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo info = new LicenseInfo();
            string dataSet = string.Empty;
            return ParseResults(response, ref info, ref errorMessage);
        }


        /// <summary>
        /// Returns the latest version string for a product, or an empty string when the lookup or
        /// the parse fails. downloadUrl and notes are filled the same way, and response carries the
        /// raw reply or an exception message.
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                SetWebService(webServiceUrl);

                // A value of -1 in any of the three numbers means use this instance's own value;
                // for example, productID -1 with ProductID 5 queries product 5, while a
                // majorVersion of 3 is sent as given.
                if (productID == -1)
                    productID = ProductID;
                if (majorVersion == -1)
                    majorVersion = MajorVersion;
                if (minorVersion == -1)
                    minorVersion = MinorVersion;
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // The ref arguments can already receive values here. When the parse below
                        // succeeds they are overwritten from the parsed info; otherwise what this
                        // call wrote is what the caller gets.
                        response = this.GetLatestVersion(GetWebServiceUrl(webServiceUrl), productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                        response = proxy.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (WebException webEx)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                }
                ILicenseInfo info = new LicenseInfo();
                string dataSet = string.Empty;

                // Only a successful parse copies the version fields, so on failure the outputs
                // keep their earlier values.
                if (ParseResults(response, ref info, ref dataSet))
                {
                    latestVersion = info.LatestVersion;
                    downloadUrl = info.LatestVersionUrl;
                    notes = info.LatestVersionNotes;
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one from DisplayNagDialog or from blocking on the
                // proxy task, is reported through response, and the method returns latestVersion
                // as it stands rather than throwing.
                response = ex.Message;
            }
            return latestVersion;
        }

        /// <summary>
        /// Works like GetLatestVersion, but the server is also given the activation key and
        /// computer key, both sent exactly as passed, without encryption. The -1 substitution for
        /// product and version numbers applies here too.
        /// </summary>
        public string GetLatestEligibleVersion(
            string webServiceUrl,
            string activationKey,
            string computerKey,
            int productID,
            int majorVersion,
            int minorVersion,
            out string downloadUrl,
            out string notes,
            out string response)
        {
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                SetWebService(webServiceUrl);

                if (productID == -1)
                    productID = ProductID;
                if (majorVersion == -1)
                    majorVersion = MajorVersion;
                if (minorVersion == -1)
                    minorVersion = MinorVersion;
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // latestVersion is a local but downloadUrl and notes are the caller's out
                        // parameters, so those two may keep this call's values if the parse below
                        // fails.
                        response = this.GetLatestEligibleVersion(GetWebServiceUrl(webServiceUrl),
                               activationKey,
                               computerKey,
                               productID,
                               majorVersion,
                               minorVersion,
                               ref latestVersion,
                               ref downloadUrl,
                               ref notes);
                    }
                    else
                    {
                        QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                        response = proxy.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension,
                            activationKey,
                            computerKey,
                            productID,
                            majorVersion,
                            minorVersion)
                            .Result.result;
                    }
                }
                catch (WebException webEx)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                }
                ILicenseInfo info = new LicenseInfo();
                string dataSet = string.Empty;

                if (ParseResults(response, ref info, ref dataSet))
                {
                    latestVersion = info.LatestVersion;
                    downloadUrl = info.LatestVersionUrl;
                    notes = info.LatestVersionNotes;
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;
            }
            return latestVersion;
        }

        /// <summary>
        /// Makes the same eligible-version request as GetLatestEligibleVersion but returns
        /// info.EligibleVersion, and also reports the latest version through latestVersion.
        /// productID, majorVersion and minorVersion are sent exactly as passed, so -1 is not
        /// replaced by the instance's values here.
        /// </summary>
        public string GetEligibleVersion(
            string webServiceUrl,
            string activationKey,
            string computerKey,
            int productID,
            int majorVersion,
            int minorVersion,
            out string latestVersion,
            out string downloadUrl,
            out string notes,
            out string response)
        {
            string eligibleVersion = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                SetWebService(webServiceUrl);
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // latestVersion, downloadUrl and notes are the caller's out parameters, so
                        // this call can fill them directly; the returned eligibleVersion comes
                        // only from the parse below.
                        response = this.GetLatestEligibleVersion(GetWebServiceUrl(webServiceUrl),
                               activationKey,
                               computerKey,
                               productID,
                               majorVersion,
                               minorVersion,
                               ref latestVersion,
                               ref downloadUrl,
                               ref notes);
                    }
                    else
                    {
                        QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                        response = proxy.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension,
                            activationKey,
                            computerKey,
                            productID,
                            majorVersion,
                            minorVersion)
                            .Result.result;
                    }
                }
                catch (WebException webEx)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
                }
                ILicenseInfo info = new LicenseInfo();
                string dataSet = string.Empty;

                // On a successful parse all four outputs are taken from info, replacing anything
                // the server call wrote.
                if (ParseResults(response, ref info, ref dataSet))
                {
                    eligibleVersion = info.EligibleVersion;
                    latestVersion = info.LatestVersion;
                    downloadUrl = info.LatestVersionUrl;
                    notes = info.LatestVersionNotes;
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;
            }
            return eligibleVersion;
        }


        /// <summary>
        /// Adds or removes customerEmail on the mailing list depending on includeInMailList. The
        /// address is encrypted with the communication key, not the admin key used by the update
        /// methods.
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            SetWebService(webServiceUrl);
            try
            {
                string newKey = wsUtils.Encrypt(customerEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.SubscribeToMailList(GetWebServiceUrl(webServiceUrl), newKey, includeInMailList);
                }
                else
                {
                    QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                    response = proxy.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, newKey, includeInMailList).Result.response;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo info = new LicenseInfo();
            string dataSet = string.Empty;
            // The parse text goes into a local, so callers get only the boolean and the raw reply
            // in response.
            return ParseResults(response, ref info, ref dataSet);
        }

        /// <summary>
        /// Shorthand for UpdateLicenseInfoEx against the license table (historyTable false) with an
        /// empty filter.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        /// <summary>
        /// Writes licenseData to the license record of activationKey, or to activation-log rows
        /// when historyTable is true, optionally narrowed by filter. The Core branch receives the
        /// flag itself, while the SOAP branch receives the table name chosen from it.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            SetWebService(webServiceUrl);
            try
            {
                string newKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string tableName = historyTable ? Globals.QLM_ACTIVATIONLOG : Globals.QLM_LICENSE;

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpdateLicenseInfoEx(GetWebServiceUrl(webServiceUrl), newKey, licenseData, historyTable, filter);
                }
                else
                {
                    QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // Blocking on Result wraps a server fault in an AggregateException, which
                        // the catch below inspects before anything reaches the outer WebException
                        // handler.
                        response = proxy.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, newKey, licenseData, tableName, filter, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // pre-2.0 did not have the version
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            // When the wrapped failure's HRESULT matches, the request is retried
                            // through the operation that takes no version argument. With any other
                            // AggregateException, response stays empty and goes to ParseResults as
                            // it is.
                            response = proxy.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, newKey, licenseData, tableName, filter).Result.response;
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo info = new LicenseInfo();
            string dataSet = string.Empty;
            return ParseResults(response, ref info, ref dataSet);
        }

        /// <summary>
        /// Performs the same update as UpdateLicenseInfoEx but returns the resulting license as an
        /// ILicenseInfo, or null when the reply does not parse as success, with the reason in
        /// errorMessage. The server also returns a data set, which FillLicenseInfo combines with
        /// the reply and the unencrypted activation key at Basic detail.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            string response = string.Empty;
            string dataSet = string.Empty;
            errorMessage = string.Empty;

            DisplayNagDialog();
            SetWebService(webServiceUrl);
            try
            {
                string newKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string tableName = historyTable ? Globals.QLM_ACTIVATIONLOG : Globals.QLM_LICENSE;

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Called in static form so the data set can be received as an out argument
                    // alongside the reply string.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl),
                        newKey,
                        licenseData,
                        historyTable,
                        filter,
                        out dataSet);
                }
                else
                {
                    QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // dataSet goes into the request empty, and the filled value is read back
                        // from the response object.
                        var request = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, newKey, licenseData, tableName, filter, Version, dataSet);
                        var normalResponse = proxy
                            .UpdateLicenseInfoEx2Async(request)
                            .Result;
                        response = normalResponse.response;
                        dataSet = normalResponse.dataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // pre-2.0 did not have the version
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            // The fallback call returns no data set, so dataSet is still empty
                            // when it reaches FillLicenseInfo.
                            response = proxy.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, newKey, licenseData, tableName, filter, Version).Result.response;
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo info = new LicenseInfo();
            string errorString = string.Empty;
            // errorMessage receives the parse text, and only a successful parse leads to building
            // the returned license object.
            if (ParseResults(response, ref info, ref errorMessage))
            {
                // FillLicenseInfo is given the caller's plain activationKey, not the encrypted
                // newKey that was sent to the server.
                info = FillLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else
            {
                info = null;
            }
            return info;
        }

        /// <summary>
        /// Writes licenseData to the activation-log rows of one activation key, selected by any mix
        /// of computer key, computer ID and computer name. Returns false without contacting the
        /// server when all three are empty.
        /// </summary>
        public bool UpdateActivationLogInfo(
            string webServiceUrl,
            string activationKey,
            string computerID,
            string computerKey,
            string computerName,
            string licenseData,
            out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            SetWebService(webServiceUrl);
            string filter = string.Empty;
            try
            {
                // The filter is built by appending one format string per non-empty field; for
                // example, computerKey and computerName set with computerID empty gives FILTER_CK
                // followed by FILTER_CN. A null field throws here, and the WebException handler
                // does not catch that.
                if (computerKey.Length > 0)
                {
                    filter = string.Format(Globals.FILTER_CK, computerKey);
                }
                if (computerID.Length > 0)
                {
                    filter += string.Format(Globals.FILTER_CID, computerID);
                }
                if (computerName.Length > 0)
                {
                    filter += string.Format(Globals.FILTER_CN, computerName);
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    string newKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    // The Core branch sends the three computer fields themselves; the built filter
                    // is used only by the SOAP branch and as the test for whether to send
                    // anything.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = this.UpdateActivationLogInfo(GetWebServiceUrl(webServiceUrl), newKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        QlmService proxy = GetProxy(webServiceUrl, GUID, enableSoapExtension);
                        // Uses the update operation without a version argument, aimed at the
                        // activation-log table and narrowed by the built filter.
                        response = proxy.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, newKey, licenseData, Globals.QLM_ACTIVATIONLOG, filter).Result.response;
                    }
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // The same filter test decides whether there is a reply to parse, because an empty
            // filter means no request was sent.
            if (!string.IsNullOrEmpty(filter))
            {
                ILicenseInfo info = new LicenseInfo();
                string dataSet = string.Empty;
                if (ParseResults(response, ref info, ref dataSet))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // there was no data to update
                return false;
            }
        }

       
    }
}
