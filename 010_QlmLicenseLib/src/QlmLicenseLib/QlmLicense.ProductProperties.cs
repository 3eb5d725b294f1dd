/*
 * Wraps license-server calls that read and write user data stored against a key, user data in
 * activation log entries, product custom properties, and latest-version details. Each method
 * writes a log header, stores the URL in WebServiceUrl, encrypts the key payload, then sends it
 * through the HTTP client or the SOAP wrapper, depending on which kind of service URL was passed.
 * A WebException is turned into a response string rather than thrown. Setters report success by
 * whether the reply parses as license info. Getters take a column from the first row of a raw
 * DataSet, or read fields from the parsed license info.
 */
using System;
using System.Data;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
#region IQlmLicense Members
        /// <summary>
        /// Returns the user data stored against the key, or an empty string when the raw reply has
        /// no table, no row or no such column; the reply text goes back through response.
        /// activationKey must not be null, because Replace is called on it before the try.
        /// </summary>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            string responseData = string.Empty;
            response = string.Empty;
            string temp = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            // Removes a resource-defined substring from the key and then trims it, so the key is
            // normalized the same way whatever formatting the caller used.
            activationKey = activationKey.Replace(StringResources.GetString(118766), "");
            activationKey = QlmCommon.AdvTrim(activationKey);

            try
            {
                // The key is placed inside a formatted request string, and that whole string is
                // encrypted rather than the bare key.
                string temp1 = QlmCommon.FormatString(QlmResStrings.CommKANAMESoapFormat, activationKey);

                string encProductID = wsUtils.NetEncryptData(temp1, wsUtils.NetDecryptDataGetKey(), encryptionEncoding);

                // If the URL is neither an HTTP nor a SOAP service URL, no request is sent;
                // response and temp stay empty and the method returns an empty string.
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    response = SppUtils.QlmHttpClient.GetKeyData(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encProductID, out temp);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    // The local URL is replaced by the wrapper's URL so that the error text built
                    // in the catch below names the endpoint actually used; the WebServiceUrl
                    // property keeps the caller's value.
                    webServiceUrl = servWrapper.Url;
                    response = SppUtils.QlmWebService.GetKeyData(servWrapper, encProductID, out temp);
                }
            }
            catch (System.Net.WebException e)
            {
                // Only WebException is caught here; any other exception from encryption or the
                // clients propagates to the caller.
                response = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            // temp holds the raw data returned through the client's out parameter; after a failed
            // or skipped call it is still empty.
            DataSet rawDset = SppUtils.GetRawDataSet(temp);

            if (rawDset != null && rawDset.Tables.Count > 0 && rawDset.Tables[0].Rows.Count > 0)
            {
                DataRow row = rawDset.Tables[0].Rows[0];
                if (row != null)
                {
                    try
                    {
                        // The empty catch leaves responseData empty when the column is missing or
                        // the lookup fails, so the method does not throw.
                        responseData = row[QlmResStrings.RawDataUserData].ToString();
                    }
                    catch { }
                }
            }

            return responseData;
        }

        /// <summary>
        /// Stores userData against the key. Returns true only when the reply, or the text built
        /// from a WebException, parses as license info; otherwise errorMessage carries the parse
        /// message. Unlike the getters, the key is encrypted as given, without stripping or
        /// trimming.
        /// </summary>
        public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
        {
            string responseData = string.Empty;
            errorMessage = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            try
            {
                string encActivationKey = wsUtils.NetEncryptData(activationKey, wsUtils.NetDecryptDataGetKey(), encryptionEncoding);
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    responseData = SppUtils.QlmHttpClient.SetKeyData(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encActivationKey, userData);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    webServiceUrl = servWrapper.Url;
                    responseData = SppUtils.QlmWebService.SetKeyData(servWrapper, encActivationKey, userData);
                }
            }
            catch (System.Net.WebException e)
            {
                responseData = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            ILicenseInfo li = SppUtils.GetXmlLicenseInfo();

            // The li produced by the parse is not used afterwards; only the boolean outcome and
            // errorMessage reach the caller.
            return (SppUtils.IsLicenseInfo(responseData, out li, out errorMessage)) ? true : false;
        }

        /// <summary>
        /// Follows the same flow as SetUserData, but writes to the activation log entry identified
        /// by the key and computerID; computerID and userData are passed to the client as given.
        /// </summary>
        public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
        {
            string responseData = string.Empty;
            errorMessage = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            try
            {
                string encActivationKey = wsUtils.NetEncryptData(activationKey, wsUtils.NetDecryptDataGetKey(), encryptionEncoding);
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    responseData = SppUtils.QlmHttpClient.SetKeyDataInLog(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encActivationKey, computerID, userData);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    webServiceUrl = servWrapper.Url;
                    responseData = SppUtils.QlmWebService.SetKeyDataInLog(servWrapper, encActivationKey, computerID, userData);
                }
            }
            catch (System.Net.WebException e)
            {
                responseData = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            ILicenseInfo li = SppUtils.GetXmlLicenseInfo();

            return (SppUtils.IsLicenseInfo(responseData, out li, out errorMessage)) ? true : false;
        }

        /// <summary>
        /// Reads user data from the activation log entry for the key and computerID, taking it from
        /// the first row of the raw DataSet the same way GetUserData does.
        /// </summary>
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            string responseData = string.Empty;
            response = string.Empty;
            string temp = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            activationKey = activationKey.Replace(StringResources.GetString(117390), "");
            activationKey = QlmCommon.AdvTrim(activationKey);

            try
            {
                // The key and the computer ID go into one formatted string before encryption, so a
                // single encrypted value identifies the log entry.
                string temp1 = QlmCommon.FormatString(QlmResStrings.CommKENAMESoapFormat, activationKey, computerID);

                string encProductID = wsUtils.NetEncryptData(temp1, wsUtils.NetDecryptDataGetKey(), encryptionEncoding);
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    response = SppUtils.QlmHttpClient.GetKeyDataFromLog(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encProductID, out temp);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    webServiceUrl = servWrapper.Url;
                    response = SppUtils.QlmWebService.GetKeyDataFromLog(servWrapper, encProductID, out temp);
                }
            }
            catch (System.Net.WebException e)
            {
                response = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            DataSet rawDset = SppUtils.GetRawDataSet(temp);

            if (rawDset != null && rawDset.Tables.Count > 0 && rawDset.Tables[0].Rows.Count > 0)
            {
                DataRow row = rawDset.Tables[0].Rows[0];
                if (row != null)
                {
                    try
                    {
                        responseData = row[QlmResStrings.RawDataUserData].ToString();
                    }
                    catch { }
                }
            }

            return responseData;
        }

        /// <summary>
        /// Returns the product's custom properties for the key, with the client's other output
        /// string in response. On a WebException or an unrecognized URL the return value stays
        /// empty and response carries the error text.
        /// </summary>
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            string responseData = string.Empty;
            response = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            activationKey = activationKey.Replace(StringResources.GetString(116272), "");
            activationKey = QlmCommon.AdvTrim(activationKey);

            try
            {
                string encActivationKey = wsUtils.NetEncryptData(activationKey, wsUtils.NetDecryptDataGetKey(), encryptionEncoding);
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    // The HTTP client returns the properties through its out parameter, while the
                    // SOAP client returns them directly; on both paths they end up in
                    // responseData.
                    response = SppUtils.QlmHttpClient.GetProductProperties(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encActivationKey, out responseData);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    webServiceUrl = servWrapper.Url;
                    responseData = SppUtils.QlmWebService.GetProductProperties(servWrapper, encActivationKey, out response);
                }
            }
            catch (System.Net.WebException e)
            {
                response = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            return responseData;
        }

        /// <summary>
        /// Writes custom properties for the key and reports success by parsing the reply as license
        /// info.
        /// </summary>
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            string responseData = string.Empty;
            errorMessage = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            try
            {
                // Unlike the other methods, the key is encrypted with a hash key obtained from
                // SppUtils.GetEncryptedHashKey, using this instance and the URL, before the main
                // request is made.
                string encHashKey = SppUtils.GetEncryptedHashKey(this, webServiceUrl, StringResources.GetString(115088), StringResources.GetString(115122), wsUtils.NetEncryptDataGetKey());
                string encActivationKey = wsUtils.NetEncryptData(activationKey, encHashKey, encryptionEncoding);
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    responseData = SppUtils.QlmHttpClient.SetProductProperties(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encActivationKey, customProperties);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    webServiceUrl = servWrapper.Url;
                    responseData = SppUtils.QlmWebService.SetProductProperties(servWrapper, encActivationKey, customProperties);
                }
            }
            catch (System.Net.WebException e)
            {
                responseData = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            ILicenseInfo li = SppUtils.GetXmlLicenseInfo();

            return (SppUtils.IsLicenseInfo(responseData, out li, out errorMessage)) ? true : false;
        }

        /// <summary>
        /// Asks the server to upgrade product properties for the records selected by filter. The
        /// filter is encrypted with the NetEncryptDataGetKey key rather than the
        /// NetDecryptDataGetKey key the user-data methods use. Success again means the reply parses
        /// as license info.
        /// </summary>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            string responseData = string.Empty;
            errorMessage = string.Empty;

            WriteLogHeader();
            WebServiceUrl = webServiceUrl;

            try
            {
                // This encrypts the filter key
                string encActivationKey = wsUtils.NetEncryptData(filter, wsUtils.NetEncryptDataGetKey(), encryptionEncoding);
                if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                {
                    responseData = SppUtils.QlmHttpClient.UpgradeProductProperties(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), encActivationKey);
                }
                else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                {
                    QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                    webServiceUrl = servWrapper.Url;
                    responseData = SppUtils.QlmWebService.UpgradeProductProperties(servWrapper, encActivationKey);
                }
            }
            catch (System.Net.WebException e)
            {
                responseData = SppUtils.GetWebExceptionResponse(e, webServiceUrl);
            }

            ILicenseInfo li = SppUtils.GetXmlLicenseInfo();

            return (SppUtils.IsLicenseInfo(responseData, out li, out errorMessage)) ? true : false;
        }

        /// <summary>
        /// Returns the latest version string for a product and fills downloadUrl and notes. Every
        /// exception inside the outer try is caught, so a failure yields an empty string, with the
        /// error text in response.
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // Local version numbers
            string latestVersion = string.Empty;

            // Return values
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try
            {
                WriteLogHeader();
                WebServiceUrl = webServiceUrl;

                // productID defaults to the configured ProductID
                if (productID == -1) { productID = ProductID; }

                // A value of -1 means use this instance's setting: majorVersion -1 with
                // MajorVersion 5 sends 5, while any other value, including 0, is sent as given.
                if (majorVersion == -1) { majorVersion = MajorVersion; }

                if (minorVersion == -1) { minorVersion = MinorVersion; }

                try
                {
                    if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                    {
                        // The HTTP client also fills latestVersion, downloadUrl and notes
                        // directly; those values survive only if the parse below fails, because a
                        // successful parse overwrites all three.
                        response = SppUtils.QlmHttpClient.GetLatestVersion(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                    }
                    else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                    {
                        QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                        webServiceUrl = servWrapper.Url;
                        // The SOAP call yields only the response text, so on this path the version
                        // details come only from parsing it below.
                        response = SppUtils.QlmWebService.GetLatestVersion(servWrapper, productID, majorVersion, minorVersion);
                    }
                }
                catch (System.Net.WebException e) { response = SppUtils.GetWebExceptionResponse(e, webServiceUrl); }

                ILicenseInfo li = SppUtils.GetXmlLicenseInfo();

                string temp = string.Empty;
                // WebException text is parsed here as well; if it is not license info, the outputs
                // keep what they already held, which on the SOAP path is empty.
                if (SppUtils.IsLicenseInfo(response, out li, out temp))
                {
                    latestVersion = SppUtils.GetLicenseInfoLatestVersion(li);
                    downloadUrl = SppUtils.GetLicenseInfoLatestVersionDownloadURL(li);
                    notes = SppUtils.GetLicenseInfoLatestVersionNotes(li);
                }
            }
            catch (Exception e)
            {
                // Catches any other failure, including errors from WriteLogHeader or the parse,
                // and reports it through response; outputs set before the failure are kept.
                response = SppUtils.GetExceptionResponse(e);
            }

            return latestVersion;
        }

        /// <summary>
        /// Works like GetLatestVersion, but also sends the activation key and computer key so the
        /// server can answer for this license; both keys are passed to the client as given, not
        /// through NetEncryptData.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // Local version numbers
            string latestVersion = string.Empty;

            // Return values
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            try
            {
                WriteLogHeader();
                WebServiceUrl = webServiceUrl;

                // productID defaults to the configured ProductID
                if (productID == -1) { productID = ProductID; }

                // Same -1 defaulting as in GetLatestVersion, applied independently to each of the
                // three numbers.
                if (majorVersion == -1) { majorVersion = MajorVersion; }

                if (minorVersion == -1) { minorVersion = MinorVersion; }

                try
                {
                    if (SppUtils.IsQlmHttpServiceUrl(webServiceUrl))
                    {
                        response = SppUtils.QlmHttpClient.GetLatestEligibleVersion(SppUtils.GetQlmHttpServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                    }
                    else if (SppUtils.IsQlmSoapServiceUrl(webServiceUrl))
                    {
                        QlmAspService.QlmService servWrapper = SppUtils.GetSWrapper(webServiceUrl, SppUtils.GetSwType(this), enableSoapExtension);
                        webServiceUrl = servWrapper.Url;
                        response = SppUtils.QlmWebService.GetLatestEligibleVersion(servWrapper, activationKey, computerKey, productID, majorVersion, minorVersion);
                    }
                }
                catch (System.Net.WebException e) { response = SppUtils.GetWebExceptionResponse(e, webServiceUrl); }

                ILicenseInfo li = SppUtils.GetXmlLicenseInfo();

                string temp = string.Empty;
                // As in GetLatestVersion, a successful parse overrides any values the HTTP client
                // returned directly.
                if (SppUtils.IsLicenseInfo(response, out li, out temp))
                {
                    latestVersion = SppUtils.GetLicenseInfoLatestVersion(li);
                    downloadUrl = SppUtils.GetLicenseInfoLatestVersionDownloadURL(li);
                    notes = SppUtils.GetLicenseInfoLatestVersionNotes(li);
                }
            }
            catch (Exception e)
            {
                // Any exception, network or otherwise, ends up here as response text, and the
                // method returns whatever latestVersion held, normally empty.
                response = SppUtils.GetExceptionResponse(e);
            }

            return latestVersion;
        }
#endregion
    }
}
