/*
 * Calls the license web service to look up newer eligible versions, subscribe an email to a
 * mailing list, update license or history rows, and record activation details. Each method picks
 * either a proxy route or a direct SOAP client built by QlmWebServiceUtils.GetWebService. Before
 * sending, each method checks that initialization succeeded and that the service URL is valid, and
 * encrypts keys with KeyEncryptionPhrase where needed. A WebException is turned into response text
 * by ParseWebException. The reply is then parsed into a license info table by
 * QlmDataUtils.GetValuesFromResult, whose success decides the result, and .Result blocks on every
 * async call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Globalization;
using System.Net;

namespace QlmLicenseLib
{
    #region License Class
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the version text the server reports, or an empty string on any failure, with the
        /// error text left in response. Passing -1 for productID, majorVersion or minorVersion
        /// substitutes the matching value from the loaded key. For example, majorVersion -1 with a
        /// key major version of 5 sends 5.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            string latestVersion = string.Empty;
            // All outputs start empty, so an exit through the outer catch still leaves defined
            // values.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                ThrowErrorIfInitializationFailed();
                CheckWebServiceUrl(webServiceUrl);

                if (productID == -1)
                {
                    // If the key value cannot be converted, the exception is caught by the outer
                    // handler and reported in response.
                    productID = Convert.ToInt32(KeyProductID);
                }
                if (majorVersion == -1)
                {
                    majorVersion = Convert.ToInt32(KeyMajorVersion);
                }
                if (minorVersion == -1)
                {
                    minorVersion = Convert.ToInt32(KeyMinorVersion);
                }

                try
                {
                    if (QlmDataUtils.IsProxyRequired(webServiceUrl))
                    {
                        // The proxy route also fills latestVersion, downloadUrl and notes through
                        // out parameters. They are overwritten below if the reply parses.
                        response = GetLatestEligibleVersionOverProxy(GetProxyWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService QlmService = QlmWebServiceUtils.GetWebService(webServiceUrl, GetWebServiceConfigFile(), enableSoapExtension);

                        // Errors from .Result arrive wrapped in AggregateException, so on this
                        // route they reach the outer general handler rather than the WebException
                        // handler.
                        response = QlmService.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // Converting the exception to response text lets the parsing below still run.
                    // The QLMWEBSERVICEURLDESTINATION app setting is handed to ParseWebException
                    // along with the URL.
                    response = ParseWebException(GetAppSetting("QLMWEBSERVICEURLDESTINATION"), ex, webServiceUrl);
                }

                ILicenseInfo results = QlmDataUtils.GetLicenseInfoTable();

                // On false, the outputs keep their empty defaults and the method returns an empty
                // string.
                bool ok = QlmDataUtils.GetValuesFromResult(response, ref results);

                if (ok)
                {
                    downloadUrl = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.DownloadURL);
                    notes = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.Notes);
                    // The returned version text is read from the CustomerEmail field of the reply
                    // table.
                    latestVersion = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.CustomerEmail);
                }

            }
            catch (Exception ex)
            {
                // Any other exception, including a failed initialization or URL check, becomes
                // response text instead of propagating.
                response = QlmDataUtils.FormatExceptionAsString(ex);
            }

            return latestVersion;
        }


        /// <summary>
        /// Get newer version (if any) for which the customer is eligible according to the active support and maintenance agreement. Lets customers know when an upgrade is available.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            // The return value is filled from the KeyVersion field, while latestVersion is an out
            // value read from CustomerEmail.
            string latestversionResult = string.Empty;
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                ThrowErrorIfInitializationFailed();
                CheckWebServiceUrl(webServiceUrl);

                try
                {
                    if (QlmDataUtils.IsProxyRequired(webServiceUrl))
                    {
                        // Only the proxy route uses the productID, majorVersion and minorVersion
                        // arguments as given. Passing -1 here does not substitute key values.
                        response = GetLatestEligibleVersionOverProxy(GetProxyWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService QlmService = QlmWebServiceUtils.GetWebService(webServiceUrl, GetWebServiceConfigFile(), enableSoapExtension);

                        // The direct route sends the product and version values from the loaded
                        // key and ignores the matching arguments.
                        response = QlmService.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, Convert.ToInt32(KeyProductID), Convert.ToInt32(KeyMajorVersion), Convert.ToInt32(KeyMinorVersion)).Result.result;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = ParseWebException(GetAppSetting("QLMWEBSERVICEURLDESTINATION"), ex, webServiceUrl);
                }

                ILicenseInfo results = QlmDataUtils.GetLicenseInfoTable();

                bool ok = QlmDataUtils.GetValuesFromResult(response, ref results);

                if (ok)
                {
                    downloadUrl = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.DownloadURL);
                    notes = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.Notes);
                    latestVersion = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.CustomerEmail);
                    latestversionResult = QlmDataUtils.GetLicenseInfoValue(results, QlmLicenseData.KeyVersion);
                    
                }
            }
            catch (Exception ex)
            {
                // Failures of any kind end here, and the method returns an empty string.
                response = QlmDataUtils.FormatExceptionAsString(ex);
            }

            return latestversionResult;
        }

        /// <summary>
        /// Subscribe to our mailing list based on the customer email
        /// </summary>
        public bool SubscribeToMailList(string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
            response = string.Empty;

            // These checks sit outside any try block, so their exceptions reach the caller, unlike
            // in the version lookups above.
            ThrowErrorIfInitializationFailed();
            CheckWebServiceUrl(webServiceUrl);

            // The email is encrypted with the key's phrase and encoding before either route sends
            // it. An encryption failure also propagates.
            string encryptedCustomerEmail = QlmDataUtils.EncryptValue(customerEmail, KeyEncryptionPhrase, encryptionEncoding);

            try
            {
                if (QlmDataUtils.IsProxyRequired(webServiceUrl))
                {
                    response = SubscribeToMailListOverProxy(GetProxyWebServiceUrl(webServiceUrl), encryptedCustomerEmail, includeInMailList);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService QlmService = QlmWebServiceUtils.GetWebService(webServiceUrl, GetWebServiceConfigFile(), enableSoapExtension);
                    response = QlmService.SubscribeToMailListAsync(QlmWebServiceUtils.soapExtension, encryptedCustomerEmail, includeInMailList).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ParseWebException(GetAppSetting("QLMWEBSERVICEURLDESTINATION"), ex, webServiceUrl);
            }


            ILicenseInfo results = QlmDataUtils.GetLicenseInfoTable();

            // Returns true only if the reply parses. The table contents themselves are discarded.
            bool ok = QlmDataUtils.GetValuesFromResult(response, ref results);

            if (ok)
            {
                return true;
            }

            return false;
        }

        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            // Updates the main Licenses table by delegating with historyTable false and an empty
            // filter.
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, "", out response);
        }

        /// <summary>
        /// Sends licenseData to update either the Licenses or LicenseHistoryInfo table, chosen by
        /// historyTable, with rows limited by filter. Returns true when the reply parses.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData,bool historyTable,string filter, out string response)
        {
            response = string.Empty;
            
            ThrowErrorIfInitializationFailed();
            CheckWebServiceUrl(webServiceUrl);

            // The activation key is encrypted with a date stamp, unlike the plain encryption used
            // for the mailing-list email.
            string encryptedActivationKey = QlmDataUtils.EncryptValueWithDateStamp(activationKey, KeyEncryptionPhrase, encryptionEncoding);


            try
            {
                // Only the direct route uses this alias. The proxy route receives the historyTable
                // flag itself.
                string tableAlias = (historyTable) ? "LicenseHistoryInfo" : "Licenses";

                if (QlmDataUtils.IsProxyRequired(webServiceUrl))
                {
                    response = UpdateLicenseInfoOverProxy(GetProxyWebServiceUrl(webServiceUrl), encryptedActivationKey, licenseData, historyTable, filter);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService QlmService = QlmWebServiceUtils.GetWebService(webServiceUrl, GetWebServiceConfigFile(), enableSoapExtension);
                    try
                    {
                        // fQlmInvocationId is sent only through this Ex call, not through the
                        // fallback below.
                        response = QlmService.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableAlias, filter, fQlmInvocationId).Result.response;
                    }
                    catch(AggregateException ae)
                    {
                        // On failure, the HRESULT of the AggregateException is compared with one
                        // specific value, and only then is the older UpdateLicenseInfo call tried
                        // without the invocation id. Any other value leaves response empty and the
                        // failure is not rethrown.
                        Int32 errorCode = Marshal.GetHRForException(ae);
                        if(errorCode == -2146233088)
                        {
                            response = QlmService.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableAlias, filter).Result.response;
                        }
                    }

                }
            }
            catch (System.Net.WebException ex)
            {
                response = ParseWebException(GetAppSetting("QLMWEBSERVICEURLDESTINATION"), ex, webServiceUrl);
            }

            // The same parse decides the result whichever route or fallback produced response.
            ILicenseInfo results = QlmDataUtils.GetLicenseInfoTable();

            bool ok = QlmDataUtils.GetValuesFromResult(response, ref results);

            if (ok)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the updated license built from the reply and its dataSet, or null when the reply
        /// does not parse. The parse error is left in errorMessage.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            string response = string.Empty;
            // dataSet starts empty and is also placed in the outgoing request. It is replaced from
            // the reply when the Ex2 call succeeds.
            string dataSet = string.Empty;
            errorMessage = string.Empty;

            ThrowErrorIfInitializationFailed();
            CheckWebServiceUrl(webServiceUrl);

            string encryptedActivationKey = QlmDataUtils.EncryptValueWithDateStamp(activationKey, KeyEncryptionPhrase, encryptionEncoding);

            try
            {
                string tableAlias = (historyTable) ? "LicenseHistoryInfo" : "Licenses";

                if (QlmDataUtils.IsProxyRequired(webServiceUrl))
                {
                    response = UpdateLicenseInfoEx2OverProxy(GetProxyWebServiceUrl(webServiceUrl), encryptedActivationKey, licenseData, historyTable, filter, out dataSet);
                }
                else
                {
                    // The request object bundles the encrypted key, data, table alias, filter,
                    // invocation id and dataSet for the Ex2 call.
                    QlmAspService.UpdateLicenseInfoEx2Request request = QlmWebServiceUtils.GetRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableAlias, filter, fQlmInvocationId, dataSet);
                    QlmLicenseLib.QlmWebService.QlmService QlmService = QlmWebServiceUtils.GetWebService(webServiceUrl, GetWebServiceConfigFile(), enableSoapExtension);
                    try
                    {
                        QlmAspService.UpdateLicenseInfoEx2Response reply = QlmService.UpdateLicenseInfoEx2Async(request).Result;
                        response = reply.response;
                        dataSet = reply.dataSet;

                    }
                    catch(AggregateException ae)
                    {
                        Int32 errorCode = Marshal.GetHRForException(ae);
                        if(errorCode == -2146233088)
                        {
                            // The fallback returns no dataSet, so dataSet stays empty when the
                            // license info is built below.
                            response = QlmService.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, tableAlias, filter, fQlmInvocationId).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ParseWebException(GetAppSetting("QLMWEBSERVICEURLDESTINATION"), ex, webServiceUrl);
            }

            ILicenseInfo results = QlmDataUtils.GetLicenseInfoTable();

            // This overload also reports why parsing failed through errorMessage.
            bool ok = QlmDataUtils.GetValuesFromResult(response, ref results, out errorMessage);

            if (ok)
            {
                // The unencrypted activationKey is passed here, together with the reply and
                // dataSet, requesting Basic extended information.
                return GetLicenseInfoFromDataSet(activationKey, response, dataSet, ExtendedLicenseInformation.Basic);
            }

            return null;
        }



        /// <summary>
        /// Regularly update the server about the customer's current activation status.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            response = string.Empty;

            ThrowErrorIfInitializationFailed();
            CheckWebServiceUrl(webServiceUrl);

            string encryptedActivationKey = QlmDataUtils.EncryptValueWithDateStamp(activationKey, KeyEncryptionPhrase, encryptionEncoding);

            String attributes = string.Empty;

            // Each of computerKey, computerID and computerName adds one XML element, named by its
            // attribute constant, only when nonempty. For example, computerKey "ABC" alone yields
            // a single element wrapping ABC. A null argument throws on .Length, and that exception
            // propagates.
            if (computerKey.Length > 0)
            {
                attributes = string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", QlmDataUtils.ComputerKeyAttribute, computerKey);
            }
            if (computerID.Length > 0)
            {
                attributes += string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", QlmDataUtils.MachineUniqueIDAttribute, computerID);
            }
            if (computerName.Length > 0)
            {
                attributes += string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", QlmDataUtils.ComputerNameAttribute, computerName);
            }

            // With all three values empty, nothing is sent and the method returns false.
            if (attributes != string.Empty)
            {
                try
                {
                    if (QlmDataUtils.IsProxyRequired(webServiceUrl))
                    {
                        // The proxy route receives the separate computer fields rather than the
                        // assembled attribute XML.
                        response = UpdateActivationLogInfoOverProxy(GetProxyWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService QlmService = QlmWebServiceUtils.GetWebService(webServiceUrl, GetWebServiceConfigFile(), enableSoapExtension);

                        // The attribute XML goes in the position where the other methods pass the
                        // filter. A resource string fills the table argument.
                        response = QlmService.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, ResourceStrings.GetString(77127), attributes).Result.response;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = ParseWebException(GetAppSetting("QLMWEBSERVICEURLDESTINATION"), ex, webServiceUrl);
                }

                ILicenseInfo results = QlmDataUtils.GetLicenseInfoTable();

                // Returns true only when the reply parses. A WebException converted above usually
                // makes this false.
                bool ok = QlmDataUtils.GetValuesFromResult(response, ref results);

                if (ok)
                {
                    return true;
                }
            }

            return false;
        }

    }
    #endregion


}
