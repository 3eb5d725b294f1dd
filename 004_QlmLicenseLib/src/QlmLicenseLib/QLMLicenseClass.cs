/*
 * Sends administrative data to a license server and returns the server's answer, with one public
 * method per operation: e-commerce providers, affiliates, computer properties, organizations,
 * vendors and user accounts. Every method shows the nag dialog, registers the server URL, and
 * encrypts its argument with the admin encryption key. It then calls either the extension-method
 * client, when UseNetCoreServer selects the newer server, or the SOAP proxy from GetWebService,
 * and blocks on the task's Result. A WebException becomes error text from ConstructErrorResponse,
 * so the parsing step at the end handles failures and replies the same way.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using System.Resources;
using Microsoft.Win32;
using System.Data.Common;
using System.Net;

using QlmLicenseLib.QlmWebService;
using QlmLicenseLib;
using IsUtils;
using System.Net.Mail;
using QLMAdminLib;


namespace QlmLicenseLib
{
    /// <summary>
    /// Summary description for QLMLicenseClass.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Fetches the provider list. Unlike the uploads, the value it encrypts is the built-in
        /// credentials resource, not caller data. The result reaches the caller through dataSet
        /// after ParseDownloadResults decrypts the provider XML. The incoming value of dataSet is
        /// never read, because it is passed on as an out argument and overwritten.
        /// </summary>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            response = string.Empty;

            // Called before URL registration and before any network call, so whatever it shows
            // appears before a request is sent.
            DisplayNagDialog();

            // The upload and download methods register through this call, but create, update and
            // delete of user accounts use RegisterUserAccountWebServiceUrl instead.
            RegisterWebServiceUrl(webServiceUrl);

            // Stays empty if the server call throws, and the parse at the end still runs on that
            // empty string.
            string eProvidersXml = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(Resources.Res_WebServiceCredentials, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Newer server: the extension method takes the URL resolved by
                    // GetWebServiceUrl, returns the status text, and hands back the provider XML
                    // through its out argument.
                    response = QlmLicenseWebServiceExtensions.DownloadECommerceProviders(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount, out eProvidersXml); 
                }
                else
                {
                    // Older server: a SOAP proxy is built for this call from the URL, this
                    // instance's GUID and the SOAP-extension flag.
                    QlmWebService.QlmService svc = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    // The request's provider-XML slot gets the still-empty local; the real value
                    // comes back in the reply.
                    QlmAspService.DownloadECommerceProvidersRequest request = new QlmAspService.DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, encryptedAccount, eProvidersXml);
                    // Blocks until the call completes; the reply supplies both the status text and
                    // the encrypted provider XML.
                    QlmAspService.DownloadECommerceProvidersResponse response2 = svc.DownloadECommerceProvidersAsync(request).Result;
                    response = response2.result;
                    eProvidersXml = response2.eProvidersXml;
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught here; the error text replaces response, and
                // eProvidersXml stays empty for the parse below.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string ds = string.Empty;
            // Decrypts with the same admin key and encoding used to encrypt the request; the
            // second output is not used.
            this.wsUtils.ParseDownloadResults(eProvidersXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding, out dataSet, out ds);
        }

        /// <summary>
        /// Encrypts the caller's affiliate XML and sends it together with lastAffiliateUpdate. The
        /// return value and output both come from ParseResults applied to the server text.
        /// </summary>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            output = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                // Here the caller's payload itself is encrypted, so the affiliate XML reaches the
                // server only in encrypted form.
                string encryptedAccount = this.wsUtils.EncryptString(affiliatesXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadAffiliates(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount, lastAffiliateUpdate); 
                }
                else
                {
                    // On the older server, the status text is read from the SOAP reply's result
                    // field after blocking on the task.
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, lastAffiliateUpdate).Result.result;
                }
            }
            catch (WebException ex)
            {
                // A server that cannot be reached produces error text instead of an exception, so
                // the method still reaches ParseResults and returns its verdict.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // A fresh LicenseInfo is created only because ParseResults takes one by reference; the
            // caller never sees it.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string originalRequest = string.Empty;
            if (this.ParseResults(response, ref licenseInfo, ref output))
                return true;

            return false;
        }

        /// <summary>
        /// Follows the same flow as the other uploads. On the older server it adds handling for
        /// failures that arrive wrapped in an AggregateException.
        /// </summary>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            message = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(propertiesXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadComputerProperties(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount); 
                }
                else
                {
                    QlmWebService.QlmService service = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension);
                        try
                        {
                            // Task.Result wraps a failed call in an AggregateException, so a
                            // failure on this path lands in the catch below and not in the outer
                            // WebException handler.
                            response = service.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedAccount).Result.result;
                        }
                        catch (System.AggregateException ex)
                        {
                            // Only an exception whose HRESULT equals this value is turned into
                            // response text. Any other is rethrown and leaves the method, because
                            // the outer catch matches WebException only.
                            if (Marshal.GetHRForException(ex) == -2146233088)
                            {
                                // Builds the response text from the wrapped exception, so
                                // ParseResults can report it through message.
                                response = this.ExtractAggregateExceptionMessage(string.Empty, ex);
                            }
                            else
                                throw ex;
                        }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // message receives the parsed text, whether it came from the server, the aggregate
            // handler or ConstructErrorResponse.
            if (this.ParseResults(response, ref licenseInfo, ref message))
                return true;

            return false;
        }

        /// <summary>
        /// Uploads the encrypted organization XML together with lastUpdate. The boolean and output
        /// come from ParseResults, as in UploadAffiliates.
        /// </summary>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {
            output = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(orgXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadOrganizations(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount, lastUpdate);  
                }
                else
                {
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).UploadOrganizationsAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, lastUpdate).Result.result;
                }
            }
            catch (WebException ex)
            {
                // Error text stands in for the reply, so the parse below still decides the return
                // value.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string originalRequest = string.Empty;
            if (this.ParseResults(response, ref licenseInfo, ref output))
                return true;

            return false;
        }

        /// <summary>
        /// Unlike most methods here, the out parameter response receives the raw server or error
        /// text. The parsed message goes into the local output and is discarded; the boolean still
        /// comes from ParseResults.
        /// </summary>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string output = string.Empty;

            ILicenseInfo licenseInfo = null;
            try
            {

                string encryptedAccount = this.wsUtils.EncryptString(userAccountsXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                // Stays null on the newer-server path, where no SOAP proxy is needed.
                QlmWebService.QlmService service = null;
                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadUserAccounts(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount); 
                }
                else
                {
                    service = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = service.UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension, encryptedAccount).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string originalRequest = string.Empty;

            // Replaces the null assigned above with a fresh LicenseInfo, which ParseResults takes
            // by reference.
            licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, ref output))
                return true;

            return false;
        }

        /// <summary>
        /// Sends one encrypted account identifier and reports the parsed outcome in message. It
        /// registers with RegisterWebServiceUrl, whereas create, update and delete use the
        /// user-account variant.
        /// </summary>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            message = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(userAccount, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The encrypted identifier is the only data sent; there is no account object,
                    // unlike in create and update.
                    response = QlmLicenseWebServiceExtensions.UnlockUserAccount(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount); 
                }
                else
                {
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string responseRequest = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            if (this.ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the account name is encrypted. The account object ua is handed to either client
        /// without any encryption from this method.
        /// </summary>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();

            // Registration goes through the user-account variant, as in UpdateUserAccount and
            // DeleteUserAccount.
            RegisterUserAccountWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(userAccountName, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateUserAccount(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount, ua); 
                }
                else
                {
                    // Blocks on the SOAP call and keeps only the result field as the text to
                    // parse.
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, ua).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string responseRequest = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            if (this.ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Has the same shape as CreateUserAccount but calls the update operation on the server.
        /// Again, only the account name is encrypted before sending.
        /// </summary>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();

            RegisterUserAccountWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(userAccountName, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The account object travels alongside the encrypted name, exactly as in
                    // CreateUserAccount.
                    response = QlmLicenseWebServiceExtensions.UpdateUserAccount(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount, ua); 
                }
                else
                {
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, ua).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string responseRequest = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            if (this.ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs only the account name, encrypted with the admin key; no account object is sent.
        /// </summary>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            message = string.Empty;

            DisplayNagDialog();

            RegisterUserAccountWebServiceUrl(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(userAccountName, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DeleteUserAccount(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount); 
                }
                else
                {
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).DeleteUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedAccount).Result.result;
                }
            }
            catch (WebException ex)
            {
                // The error text goes through ParseResults like any reply, so message describes
                // the failure.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string responseRequest = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            if (this.ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the ParseResults verdict directly. As in UploadUserAccounts, response carries
        /// the raw server or error text, and the parsed message in output is discarded.
        /// </summary>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string output = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(vendorsXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Sends the encrypted vendor XML together with lastVendorUpdate to the newer
                    // server.
                    response = QlmLicenseWebServiceExtensions.UploadVendors(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount, lastVendorUpdate); 
                }
                else
                {
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).UploadVendorsAsync(QlmWebServiceUtils.soapExtension, encryptedAccount, lastVendorUpdate).Result.result;
                }
            }
            catch (WebException ex)
            {
                // Overwrites response with the error text, which is what the caller receives
                // through the out parameter.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string originalRequest = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            return this.ParseResults(response, ref licenseInfo, ref output);
        }

        /// <summary>
        /// Counterpart of DownloadECommerceProviders: it encrypts caller-supplied provider XML and
        /// sends it. The raw reply goes back through response, and ParseResults supplies the return
        /// value.
        /// </summary>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            RegisterWebServiceUrl(webServiceUrl);

            string output = string.Empty;
            try
            {
                string encryptedAccount = this.wsUtils.EncryptString(providersXml, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                //use new version of QLM server
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadECommerceProviders(this, this.GetWebServiceUrl(webServiceUrl), encryptedAccount); 
                }
                else
                {
                    // Blocks on the SOAP upload; the result field becomes both the caller's
                    // response and the text to parse.
                    response = GetWebService(webServiceUrl, this.GUID, this.enableSoapExtension).UploadECommerceProvidersAsync(QlmWebServiceUtils.soapExtension, encryptedAccount).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            string originalRequest = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            // output is filled by ParseResults but is not returned to the caller.
            return this.ParseResults(response, ref licenseInfo, ref output);
        }
    }
}
