/*
 * Runs client calls to a remote license server for account administration: looking up activation
 * keys from legacy keys, checking which encryption a server method uses, downloading e-commerce
 * provider data and uploading or managing affiliates, organizations, computer properties and user
 * accounts. Every public method follows the same sequence: clear the out value, call
 * DisplayNagDialog, validate the license (which may throw before any network work), encrypt the
 * payload, then pick a transport. When UseNetCoreServer is false a SOAP client is built and its
 * async call is blocked on with .Result; otherwise a same-named overload taking the resolved URL
 * is called. A WebException becomes an error string through ConstructErrorResponse, so
 * ParseResults always runs on some response text.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Net;
    using System.Runtime.InteropServices;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the activation key that ParseResults extracts from the server reply, or an empty
        /// string when parsing reports failure. The raw reply is also handed back through response.
        /// </summary>
        public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
        {
            string str;
            response = string.Empty;
            // The nag dialog and license check come before the try block, so an exception from
            // ValidateLicenseOrThrow reaches the caller directly and leaves response empty.
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // This method and UsesAdminEncryption encrypt with CommunicationEncryptionKey; the
                // other methods here use AdminEncryptionKey.
                string str2 = this.wsUtils.EncryptData(legacyKey, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    // .Result waits synchronously for the SOAP call, so the calling thread is held
                    // until the server answers.
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).GetActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension, str2).Result.response;
                }
                else
                {
                    // The overload receives the URL rewritten by GetWebServiceUrl and the
                    // encrypted payload, and its return value becomes the raw response.
                    response = this.GetActivationKeyFromLegacyKey(this.GetWebServiceUrl(webServiceUrl), str2);
                }
            }
            catch (WebException exception)
            {
                // Turning the WebException into response text lets the shared ParseResults step
                // below run the same way for network failures and for server replies.
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            str = string.Empty;
            // ParseResults fills licenseInfo from the response and writes its message into str,
            // which this method then discards.
            if (this.ParseResults(response, ref licenseInfo, ref str))
            {
                return licenseInfo.ActivationKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// Asks the server whether the encrypted methodName requires admin encryption. When
        /// ParseResults fails, including after a contact error, the result defaults to true.
        /// </summary>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // The method name is sent encrypted with the communication key, not the admin key.
                string str2 = this.wsUtils.EncryptData(methodName, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).UsesAdminEncryptionAsync(QlmWebServiceUtils.soapExtension, str2).Result.results;
                }
                else
                {
                    response = this.UsesAdminEncryption(this.GetWebServiceUrl(webServiceUrl), str2);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            string str = string.Empty;
            if (this.ParseResults(response, ref licenseInfo, ref str))
            {
                return licenseInfo.UsesAdminEncryption;
            }
            // A parse failure yields true, so callers fall back to admin encryption when the
            // answer is unknown.
            return true;
        }

        /// <summary>
        /// Downloads provider data as encrypted XML and decrypts it into the caller's dataSet. The
        /// outcome of the call itself is reported only through response.
        /// </summary>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            string strB;
            QlmAspService.DownloadECommerceProvidersRequest request;
            response = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            string eProvidersXml = string.Empty;
            try
            {
                // The request carries only the resource string Res_UseAdminEncryption, encrypted
                // with the admin key; there is no caller data to send.
                string strA = this.wsUtils.EncryptData(Resources.Res_UseAdminEncryption, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    QlmWebService.QlmService service = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);
                    // eProvidersXml is passed in at its initial value and read back from the
                    // response object as the downloaded payload.
                    request = new QlmAspService.DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, strA, eProvidersXml);
                    QlmAspService.DownloadECommerceProvidersResponse response2 = service.DownloadECommerceProvidersAsync(request).Result;
                    response = response2.result;
                    eProvidersXml = response2.eProvidersXml;
                }
                else
                {
                    // On the .NET Core path, the downloaded XML comes back through the ref
                    // argument and the status string through the return value.
                    response = this.DownloadECommerceProviders(this.GetWebServiceUrl(webServiceUrl), strA, ref eProvidersXml);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            strB = string.Empty;
            // Decryption runs whether or not the call succeeded; after a WebException,
            // eProvidersXml still holds its initial value when it reaches DecryptData. The second
            // ref result, strB, is not used afterwards.
            this.wsUtils.DecryptData(eProvidersXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref strB);
        }

        /// <summary>
        /// Encrypts the affiliates XML with the admin key and uploads it together with
        /// lastAffiliateUpdate, which is sent unencrypted. It returns ParseResults' verdict, and
        /// output receives the parsed message.
        /// </summary>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            output = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            string str2 = string.Empty;
            try
            {
                string strA = this.wsUtils.EncryptData(affiliatesXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    str2 = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, strA, lastAffiliateUpdate).Result.result;
                }
                else
                {
                    str2 = this.UploadAffiliates(this.GetWebServiceUrl(webServiceUrl), strA, lastAffiliateUpdate);
                }
            }
            catch (WebException exception)
            {
                str2 = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            // Unlike UploadUserAccounts, this method passes output straight to ParseResults, so
            // the caller receives the parsed message rather than the raw reply.
            if (!this.ParseResults(str2, ref licenseInfo, ref output))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads encrypted computer properties. It is the only method here that also handles
        /// failures wrapped by .Result on the SOAP path.
        /// </summary>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            message = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            string str2 = string.Empty;
            try
            {
                string strA = this.wsUtils.EncryptData(propertiesXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    QlmWebService.QlmService service = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);
                    try
                    {
                        str2 = service.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension, strA).Result.result;
                    }
                    catch (AggregateException exception)
                    {
                        // .Result wraps task failures in AggregateException. GetBaseException
                        // unwraps the innermost error and Marshal.GetHRForException reads its
                        // HRESULT. Only the one HRESULT tested here is turned into a report
                        // string; any other error is thrown again.
                        if (Marshal.GetHRForException(exception.GetBaseException()) != -2147012894)
                        {
                            throw exception;
                        }
                        // The formatted report becomes str2 and goes through ParseResults like any
                        // server reply, so the method returns according to how that text parses.
                        str2 = this.FormatExceptionReport(string.Empty, exception);
                    }
                }
                else
                {
                    str2 = this.UploadComputerProperties(this.GetWebServiceUrl(webServiceUrl), strA);
                }
            }
            catch (WebException exception2)
            {
                // This handler covers WebExceptions from both paths; the inner AggregateException
                // handler applies only to the SOAP branch.
                str2 = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception2, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (!this.ParseResults(str2, ref licenseInfo, ref message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads organization XML encrypted with the admin key, sends lastUpdate in clear, and
        /// reports success through ParseResults with the parsed message placed in output.
        /// </summary>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {
            output = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            string str2 = string.Empty;
            try
            {
                string strA = this.wsUtils.EncryptData(orgXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    str2 = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).UploadOrganizationsAsync(QlmWebServiceUtils.soapExtension, strA, lastUpdate).Result.result;
                }
                else
                {
                    str2 = this.UploadOrganizations(this.GetWebServiceUrl(webServiceUrl), strA, lastUpdate);
                }
            }
            catch (WebException exception)
            {
                str2 = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (!this.ParseResults(str2, ref licenseInfo, ref output))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads encrypted user-account XML. Here response keeps the raw server or error string,
        /// while the message parsed by ParseResults goes into the local str and is dropped.
        /// </summary>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            string str;
            ILicenseInfo licenseInfo;
            response = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string strA = this.wsUtils.EncryptData(userAccountsXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension, strA).Result.result;
                }
                else
                {
                    response = this.UploadUserAccounts(this.GetWebServiceUrl(webServiceUrl), strA);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            str = string.Empty;
            licenseInfo = new LicenseInfo();
            // The boolean result depends only on ParseResults; licenseInfo is filled but never
            // read afterwards.
            if (!this.ParseResults(response, ref licenseInfo, ref str))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the encrypted account name to the server for unlocking and returns ParseResults'
        /// verdict, with its message placed in message.
        /// </summary>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            message = string.Empty;
            this.DisplayNagDialog();
            this.ValidateLicenseOrThrow(webServiceUrl);
            string response = string.Empty;
            try
            {
                string strA = this.wsUtils.EncryptData(userAccount, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, strA).Result.result;
                }
                else
                {
                    response = this.UnlockUserAccount(this.GetWebServiceUrl(webServiceUrl), strA);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (!this.ParseResults(response, ref licenseInfo, ref message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a user account. Only the account name is encrypted; the QlmUserAccount object ua
        /// is passed to either transport unchanged.
        /// </summary>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;
            this.DisplayNagDialog();
            // This method, DeleteUserAccount and UpdateUserAccount call
            // ValidateServerLicenseOrThrow, whereas the other methods in this class call
            // ValidateLicenseOrThrow.
            this.ValidateServerLicenseOrThrow(webServiceUrl);
            try
            {
                string str2 = this.wsUtils.EncryptData(userAccountName, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, str2, ua).Result.result;
                }
                else
                {
                    response = this.CreateUserAccount(this.GetWebServiceUrl(webServiceUrl), str2, ua);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (!this.ParseResults(response, ref licenseInfo, ref message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the named account after the server-license check. Success and message both come
        /// from ParseResults.
        /// </summary>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            message = string.Empty;
            this.DisplayNagDialog();
            this.ValidateServerLicenseOrThrow(webServiceUrl);
            string response = string.Empty;
            try
            {
                string strA = this.wsUtils.EncryptData(userAccountName, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).DeleteUserAccountAsync(QlmWebServiceUtils.soapExtension, strA).Result.result;
                }
                else
                {
                    response = this.DeleteUserAccount(this.GetWebServiceUrl(webServiceUrl), strA);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (!this.ParseResults(response, ref licenseInfo, ref message))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors CreateUserAccount but calls the update operation. The encrypted name and ua are
        /// forwarded unchanged on both paths.
        /// </summary>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;
            this.DisplayNagDialog();
            this.ValidateServerLicenseOrThrow(webServiceUrl);
            try
            {
                string str2 = this.wsUtils.EncryptData(userAccountName, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (!this.UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, str2, ua).Result.result;
                }
                else
                {
                    response = this.UpdateUserAccount(this.GetWebServiceUrl(webServiceUrl), str2, ua);
                }
            }
            catch (WebException exception)
            {
                response = this.ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exception, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            // As in the other upload and account methods, false is returned whenever ParseResults
            // cannot read a success from the reply, including error strings built from a
            // WebException.
            if (!this.ParseResults(response, ref licenseInfo, ref message))
            {
                return false;
            }
            return true;
        }
    }
}
