using System;
using System.ComponentModel;
using System.Net;

using DevExpress.XtraEditors;
using Newtonsoft.Json;

using QlmLicenseLib.QlmWebService;
using QlmServerUtils;
using QlmAspService;

namespace QlmLicenseLib
{
    #region class QlmLicense
    /// <summary>
    /// Implementation of interface IQlmLicense.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Methods

        #region UnlockUserAccount
        /// <summary>
        /// Unlock the user account. 
        /// </summary>
        /// <param name="message">Contains additional information or an error message. It may be empty.</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            string licInfoXml = string.Empty;
            ILicenseInfo licenseInfoOut = new LicenseInfo();
            message = string.Empty;
            QlmWebService.QlmService service;
            string encryptedUserAccount;
            bool usingProxy;

            // Per-call setup runs before the URL is applied, and both happen outside the try
            // block, so anything they throw reaches the caller directly rather than through
            // HandleWebException.
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                // Only the account name is encrypted with the shared key; it is encrypted once and
                // reused by whichever path is taken below.
                encryptedUserAccount = wsUtils.EncryptString(userAccount, wsUtils.XXTEASharedKey, encryptionEncoding);
                // The URL decides the transport: a proxy URL goes through the _v42 request helper,
                // any other URL through a freshly created service client. Both return the same
                // reply string.
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    licInfoXml = UnlockUserAccount_v42(GetProxyUrl(webServiceUrl), encryptedUserAccount);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    UnlockUserAccountResponse r = service.UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccount).GetAwaiter().GetResult(); licInfoXml = r.result;
                }
            }
            catch (System.Net.WebException e)
            {
                // A WebException is turned into a reply string instead of propagating, so it goes
                // through the same parsing below and ends as a false return with its text in
                // message.
                licInfoXml = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
            // Success is decided only by parsing the server reply; the parsed license info is not
            // returned to the caller.
            bool ok = ParseLicenseInfo(licInfoXml, ref licenseInfoOut, ref message);
            if (ok)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion

        #region CreateUserAccount
        /// <summary>
        /// Create a new user account. 
        /// </summary>
        /// <param name="ua">Represents a user account</param>
        /// <param name="message">Contains additional information or an error message. It may be empty.</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua, out string message)
        {
            string licInfoXml = string.Empty;
            ILicenseInfo licenseInfoOut = new LicenseInfo();
            message = string.Empty;
            QlmWebService.QlmService service;
            string encryptedUserAccount;
            bool usingProxy;

            InitializeWebServiceCall();
            // This method validates the URL, whereas UnlockUserAccount sets it; the proxy check
            // below still reads the webServiceUrl argument directly.
            ValidateWebServiceUrl(webServiceUrl);
            try
            {
                // The account name is encrypted, but the QlmUserAccount object is passed as it is
                // to either transport.
                encryptedUserAccount = wsUtils.EncryptString(userAccountName, wsUtils.XXTEASharedKey, encryptionEncoding);
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    licInfoXml = CreateUserAccount_v42(GetProxyUrl(webServiceUrl), encryptedUserAccount, ua);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    CreateUserAccountResponse r = service.CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccount, ua).GetAwaiter().GetResult(); licInfoXml = r.result;
                }
            }
            catch (System.Net.WebException e)
            {
                licInfoXml = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
            bool ok = ParseLicenseInfo(licInfoXml, ref licenseInfoOut, ref message);
            if (ok)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region UpdateUserAccount
        /// <summary>
        /// Update the user account. 
        /// </summary>
        /// <param name="ua">Represents a user account</param>
        /// <param name="message">Contains additional information or an error message. It may be empty.</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua, out string message)
        {
            string licInfoXml = string.Empty;
            ILicenseInfo licenseInfoOut = new LicenseInfo();
            message = string.Empty;
            string encryptedUserAccount;
            bool usingProxy;
            QlmWebService.QlmService service;

            InitializeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);
            try
            {
                // As in CreateUserAccount, only the name is encrypted and ua is passed unchanged.
                encryptedUserAccount = wsUtils.EncryptString(userAccountName, wsUtils.XXTEASharedKey, encryptionEncoding);
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    licInfoXml = UpdateUserAccount_v42(GetProxyUrl(webServiceUrl), encryptedUserAccount, ua);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    UpdateUserAccountResponse r = service.UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccount, ua).GetAwaiter().GetResult(); licInfoXml = r.result;
                }
            }
            catch (System.Net.WebException e)
            {
                licInfoXml = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
            bool ok = ParseLicenseInfo(licInfoXml, ref licenseInfoOut, ref message);
            if (ok)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region DeleteUserAccount
        /// <summary>
        /// Delete the user account. 
        /// </summary>
        /// <param name="message">Contains additional information or an error message. It may be empty.</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            message = string.Empty;
            string licInfoXml = string.Empty;
            ILicenseInfo licenseInfoOut = new LicenseInfo();
            QlmWebService.QlmService service;
            string encryptedUserAccount;
            bool usingProxy;

            InitializeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);
            try
            {
                // The encrypted name is the only identifier sent for the delete.
                encryptedUserAccount = wsUtils.EncryptString(userAccountName, wsUtils.XXTEASharedKey, encryptionEncoding);
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    licInfoXml = DeleteUserAccount_v42(GetProxyUrl(webServiceUrl), encryptedUserAccount);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    DeleteUserAccountResponse r = service.DeleteUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccount).GetAwaiter().GetResult(); licInfoXml = r.result;
                }
            }
            catch (System.Net.WebException e)
            {
                licInfoXml = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
            bool ok = ParseLicenseInfo(licInfoXml, ref licenseInfoOut, ref message);
            if (ok)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region UploadVendors
        /// <summary>
        /// Uploads the specified vendor list to the server.
        /// </summary>
        /// <param name="webServiceUrl">Url of the Product Registration Server</param>
        /// <param name="vendorsXml">XML String of serialized vendors</param>
        /// <param name="lastVendorUpdate">Last vendor update date. 
        /// If this value matches the last modification date of the vendor database, the upload will be ignored.</param>
        /// <param name="response">A response string. It may contain additional information or an error message</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {
            ILicenseInfo licenseInfoOut = new LicenseInfo();
            string err;
            response = string.Empty;
            QlmWebService.QlmService service;
            string encryptedVendors;
            bool usingProxy;
            bool ok;

            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                // The whole serialized vendor XML is encrypted as one string before sending.
                encryptedVendors = wsUtils.EncryptString(vendorsXml, wsUtils.XXTEASharedKey, encryptionEncoding);
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    // lastVendorUpdate is sent unencrypted next to the encrypted vendor list; per
                    // the parameter note, the server ignores the upload when it matches its own
                    // last modification date.
                    response = UploadVendors_v42(GetProxyUrl(webServiceUrl), encryptedVendors, lastVendorUpdate);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    UploadVendorsResponse r = service.UploadVendorsAsync(QlmWebServiceUtils.soapExtension, encryptedVendors, lastVendorUpdate).GetAwaiter().GetResult(); response = r.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
            // The message produced by parsing goes into a discarded local; the caller only gets
            // the raw server string in response and the success flag.
            err = string.Empty;
            ok = ParseLicenseInfo(response, ref licenseInfoOut, ref err);
            if (ok)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region UploadECommerceProviders
        /// <summary>
        /// Uploads the specified ecommerceproviders list to the server.
        /// </summary>
        /// <param name="webServiceUrl">Url of the Product Registration Server</param>
        /// <param name="providersXml">XML String of serialized ecommerceproviders</param>
        /// <param name="response">A response string. It may contain additional information or an error message</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            ILicenseInfo licenseInfoOut = new LicenseInfo();
            string err;
            response = string.Empty;
            bool ok;

            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                QlmWebService.QlmService service;
                string encryptedProviders;
                bool usingProxy;
                // The whole provider XML is encrypted as one string, and no date is sent, so the
                // server has no last-update check to skip this upload.
                encryptedProviders = wsUtils.EncryptString(providersXml, wsUtils.XXTEASharedKey, encryptionEncoding);
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    response = UploadECommerceProviders_v42(GetProxyUrl(webServiceUrl), encryptedProviders);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    UploadECommerceProvidersResponse r = service.UploadECommerceProvidersAsync(QlmWebServiceUtils.soapExtension, encryptedProviders).GetAwaiter().GetResult(); response = r.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
            // As in UploadVendors, the parse message is dropped and response keeps the raw string
            // returned by the server or by HandleWebException.
            err = string.Empty;
            ok = ParseLicenseInfo(response, ref licenseInfoOut, ref err);
            if (ok)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region GetDataSetFromFeatures
        /// <summary>
        /// Gets a DataSet of License and License Key data from Feature Code. 
        /// </summary>
        /// <param name="webServiceUrl">Url of the Product Registration Server</param>
        /// <param name="features">Comma separated list of feature codes</param>
        /// <param name="licenseInfoFilter">A LicenseInfo struct containing only the properties to filter.</param>
        /// <param name="featureOperator">Operator applied to the list of feature codes. Allowed operator is 'AND' or 'OR'.</param>
        /// <param name="dataSet">A DataSet</param>
        /// <param name="response">A response string. It may contain additional information or an error message</param>
        public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
            string filterString = string.Empty;
            string encryptedFeatures;
            bool filterOk;
            QlmWebService.QlmService service;
            bool usingProxy;
            response = string.Empty;
            InitializeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);
            try
            {
                // The comma-separated feature list is encrypted as one string; featureOperator and
                // the filter XML are sent unencrypted.
                encryptedFeatures = wsUtils.EncryptString(features, wsUtils.XXTEASharedKey, encryptionEncoding);
                // A null filter leaves filterString empty, and the empty string is sent in its
                // place. A non-null filter is serialized to XML as a whole.
                filterOk = licenseInfoFilter != null;
                if (filterOk)
                {
                    filterString = QlmServerUtils.ServerUtils.SerializeToXmlString(licenseInfoFilter);
                }
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    // Both branches fill dataSet and response from the server. Unlike the account
                    // and upload methods, this method never parses the response, so the caller
                    // must inspect it to detect failure.
                    response = GetDataSetFromFeatures_v42(GetProxyUrl(webServiceUrl), encryptedFeatures, filterString, featureOperator, ref dataSet);
                }
                else
                {   
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    GetDataSetFromFeaturesRequest r = new GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension, encryptedFeatures, filterString, featureOperator, dataSet);
                    // GetResult blocks the calling thread until the request completes, so this method
                    // behaves synchronously on both paths.
                    GetDataSetFromFeaturesResponse inv_res = service.GetDataSetFromFeaturesAsync(r).GetAwaiter().GetResult();
                    response = inv_res.result;
                    dataSet = inv_res.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                // After a WebException, dataSet keeps whatever value it held before the call, and
                // response holds the text from HandleWebException.
                response = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
        }
        #endregion

        #region GetDataSet
        /// <summary>
        /// Gets a DataSet of License and License Key data. 
        /// </summary>
        /// <param name="webServiceUrl">Url of the Product Registration Server</param>
        /// <param name="filter">Filter used to get the DataSet</param>
        /// <param name="dataSet">An empty dataSet</param>
        /// <param name="response">A response string. It may contain additional information or an error message</param>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {

            QlmWebService.QlmService service;
            string encryptedValue;
            bool filterOk;
            bool usingProxy;
            response = string.Empty;
            // dataSet is cleared before the call even though it is passed by ref, so any content
            // the caller supplied is never sent. The result comes only from the server reply.
            dataSet = string.Empty;
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                // A null or empty filter skips conversion and prefixing entirely and is sent to
                // the server as it is.
                if (!string.IsNullOrEmpty(filter))
                {
                    // Conversion runs before the keyword check, so the check sees the converted
                    // filter rather than the caller's text.
                    filter = ServerAdvModCm.Instance.ConvertFilter(filter);
                    filterOk = filter.Trim().StartsWith(StringTable.Lookup(175531));
                    if (!filterOk)
                    {
                        // A non-empty filter that does not already open with the looked-up keyword
                        // gets Constants.MSG_FILTER_WHERE prepended, so callers may pass either a
                        // bare condition or a full clause. The check runs on the trimmed text, so
                        // leading spaces before the keyword still count as a match.
                        filter = Constants.MSG_FILTER_WHERE + filter;
                    }
                }
                // The value encrypted and sent here is a fixed table string, not the filter; the
                // filter itself travels unencrypted in both the proxy and direct requests.
                encryptedValue = wsUtils.EncryptString(StringTable.Lookup(175549), wsUtils.XXTEASharedKey, encryptionEncoding);
                usingProxy = IsUsingProxy(webServiceUrl);
                if (usingProxy)
                {
                    response = GetDataSet_v42(GetProxyUrl(webServiceUrl), encryptedValue, filter, ref dataSet);
                }
                else
                {
                    service = CreateQlmWebServiceClient(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    GetDataSetRequest r = new GetDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedValue, filter, dataSet);
                    GetDataSetResponse inv_res = service.GetDataSetAsync(r).GetAwaiter().GetResult();
                    dataSet = inv_res.dataSet;
                    response = inv_res.result;
                }
            }
            catch (System.Net.WebException e)
            {
                // After a WebException, dataSet stays empty because it was cleared before the
                // request.
                response = HandleWebException(TranslationHelper.Instance, e, webServiceUrl);
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
