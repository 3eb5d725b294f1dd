/*
 * Sends user account, vendor, e-commerce provider and data-set requests to a licensing server, and
 * every method follows one pattern. Outputs are cleared first, then the trace-mode guard and a
 * web-service URL check run. The payload (for data sets, the table name) is AES-encrypted with the
 * current installation ID as key, using the instance's shared wsUtils and encryptionEncoding. The
 * request then goes either to the ASP web service endpoint or, when the fallback check allows it,
 * through a SOAP service handle built with the instance's proxy settings and enableSoapExtension
 * flag. A WebException becomes a descriptive response string instead of being thrown, and the
 * bool-returning methods pass the response to ResponseParser.IsValidResponse to decide success.
 */
using System;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Uploads user accounts to the server.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="userAccountsXml">xml data to be uploaded</param>
        /// <param name="response">server response after uploading (ok or an error message)</param>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            // If neither the ASP nor the WCF branch runs, response stays this empty string, and
            // that is what the validity check below receives.
            response = string.Empty;
            // Both guard calls run before the try, so anything they throw reaches the caller
            // instead of becoming a response string; only WebException is caught below.
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            ServiceUrlValidator.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                // The whole XML document is encrypted as one string, and the key argument is the
                // current installation ID, read through wsUtils again on each call.
                var encryptedusers = RequestEncryptor.EncryptAes(wsUtils, userAccountsXml, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                // The ASP service is checked first and the WCF path is tried only when it is not
                // chosen; if neither check passes, no request is sent at all.
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    // The ASP client receives the endpoint as rewritten by EndpointResolver, not
                    // the raw URL the caller passed.
                    response = UserAccountsUploadClient.UploadUserAccounts(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedusers);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    // A new service handle is created for each call, using the proxy read from
                    // this instance's settings and the instance's enableSoapExtension flag.
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    // Replacing webServiceUrl with the handle's resolved URL means that if the
                    // upload on the next line throws a WebException, the error description built
                    // in the catch names that URL instead of the caller's string.
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = UserAccountsUploadSoapClient.UploadUserAccounts(ws, encryptedusers);
                }
            }
            catch (System.Net.WebException ex)
            {
                // The description becomes the response, so a network failure goes through the same
                // validity check as a server reply instead of surfacing as an exception; other
                // exception types are not caught and propagate to the caller.
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            string error = string.Empty;
            // A fresh license-info object is created only to fill the parser's ref parameter; this
            // method does not use its contents afterwards.
            ILicenseInfo lc = LicenseInfoFactory.Create();
            // The parser's error text goes into a local and is then dropped, so callers see only
            // the raw server reply or WebException description through the out parameter.
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref error);
            // The method returns exactly the parser's verdict: true means the response was
            // accepted.
            if (returnVal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlocks a user account on the server.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="userAccount">user account name</param>
        /// <param name="message">server response after unlocking the account (ok or an error message)</param>
        /// <returns>returns true if user account has been unlocked</returns>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            // The raw server reply stays in this local; the caller sees only message, which the
            // validity check fills with its error text.
            string response = string.Empty;
            message = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            ServiceUrlValidator.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                // Only the account name is encrypted and sent, with the same installation-ID key
                // used by the other requests.
                string encryptedua = RequestEncryptor.EncryptAes(wsUtils, userAccount, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    response = UnlockUserAccountClient.UnlockUserAccount(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedua);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    // As in the upload method, the resolved URL is kept so that a failure in the
                    // next call is described with it.
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = UnlockUserAccountSoapClient.UnlockUserAccount(ws, encryptedua);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            ILicenseInfo lc = LicenseInfoFactory.Create();
            // Passing message by ref lets the parser write its error text straight into the
            // caller's out value, unlike the upload methods, which drop it.
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref message);
            if (returnVal)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Creates an account: only the account name is encrypted, the QlmUserAccount object goes
        /// to the chosen client unchanged, and success is decided by the same response parser as
        /// the other account methods.
        /// </summary>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua, out string message)
        {
            string response = string.Empty;
            message = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            // The URL check here goes through OfflineRegistrar rather than ServiceUrlValidator,
            // which the upload methods use; both receive this instance and the caller's raw URL.
            OfflineRegistrar.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                string encryptedua = RequestEncryptor.EncryptAes(wsUtils, userAccountName, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    // The ASP client gets both the encrypted name and the unencrypted ua object,
                    // and how ua is put on the wire is left to that client.
                    response = CreateUserAccountClient.CreateUserAccount(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedua, ua);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = CreateUserAccountSoapClient.CreateUserAccount(ws, encryptedua, ua);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            ILicenseInfo lc = LicenseInfoFactory.Create();
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref message);
            if (returnVal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same flow as CreateUserAccount, differing only in the client classes called: the account
        /// name is encrypted and ua is passed unchanged.
        /// </summary>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua, out string message)
        {
            string response = string.Empty;
            message = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            OfflineRegistrar.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                string encryptedua = RequestEncryptor.EncryptAes(wsUtils, userAccountName, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    response = UpdateUserAccountClient.UpdateUserAccount(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedua, ua);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = UpdateUserAccountSoapClient.UpdateUserAccount(ws, encryptedua, ua);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            ILicenseInfo lc = LicenseInfoFactory.Create();
            // message receives the parser's error text, and the method returns the parser's
            // verdict unchanged.
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref message);
            if (returnVal)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Deletes a user account on the server.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="userAccountName">user account name</param>
        /// <param name="message">server response after deleting the account (ok or an error message)</param>
        /// <returns>returns true if user account has been deleted</returns>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            string response = string.Empty;
            message = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            OfflineRegistrar.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                string encryptedua = RequestEncryptor.EncryptAes(wsUtils, userAccountName, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    // Only the encrypted name is sent; unlike create and update, no account object
                    // takes part in a delete.
                    response = DeleteUserAccountClient.DeleteUserAccount(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedua);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = DeleteUserAccountSoapClient.DeleteUserAccount(ws, encryptedua);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            ILicenseInfo lc = LicenseInfoFactory.Create();
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref message);
            if (returnVal)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Uploads vendor XML the same way UploadUserAccounts uploads accounts, with
        /// lastVendorUpdate passed alongside; only the XML body is encrypted and the date reaches
        /// either client as a plain DateTime.
        /// </summary>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {
            response = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            ServiceUrlValidator.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                var encryptedvendors = RequestEncryptor.EncryptAes(wsUtils, vendorsXml, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    response = VendorsUploadClient.UploadVendors(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedvendors, lastVendorUpdate);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = VendorsUploadSoapClient.UploadVendors(ws, encryptedvendors, lastVendorUpdate);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            string error = string.Empty;
            ILicenseInfo lc = LicenseInfoFactory.Create();
            // As in UploadUserAccounts, the parser's error text is dropped, and response holds the
            // server reply or the WebException description.
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref error);
            if (returnVal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uploads e-commerce provider XML in the same flow as UploadUserAccounts apart from the
        /// client classes, with the same dropped error text and the same bool result from the
        /// response parser.
        /// </summary>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            response = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            ServiceUrlValidator.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                var encryptedproviders = RequestEncryptor.EncryptAes(wsUtils, providersXml, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    response = ECommerceProvidersUploadClient.UploadECommerceProviders(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedproviders);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = ECommerceProvidersUploadSoapClient.UploadECommerceProviders(ws, encryptedproviders);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
            string error = string.Empty;
            ILicenseInfo lc = LicenseInfoFactory.Create();
            bool returnVal = ResponseParser.IsValidResponse(this, response, ref lc, ref error);
            if (returnVal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queries a data set by feature string; unlike the methods above it returns nothing and
        /// never runs the response parser, so the caller must interpret response itself, and
        /// dataSet is not cleared first, so when no branch runs or a WebException occurs before the
        /// client sets it, it keeps the caller's value.
        /// </summary>
        public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
            response = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            OfflineRegistrar.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                // Only the feature string is encrypted; the packed filter and featureOperator
                // travel as plain strings.
                string encryptedFeatureString = RequestEncryptor.EncryptAes(wsUtils, features, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                string filter = string.Empty;
                // With a null filter object an empty string is sent, so no filter fields are
                // packed.
                if (licenseInfoFilter != null)
                {
                    filter = LicenseFilterSerializer.PackInformation(licenseInfoFilter);
                }

                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    response = FeatureDataSetClient.GetDataSetFromFeatures(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl),
                        encryptedFeatureString, filter, featureOperator, ref dataSet);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    // The resolved URL is kept so that a WebException from the query below is
                    // described with the service's own URL.
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = FeatureDataSetSoapClient.GetDataSetFromFeatures(ws, encryptedFeatureString,
                        filter, featureOperator, ref dataSet);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Requests the data set of the fixed table named below with an optional XML filter;
        /// dataSet is reset to empty first, and like GetDataSetFromFeatures the response is handed
        /// back unparsed.
        /// </summary>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            LicenseRequestGuard.CheckForProcessInTraceMode(this);
            ServiceUrlValidator.CheckForNullWebServiceUrl(this, webServiceUrl);
            try
            {
                // A null or empty filter skips the wrapping and is sent unchanged, so null stays
                // null.
                if (!string.IsNullOrEmpty(filter))
                {
                    filter = filter.Trim();
                    // The test is case-insensitive through ToLower and matches the tag anywhere in
                    // the string. Example: "  <Filter/>  " is trimmed to "<Filter/>" and becomes
                    // "<DataSetFilters><Filter/></DataSetFilters>", while
                    // "<datasetfilters>…</datasetfilters>" is left as it is.
                    if (filter.ToLower().Contains("<datasetfilters>") == false)
                    {
                        filter = "<DataSetFilters>" + filter + "</DataSetFilters>";
                    }
                }

                // The table name is fixed, and it is the value encrypted for this request; the
                // filter itself is sent in plain form.
                const string tableName = "Licenses";
                string encryptedTableName = RequestEncryptor.EncryptAes(wsUtils, tableName, EncryptionKeyProvider.GetCurrentInstallationId(wsUtils), encryptionEncoding);
                if (SoapVersionCheck.UseAspWebService(this, webServiceUrl))
                {
                    response = DataSetClient.GetDataSet(this, EndpointResolver.GetAspWebServiceUrl(this, webServiceUrl), encryptedTableName, filter, ref dataSet);
                }
                else if (FallbackModeCheck.UseWcfWebService(this, webServiceUrl))
                {
                    QlmService ws = ServiceClientFactory.CreateServiceHandle(this, webServiceUrl, ProxyConfigReader.GetProxy(this), enableSoapExtension);
                    // Keeping the resolved URL lets the catch below describe a failed query with
                    // the service's own address.
                    webServiceUrl = ServiceUrlResolver.GetServiceUrl(ws);
                    response = DataSetSoapClient.GetDataSet(ws, encryptedTableName, filter, ref dataSet);
                }
            }
            catch (System.Net.WebException ex)
            {
                // After a WebException, dataSet holds whatever it held when the failure occurred:
                // the empty string set at the top unless the client had already changed it.
                response = WebExceptionHandler.GetWebErrorDescription(this, ErrorContextProvider.WsMethodName(), ex, webServiceUrl);
            }
        }
    }

}
