using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Remotes the set product properties.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="customProperties">An XML string containing additional properties, for example a custom property whose child elements hold the contact details to store for the key.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            // Exceptions from DisplayNagDialog and ValidateLicenseOrThrow are raised outside the
            // try block, so they reach the caller. Only a WebException thrown inside the try is
            // turned into a response string.
            errorMessage = string.Empty;
            string postResult = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // ResolveEncryptionKey chooses the key used to encrypt the activation key for this
                // server, with AdminEncryptionKey passed as one of its inputs. The server has to
                // decrypt with the matching key. customProperties is sent unencrypted.
                string encryptionKey = ResolveEncryptionKey(webServiceUrl, ResourceStrings.GetString(206828), ResourceStrings.GetString(219291), wsUtils.AdminEncryptionKey);
                string encActivationKey = wsUtils.EncryptData(activationKey, encryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core server path and the SOAP path must send the same encrypted key
                    // and properties so that both servers parse the same payload.
                    postResult = QlmLicenseWebServiceExtensions.SetProductProperties(this, GetWebServiceUrl(webServiceUrl), encActivationKey, customProperties);
                }
                else
                {
                    postResult = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encActivationKey, customProperties).Result.response;
                }
            }
            catch (WebException wex) { postResult = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
            ILicenseInfo info = new LicenseInfo();
            string errors = string.Empty;
            // ParseResults writes any error text into errorMessage, so a false return leaves the
            // reason there for the caller.
            if (ParseResults(postResult, ref info, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Upgrades the product properties.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="filter">To filter based upon specific criteria such as by activationKey, enter activationKey='somevalue'. This filter argument gets passed into a standard SqlDataAdapter for execution. For more information see, http://msdn.microsoft.com/en-us/library/533511ds(v=vs.80).aspx.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string postResult = string.Empty;
            // The order of these two calls is the reverse of SetProductProperties. Both run before
            // the try, so a failure in either propagates as an exception.
            ValidateLicenseOrThrow(webServiceUrl);
            DisplayNagDialog();
            try
            {
                // The whole filter expression is encrypted with AdminEncryptionKey before it is
                // sent. The server side runs it as a SqlDataAdapter filter.
                string encFilter = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    postResult = QlmLicenseWebServiceExtensions.UpgradeProductProperties(this, GetWebServiceUrl(webServiceUrl), encFilter);
                }
                else
                {
                    postResult = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encFilter).Result.response;
                }
            }
            catch (WebException wex) { postResult = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
            ILicenseInfo info = new LicenseInfo();
            string errors = string.Empty;
            if (ParseResults(postResult, ref info, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the latest version number. In the fault of an error, the string will be empty.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="downloadUrl">If the latest version is newer, the downloadUrl parameter will contain the URL to download the newest version from.</param>
        /// <param name="notes">If the latest version is newer, the notes parameter will contain some release notes that describe recent changes.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            // Unlike the property setters, validation runs inside this outer try. A failure
            // therefore comes back as an empty version string, with the exception message in
            // response, and is never thrown.
            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);
                // A value of -1 means "use this instance's value". For example,
                // GetLatestVersion(url, -1, 2, -1, ...) sends ProductID, 2 and MinorVersion.
                if (productID == -1) productID = ProductID;
                if (majorVersion == -1) majorVersion = MajorVersion;
                if (minorVersion == -1) minorVersion = MinorVersion;
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // On this path the extension can also write latestVersion, downloadUrl and
                        // notes through the ref arguments. When ParseResults succeeds below, the
                        // parsed values replace them.
                        response = QlmLicenseWebServiceExtensions.GetLatestVersion(this, GetWebServiceUrl(webServiceUrl), productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        response = client.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
                ILicenseInfo info = new LicenseInfo();
                string errors = string.Empty;
                // Parse errors are collected in a local and dropped. The caller only sees an empty
                // version string and the raw response.
                if (ParseResults(response, ref info, ref errors))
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
        /// Returns the latest eligible version number for a particular license. If the computer key is still null, the activation is treated as a trial license and the latest version is returned. Once a computer key has been assigned to the activation, the latest version will only be returned for licenses that are not expired. In the event a license has an expiration date, the eligible version will only apply to updates that were release during the subscription period. This allows support to be extended during the subscription. If a product does not have any versions with release dates during the subscription period, the version that was current at the start of the subscription will be returned.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="downloadUrl">If the latest version is newer, the downloadUrl parameter will contain the URL to download the newest version from.</param>
        /// <param name="notes">If the latest version is newer, the notes parameter will contain some release notes that describe recent changes.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey,
            int productID, int majorVersion, int minorVersion,
            out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);
                // Same -1 convention as GetLatestVersion: -1 takes the instance's ProductID,
                // MajorVersion or MinorVersion.
                if (productID == -1) productID = ProductID;
                if (majorVersion == -1) majorVersion = MajorVersion;
                if (minorVersion == -1) minorVersion = MinorVersion;
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // A null computerKey is passed through as is. The summary describes how
                        // the server treats that case, as a trial activation.
                        response = client.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
                ILicenseInfo info = new LicenseInfo();
                string errors = string.Empty;
                if (ParseResults(response, ref info, ref errors))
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
        /// Returns a license eligible version based upon activationKey and computerKey, as well as version properties like MajorVersion and MinorVersion.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="latestVersion">The latest version. This is the actual version number.</param>
        /// <param name="downloadUrl">The download URL. If the license has an eligible version, and eligble version release url will be used.</param>
        /// <param name="notes">The notes. If the license has an eligble version, notes from the eligble release will be used.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey,
            int productID, int majorVersion, int minorVersion,
            out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            // Returns EligibleVersion, while latestVersion separately carries LatestVersion from
            // the same reply. Both stay empty unless ParseResults succeeds.
            string eligibleVersion = string.Empty;
            downloadUrl = string.Empty;
            latestVersion = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);
                try
                {
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // The -1 substitution is not applied here, so the arguments are sent
                        // exactly as given.
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // This call sends the instance properties ProductID, MajorVersion and
                        // MinorVersion rather than the method arguments.
                        response = client.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, ProductID, MajorVersion, MinorVersion).Result.result;
                    }
                }
                catch (WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
                ILicenseInfo info = new LicenseInfo();
                string errors = string.Empty;
                if (ParseResults(response, ref info, ref errors))
                {
                    eligibleVersion = info.EligibleVersion;
                    downloadUrl = info.LatestVersionUrl;
                    latestVersion = info.LatestVersion;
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
        /// Subscribes the customer to mail list.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="customerEmail">The customer email.</param>
        /// <param name="includeInMailList">if set to <c>true</c> [include in mail list].</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // The email is encrypted with CommunicationEncryptionKey, whereas the license
                // updates use AdminEncryptionKey. The server must decrypt with the key that
                // matches this method.
                string customerEmailEnc = wsUtils.EncryptData(customerEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SubscribeToMailList(this, GetWebServiceUrl(webServiceUrl), customerEmailEnc, includeInMailList);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = client.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, customerEmailEnc, includeInMailList).Result.response;
                }
            }
            catch (WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
            ILicenseInfo info = new LicenseInfo();
            string errors = string.Empty;
            if (ParseResults(response, ref info, ref errors))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the license information.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="licenseData">The XML that contains the license column values.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            // This is the same as UpdateLicenseInfoEx targeting the LicenseKeys table
            // (historyTable false) with no filter.
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, string.Empty, out response);
        }

        /// <summary>
        /// Updates the license info.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="licenseData">The XML contains license column values such as TotalActivations as MaxActivations.</param>
        /// <param name="historyTable">if set to <c>true</c> then update the LicenseKeysHistory table.</param>
        /// <param name="filter">To filter based upon specific criteria such as by activationKey, enter activationKey='somevalue'. This filter argument gets passed into a standard SqlDataAdapter for execution. For more information see, http://msdn.microsoft.com/en-us/library/533511ds(v=vs.80).aspx.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // The SOAP operations take a table name. The .NET Core path receives the
                // historyTable flag instead and picks the table itself.
                string tableName = historyTable ? "LicenseKeysHistory" : "LicenseKeys";
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx(this, GetWebServiceUrl(webServiceUrl), encActivationKey, licenseData, historyTable, filter);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The Version argument is sent only by UpdateLicenseInfoEx. Because the
                        // call is awaited through .Result, any failure arrives wrapped in an
                        // AggregateException.
                        response = client.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, tableName, filter, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // When the HRESULT is -2146233088 (0x80131500), the request is retried
                        // through UpdateLicenseInfo, which takes no Version argument. For any
                        // other AggregateException, response stays empty and the method returns
                        // false.
                        if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == -2146233088)
                        {
                            response = client.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, tableName, filter).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
            ILicenseInfo info = new LicenseInfo();
            string errors = string.Empty;
            if (ParseResults(response, ref info, ref errors)) return true;
            return false;
        }

        /// <summary>
        /// Updates the license info and returns the resulting license information.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="licenseData">The XML contains license attribute values such as TotalActivations as MaxActivations.</param>
        /// <param name="historyTable">if set to <c>true</c> then update the LicenseKeysHistory table.</param>
        /// <param name="filter">To filter based upon specific criteria such as by activationKey, enter activationKey='somevalue'. This filter argument gets passed into a standard SqlDataAdapter for execution. For more information see, http://msdn.microsoft.com/en-us/library/533511ds(v=vs.80).aspx.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string dataSet = string.Empty;
            string response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            ILicenseInfo resultHolder;
            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string tableName = historyTable ? "LicenseKeysHistory" : "LicenseKeys";
                if (UseNetCoreServer(webServiceUrl))
                {
                    // dataSet receives the updated record, which is used below to build the
                    // returned license information.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encActivationKey, licenseData, historyTable, filter, out dataSet);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // dataSet is passed in as an empty string and read back from the response.
                        QlmAspService.UpdateLicenseInfoEx2Request req = new QlmAspService.UpdateLicenseInfoEx2Request(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, tableName, filter, Version, dataSet);
                        QlmAspService.UpdateLicenseInfoEx2Response resp = client.UpdateLicenseInfoEx2Async(req).Result;
                        response = resp.response;
                        dataSet = resp.dataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // The fallback goes through UpdateLicenseInfoEx, which returns no dataset.
                        // dataSet therefore stays empty when ConvertDataSetToLicenseInfo runs
                        // below.
                        if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == -2146233088)
                        {
                            response = client.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, tableName, filter, Version).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }

            resultHolder = new LicenseInfo();
            string errors = string.Empty;
            // Here ParseResults fills errorMessage for the caller. Its partially filled
            // resultHolder is discarded either way.
            if (ParseResults(response, ref resultHolder, ref errorMessage))
            {
                // On success, the result is rebuilt from the dataset with Basic detail, keyed by
                // the plaintext activation key.
                resultHolder = ConvertDataSetToLicenseInfo(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }
            else { resultHolder = null; }
            return resultHolder;
        }

        /// <summary>
        /// Updates the activation log info.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID. This is not the same as the computer key, which is required here.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="licenseData">The license data.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            response = string.Empty;
            string filter = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // computerKey, computerID and computerName must be non-null, because .Length is
                // read on each and the resulting exception is not caught. Doubling single quotes
                // keeps each value inside its quoted literal. For example, the name O'Hara becomes
                // ComputerName='O''Hara'.
                if (computerKey.Length > 0) filter = string.Format("ComputerKey='{0}'", computerKey.Replace("'", "''"));
                if (computerID.Length > 0) filter = filter + string.Format(" OR ComputerID='{0}'", computerID.Replace("'", "''"));
                if (computerName.Length > 0) filter = filter + string.Format(" OR ComputerName='{0}'", computerName.Replace("'", "''"));
                // When computerKey is empty, the first clause added starts with " OR ", and that
                // prefix is stripped here. For example, with computerID "X" and the other two
                // empty, " OR ComputerID='X'" becomes "ComputerID='X'".
                if (filter.StartsWith(" OR ")) filter = filter.Substring(4);

                // If all three identifiers are empty, no request is sent at all. This prevents an
                // update that would otherwise carry no filter.
                if (String.IsNullOrEmpty(filter) == false)
                {
                    string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // The .NET Core path sends the three identifiers as separate fields. The
                        // filter built above only decides whether this call happens.
                        response = QlmLicenseWebServiceExtensions.UpdateActivationLogInfo(this, GetWebServiceUrl(webServiceUrl), encActivationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // On the SOAP path the filter restricts the update to matching activation
                        // rows. The table name comes from the resource string.
                        response = client.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, ResourceStrings.GetString(218027), filter).Result.response;
                    }
                }
            }
            catch (WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
            // This check repeats the one above, so an empty filter returns false without parsing
            // the empty response.
            if (String.IsNullOrEmpty(filter) == false)
            {
                ILicenseInfo info = new LicenseInfo();
                string errors = string.Empty;
                if (ParseResults(response, ref info, ref errors)) return true;
            }
            return false;
        }

        /// <summary>
        /// Modifies an activation's key to a new key.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="currentKey">The current key.</param>
        /// <param name="newKey">The new key.</param>
        /// <param name="response">Indicates whether the key was successfully changed or not.</param>
        /// <returns></returns>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // Builds a root element whose ActivationKey attribute holds newKey. This is the
                // only column the update changes.
                var ix = new IsXmlArgument();
                ix.AddFullElement("root");
                ix.AddAttribute("ActivationKey", string.Format("{0}", newKey));
                ix.EndFullElement();
                string licenseData = ix.GetStringFragment();

                // The current key is what gets encrypted, because it identifies the record. The
                // new key travels in plain form inside licenseData.
                string encActivationKey = wsUtils.EncryptData(currentKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string outDataSet;
                    // This reuses UpdateLicenseInfoEx2 against LicenseKeys with no filter. The
                    // returned dataset is ignored.
                    response = QlmLicenseWebServiceExtensions.UpdateLicenseInfoEx2(this, GetWebServiceUrl(webServiceUrl), encActivationKey, licenseData, false, string.Empty, out outDataSet);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP path has no filter, so the record is found by the encrypted current
                    // key alone. The table name comes from the resource string.
                    response = client.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encActivationKey, licenseData, ResourceStrings.GetString(215290), string.Empty).Result.response;
                }
            }
            catch (WebException wex) { response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl); }
            ILicenseInfo info = new LicenseInfo();
            string errors = string.Empty;
            if (ParseResults(response, ref info, ref errors))
            {
                return true;
            }
            return false;
        }
    }
}
