/*
 * Sends license and product-version requests to a web service and turns the replies into return
 * values. Each public method follows the same sequence: show the nag dialog, validate the URL,
 * encode the payload with either the communication key or the admin key, then send it. The request
 * goes through the extension-method path when UseNetCoreServer says so, or otherwise through a
 * SOAP client from CreateWebServiceClient, blocking on its async call. A WebException is turned
 * into an error response string by ConstructErrorResponse instead of being rethrown, so the
 * parsing step that follows still runs. Most methods then feed the response to ParseResults with a
 * fresh LicenseInfo to decide success or to pull out version fields.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Runtime.InteropServices;
using System.Net;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Net.NetworkInformation;
using QlmLicenseLib.QlmWebService;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QlmCommunicationModul;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Communicate with server implementation

        // Return additional user information collected when activating a key
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            // customData stays empty unless the returned dataset has a first row whose CustomData
            // column decrypts without throwing.
            string customData = string.Empty;
            string ds = string.Empty;
            response = string.Empty;
            // These two calls run before the try block, so anything they throw reaches the caller
            // instead of being turned into a response string.
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            // Dashes are removed before normalization, so "AB-CD" and "ABCD" both lead to the same
            // normalized key in the request.
            activationKey = activationKey.Replace("-", "");
            activationKey = KeyNormalizer.Normalize(activationKey);

            try
            {
                // The activation key fills the first placeholder and the computer ID the second
                // placeholder of a resource format string; the whole string is then encoded as one
                // request.
                string sendString = string.Format(StringTable.GetResourceString(85908), activationKey, computerID);
                // Encrypt
                string encryptedString = wsUtils.EncodeRequestData(sendString, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // Both branches must set response and ds, because the dataset parsing below reads
                // ds regardless of which transport was used.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserDataFromActivationLog(this,
                        GetWebServiceUrl(webServiceUrl),
                        encryptedString,
                        out ds);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // ds is passed into the request while still empty; the reply carries the
                    // result text and the dataset XML as separate fields.
                    var request = new QlmAspService.GetUserDataFromActivationLogRequest(encryptedString, ds);
                    var results = service.GetUserDataFromActivationLogAsync(request).GetAwaiter().GetResult();
                    response = results.result;
                    ds = results.dataSet;
                }
            }
            catch (WebException exc)
            {
                // On a network error ds keeps the value it had before the call, and the dataset
                // loading below still runs.
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }
            DataSet xmlDS = QlmXmlUtils.LoadDataSetFromXml(ds);
            // Only the first row of the first table is read; any further rows in the reply are
            // ignored.
            if (xmlDS != null && xmlDS.Tables.Count > 0 && xmlDS.Tables[0].Rows.Count > 0)
            {
                DataRow dr = xmlDS.Tables[0].Rows[0];
                if (dr != null)
                {
                    try
                    {
                        // The CustomData column is read as encrypted text and decrypted locally;
                        // any exception here, such as a missing column, leaves customData as it
                        // was.
                        customData = DecryptString(dr["CustomData"].ToString());
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            // Callers have to inspect response to tell a server error apart from a key that simply
            // has no custom data.
            return customData;
        }

        // Return additional product properties
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            // Returned unchanged, so an error leaves the caller with an empty string and the
            // details in response.
            string customProperties = string.Empty;
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            // Unlike the previous method, key normalization happens inside the try block, but only
            // WebException is caught, so other exceptions still propagate.
            try
            {
                activationKey = activationKey.Replace("-", "");
                activationKey = KeyNormalizer.Normalize(activationKey);

                // Encrypt
                string encryptedString = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // The NetCore path returns the properties through its out parameter; the SOAP path
                // returns them as a field of the result object.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetProductProperties(this,
                        GetWebServiceUrl(webServiceUrl),
                        encryptedString,
                        out customProperties);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The request takes the SOAP extension value followed by the encrypted key;
                    // the reply separates the status text from the product properties.
                    var request = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedString);
                    var results = service.GetProductPropertiesAsync(request).GetAwaiter().GetResult();
                    response = results.response;
                    customProperties = results.productProperties;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            return customProperties;
        }

        /// <summary>
        /// Stores custom properties for a key on the server and reports success through
        /// ParseResults, with any server message placed in errorMessage.
        /// </summary>
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encrypt
                var key = ResolveEncryptionKey(webServiceUrl, "\"J\"eCaACd9h6:/R;fN$K", "&[;y## M>+2 3R;%w: y\\H^[Y", wsUtils.AdminEncryptionKey);
                // Only the activation key is encoded; customProperties is sent to the server
                // exactly as given.
                string encryptedString = wsUtils.EncodeRequestData(activationKey, key, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetProductProperties(this,
                        GetWebServiceUrl(webServiceUrl),
                        encryptedString, customProperties);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedString,
                            customProperties).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }


            // The LicenseInfo that ParseResults fills is not returned; only the boolean result and
            // errorMessage reach the caller.
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, out errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a filter encoded with the admin key so the server can upgrade product properties
        /// for the records that match it; no activation key is involved.
        /// </summary>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encrypt
                string encryptedString = wsUtils.EncodeRequestData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpgradeProductProperties(this, GetWebServiceUrl(webServiceUrl), encryptedString);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedString).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }


                        // As in SetProductProperties, only the success flag and errorMessage from
                        // ParseResults are used.
                        ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, out errorMessage))
            {
                return true;
            }
            return false;
        }

        // Contact QLM server and if new versions are avaialble for this product, return URL where to download the latest version
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // All four outputs start empty and are only replaced when the server reply parses
            // successfully.
            string latestVersion = string.Empty;
            notes = string.Empty;
            downloadUrl = string.Empty;
            response = string.Empty;
            try
            {
                // Here the nag dialog and URL validation sit inside the outer try block, so their
                // exceptions become a response string instead of propagating.
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);
                // A value of -1 means use this instance's setting; for example (-1, 3, -1) sends
                // ProductID, 3 and MinorVersion.
                if (productID == -1) productID = ProductID;
                if (majorVersion == -1) majorVersion = MajorVersion;
                if (minorVersion == -1) minorVersion = MinorVersion;
                try
                {
                    // The NetCore path fills the version outputs directly, but the parsing below
                    // overwrites them whenever the response parses successfully.
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestVersion(this,
                            GetWebServiceUrl(webServiceUrl),
                            productID, majorVersion, minorVersion,
                            out latestVersion, out downloadUrl, out notes);
                    }
                    else
                    {
                        QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // The SOAP path returns only the result text, so the version, URL and
                        // notes come solely from parsing that text.
                        response = service.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension,

                            productID, majorVersion, minorVersion).GetAwaiter().GetResult().result;
                    }
                }
                catch (WebException exc)
                {
                    response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
                }


                ILicenseInfo licenseInfo = new LicenseInfo();
                string computerKey = string.Empty;
                // The version fields are read from the LicenseInfo that ParseResults fills from
                // the response.
                if (ParseResults(response, ref licenseInfo, out computerKey))
                {
                    latestVersion = licenseInfo.LatestVersion;
                    downloadUrl = licenseInfo.LatestVersionUrl;
                    notes = licenseInfo.LatestVersionNotes;
                }
            }
            catch (Exception exception)
            {
                // Any other failure is reported through response, and the method returns an empty
                // version string.
                response = QlmException.GetExceptionString(exception);
            }
            return latestVersion;
        }

        /// <summary>
        /// Works like GetLatestVersion but also sends the activation key and computer key, so the
        /// server can limit the answer to versions that license is eligible for.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            notes = string.Empty;
            downloadUrl = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);
                // The same -1 defaulting to the instance's product and version applies here.
                if (productID == -1) productID = ProductID;
                if (majorVersion == -1) majorVersion = MajorVersion;
                if (minorVersion == -1) minorVersion = MinorVersion;
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // The activation and computer keys are passed as given, without the
                        // request encoding used by the other methods.
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this,
                            GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey,
                            productID, majorVersion, minorVersion,
                            out latestVersion, out downloadUrl, out notes);
                    }
                    else
                    {
                        QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = service.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey,
                            productID, majorVersion, minorVersion).GetAwaiter().GetResult().result;
                    }
                }
                catch (WebException exc)
                {
                    response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
                }


                ILicenseInfo licenseInfo = new LicenseInfo();
                string updatedComputerKey = string.Empty;
                // The third output of ParseResults is filled but not used by this method.
                if (ParseResults(response, ref licenseInfo, out updatedComputerKey))
                {
                    latestVersion = licenseInfo.LatestVersion;
                    downloadUrl = licenseInfo.LatestVersionUrl;
                    notes = licenseInfo.LatestVersionNotes;
                }
            }
            catch (Exception exception)
            {
                response = QlmException.GetExceptionString(exception);
            }
            return latestVersion;
        }


        /// <summary>
        /// Returns the version the license is eligible for, and additionally reports the latest
        /// version with its download URL and notes.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            string eligibleVersion = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                // Unlike the two methods above, no -1 defaulting is done here; the numbers are
                // passed to the NetCore path as given.
                DisplayNagDialog();
                ValidateOnWebService(webServiceUrl);
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // This uses the same server operation as GetLatestEligibleVersion; the
                        // eligible version itself only comes out of parsing the response below.
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this,
                            GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey,
                            productID, majorVersion, minorVersion,
                            out latestVersion, out downloadUrl, out notes);
                    }
                    else
                    {
                        QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);

                        response = service.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey,
                            ProductID, MajorVersion, MinorVersion).GetAwaiter().GetResult().result;
                    }
                }
                catch (WebException exc)
                {
                    response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
                }


                ILicenseInfo licenseInfo = new LicenseInfo();
                string updatedComputerKey = string.Empty;
                if (ParseResults(response, ref licenseInfo, out updatedComputerKey))
                {
                    // EligibleVersion is set only here, so a reply that fails to parse yields an
                    // empty string even if the NetCore call filled the other outputs.
                    eligibleVersion = licenseInfo.EligibleVersion;
                    latestVersion = licenseInfo.LatestVersion;
                    downloadUrl = licenseInfo.LatestVersionUrl;
                    notes = licenseInfo.LatestVersionNotes;
                }
            }
            catch (Exception exception)
            {
                response = QlmException.GetExceptionString(exception);
            }

            return eligibleVersion;
        }


        // Sign license key up to mailing list
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            // Returns true only when ParseResults accepts the server reply; the reply text is
            // handed back through response either way.
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encrypt
                string encryptedString = wsUtils.EncodeRequestData(customerEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SubscribeToMailList(this, GetWebServiceUrl(webServiceUrl), encryptedString, includeInMailList);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = service.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, encryptedString,
                            includeInMailList).GetAwaiter().GetResult().response;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string computerKey = string.Empty;
            if (ParseResults(response, ref licenseInfo, out computerKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that updates the main license table with no filter.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            // Passing false selects "LicenseKeys" rather than the history table, and the empty
            // filter is forwarded unchanged.
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        /// <summary>
        /// Writes licenseData to the record for activationKey, in either the live or the history
        /// table, and returns whether the server reply parsed as a success.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encrypt
                string encryptedString = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // The table name is only used by the SOAP path; the NetCore path receives the
                // boolean and chooses the table itself.
                var table = historyTable ? "LicenseKeysHistory" : "LicenseKeys";
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx(this, GetWebServiceUrl(webServiceUrl), encryptedString, licenseData, historyTable, filter);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // go with new version if possible
                    try
                    {
                        // Reading .Result wraps any failure of the task in an AggregateException,
                        // so such errors land in the catch below rather than in the WebException
                        // handler.
                        response = service.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedString,
                            licenseData, table, filter, Version).Result.response;
                    }
                    catch (AggregateException e)
                    {
                        // fall back
                        int COR_E_EXCEPTION = unchecked((int)0x80131500);
                        // 0x80131500 is the generic HRESULT of System.Exception; when the
                        // aggregate reports it, the older operation without a Version argument is
                        // tried; otherwise response stays empty and ParseResults decides the
                        // outcome.
                        if (Marshal.GetHRForException(e) == COR_E_EXCEPTION)
                        {
                            // This older operation takes the same arguments minus the client
                            // Version.
                            response = service.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedString,
                                licenseData, table, filter).Result.response;
                        }
                    }
                }

            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string computerKey = string.Empty;
            if (ParseResults(response, ref licenseInfo, out computerKey))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Same update as UpdateLicenseInfoEx, but returns the resulting license record built from
        /// the dataset the server sends back, or null on failure.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            // dataSet stays empty unless the server returns one; the fallback path below never
            // fills it.
            string dataSet = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encrypt
                string encryptedString = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                var table = historyTable ? "LicenseKeysHistory" : "LicenseKeys";
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The NetCore path returns the dataset through its out parameter.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encryptedString, licenseData, historyTable, filter,
                        out dataSet);
                }
                else
                {
                    QlmService service = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // go with new version if possible
                    try
                    {
                        var request = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedString,
                            licenseData, table, filter, Version, dataSet);
                        // The reply carries both the status text and the dataset XML.
                        var tmp = service.UpdateLicenseInfoEx2Async(request).Result;
                        response = tmp.response;
                        dataSet = tmp.dataSet;
                    }
                    catch (AggregateException e)
                    {
                        // fall back
                        int COR_E_EXCEPTION = unchecked((int)0x80131500);
                        // On fallback, UpdateLicenseInfoEx returns no dataset, so the later
                        // conversion works with an empty dataSet.
                        if (Marshal.GetHRForException(e) == COR_E_EXCEPTION)
                        {
                            response = service.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedString,
                            licenseData, table, filter, Version).Result.response;
                        }
                    }
                }

            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, exc, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // errorMessage is filled by ParseResults, so a server rejection reaches the caller
            // through it.
            if (ParseResults(response, ref licenseInfo, out errorMessage))
            {
                // The LicenseInfo filled by ParseResults is replaced by one built from the
                // dataset, with only basic extended information.
                licenseInfo = ConvertDataSetToLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else
            {
                // Null is how callers learn the update failed; the reason is in errorMessage.
                licenseInfo = null;
            }
            return licenseInfo;
        }


        #endregion

    }
}
