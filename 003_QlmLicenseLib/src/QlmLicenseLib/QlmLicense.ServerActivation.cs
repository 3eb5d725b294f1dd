/*
 * Client calls for license-server operations: removing activations from history, validating and
 * activating keys, fetching license files, handling computers flagged as illegal, and registering
 * customers. Every method that calls the service itself follows the same pattern. It resets the
 * session, configures the URL on this instance, and then picks one of two transport paths using
 * ServiceAvailabilityChecker.Check. One path calls the resolved endpoint directly, and the other
 * builds a QlmService client from the current binding and the enableSoapExtension setting. Caught
 * WebExceptions become response text through WebExceptionHandler. The delete and resolve methods
 * then parse the reply with LicenseInfoParser and report only whether that parse succeeded.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only when the server reply parses as license information. A transport
        /// failure yields false, with the handler's text left in response. The parsed licenseInfo
        /// and errorMessage are discarded, so callers must read response for any detail.
        /// </summary>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            bool num = false;
            string text = "";
            response = string.Empty;
            // Session reset and URL setup run before the try, so exceptions they raise are not
            // turned into response text and reach the caller directly.
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // A substring taken from the resource table is removed from the key before it is
                // encrypted. The Ex variant looks up a different resource id, so the two methods
                // may strip different text.
                activationKey = StringReplacer.Replace(activationKey, ResourceStringLookup.GetString(51491), "");
                // Encrypts with the key from EncryptionKeyProvider2 and the instance's
                // encryptionEncoding, while the activation and license-file methods below ask
                // EncryptionKeyProvider for their key.
                text = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                // True selects the direct call on the resolved endpoint and false builds a full
                // QlmService client. Both paths receive the encrypted key and the computer ID.
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = Holder480.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), text, computerID);
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    // The value returned by Holder484, given the shared soapExtension, is passed
                    // to Holder485, and the result field of what that returns becomes response.
                    response = Holder485.Invoke(Holder484.Invoke(service, QlmWebServiceUtils.soapExtension, text, computerID)).result;
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught here. Other exceptions from key stripping,
                // encryption or either call propagate to the caller and skip the parse below.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), e, webServiceUrl);
            }
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            if (LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage))
            {
                num = true;
            }
            return num;
        }
        /// <summary>
        /// Same flow and success rule as DeleteLicenseFromHistory, with licenseID forwarded
        /// unchanged on both transport paths.
        /// </summary>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
        {
            bool num = false;
            string text = "";
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                activationKey = StringReplacer.Replace(activationKey, ResourceStringLookup.GetString(50841), "");
                text = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = Holder488.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), text, computerID, licenseID);
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = Holder490.Invoke(Holder489.Invoke(service, QlmWebServiceUtils.soapExtension, text, computerID, licenseID)).result;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), e, webServiceUrl);
            }
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            if (LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage))
            {
                num = true;
            }
            return num;
        }
        /// <summary>
        /// Returns true as soon as either path yields a response, without parsing it. So true means
        /// the call completed, not that the server accepted the activation, and the caller must
        /// inspect response. The key sent on both paths is activationKey as received.
        /// </summary>
        public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            bool result = false;
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    // Holder322, Holder323 and Holder324 are read from this instance at call time.
                    // Together with the two trailing true flags, they are passed identically on
                    // both paths.
                    response = Holder491.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), true, true);
                    result = true;
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = ResponseResultReader.GetResult(Holder492.Invoke(service, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), true, true));
                    result = true;
                }
            }
            catch (WebException e)
            {
                // On a WebException, result stays false and response holds the handler's message
                // instead of server output.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), e, webServiceUrl);
            }
            return result;
        }
        /// <summary>
        /// Differs from ValidateAndActivateLicenseOnServer only by aLogUserData1, which is passed
        /// right after userData1 on both paths, with the same success rule.
        /// </summary>
        public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
        {
            bool result = false;
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = Holder493.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), true, true);
                    result = true;
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = ResponseResultReader.GetResult(Holder494.Invoke(service, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), true, true));
                    result = true;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), e, webServiceUrl);
            }
            return result;
        }
        /// <summary>
        /// Uses the same success rule as the activation methods: true means a response was
        /// obtained. Any license content arrives unparsed in response.
        /// </summary>
        public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
        {
            bool result = false;
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = Holder495.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), activationKey, computerKey, computerID, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), true, true);
                    result = true;
                }
                else
                {
                    QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = ResponseResultReader.GetResult(Holder496.Invoke(service, activationKey, computerKey, computerID, Holder322.Invoke(this), Holder323.Invoke(this), Holder324.Invoke(this), true, true));
                    result = true;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), e, webServiceUrl);
            }
            return result;
        }
        /// <summary>
        /// Returns true only if the server reply parses as license information. Web failures on the
        /// client path and parse failures both leave it false, with explanatory text in response.
        /// </summary>
        public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
        {
            bool num = false;
            string encryptedId = null;
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // The id is passed to Holder497 by reference, and the string it returns is encrypted
            // with the EncryptionKeyProvider2 key. This runs outside any try, so a failure here
            // propagates.
            encryptedId = ValueEncryptor.Encrypt(wsUtils, Holder497.Invoke(ref id), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
            // Unlike the client branch, the direct call has no WebException handler, so a web
            // failure on this path reaches the caller.
            if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
            {
                response = Holder498.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedId);
            }
            else
            {
                try
                {
                    QlmService qlmws = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = Holder500.Invoke(Holder499.Invoke(qlmws, QlmWebServiceUtils.soapExtension, encryptedId)).result;
                }
                catch (WebException e)
                {
                    response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), e, webServiceUrl);
                }
            }
            // Parsing is guarded on its own. Any exception replaces response with a
            // resource-formatted message containing the id and the exception description, and the
            // result stays false.
            try
            {
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                string errorMessage = string.Empty;
                if (LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage))
                {
                    num = true;
                }
            }
            catch (Exception ex)
            {
                response = MessageFormatter.Format(ResourceStringLookup.GetString(50719), id, ExceptionDescriber.Describe(ex));
            }
            return num;
        }
        public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            bool num = false;
            // Declared before the try so the guarded block can assign them. Their values are never
            // returned to the caller.
            ILicenseInfo licenseInfo = default(ILicenseInfo);
            string errorMessage = default(string);
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // Encryption happens before the try, so its failures propagate. The encrypted text is
            // used only on the direct path, while the client call receives activationKey as
            // received.
            string text = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
            try
            {
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                {
                    response = Holder501.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), text, computerKey);
                }
                else
                {
                    try
                    {
                        QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                        response = Holder503.Invoke(Holder502.Invoke(service, QlmWebServiceUtils.soapExtension, activationKey, computerKey)).result;
                    }
                    catch (WebException ex)
                    {
                        // This inner catch keeps a web failure on the client path from skipping
                        // the parse. The parser then runs on the handler's text, which normally
                        // leaves the result false.
                        response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
                    }
                }
                licenseInfo = LicenseInfoFactory.Create();
                errorMessage = string.Empty;
                if (LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage))
                {
                    num = true;
                }
            }
            catch (Exception e)
            {
                // The outer catch covers the direct call and the parse. Any exception there,
                // including a WebException from the direct path, becomes a formatted message
                // containing the activation key and the exception description.
                response = MessageFormatter.Format(ResourceStringLookup.GetString(50967), activationKey, ExceptionDescriber.Describe(e));
            }
            return num;
        }
        /// <summary>
        /// Clears response, then delegates entirely to Holder504, supplying string.Empty and true
        /// as the two arguments after includeInMailList. Holder504 sets response through ref.
        /// </summary>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            response = null;
            Holder504.Invoke(this, webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, ref response);
        }
        public void AddUserEx(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, out string response)
        {
            // Holder505 binds arguments by position in an order that differs from this method's
            // parameter list: state and country come before IP, zip and city. Reordering either
            // side would shift values into the wrong fields. The remaining arguments are fixed
            // literals: an empty string, false, -1 and four empty strings.
            QlmCustomerInfo cst = Holder505.Invoke(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
            response = null;
            // The packed customer record and updateIfExists are forwarded together. response
            // starts as null and is filled through ref by Holder506.
            Holder506.Invoke(this, webServiceUrl, cst, updateIfExists, ref response);
        }
    }
}
