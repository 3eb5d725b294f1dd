/*
 * Sends license-administration requests to a remote license web service and turns the replies into
 * a response string plus a success flag. Each method first runs ServiceInitializer.Initialize and
 * ServiceUrlConfigurator.Configure. When ConnectionChecker.CheckConnection returns true it uses a
 * REST call against EndpointResolver.GetServiceUrl; otherwise it builds a SOAP client through
 * ServiceClientFactory with proxy credentials. A caught WebException becomes response text from
 * WebExceptionHandler instead of reaching the caller. The delete and resolve methods report
 * success only when LicenseResponseParser.Parse accepts the response, while the fetch and
 * activation methods report success as soon as a call returns.
 */
namespace QlmLicenseLib
{
    using QlmLicenseLib.QlmWebService;
    using System;
    using System.Net;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Success here means LicenseResponseParser.Parse accepted the server text, not merely that
        /// the call returned; response always holds whatever text was produced, including handler
        /// text after a WebException.
        /// </summary>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            bool flag = false;
            response = string.Empty;
            // Both setup calls run outside the try block, so an exception from either one reaches
            // the caller rather than being turned into response text.
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // The key goes through SelfHolder0252.Replace with a table string and an empty
                // replacement before encryption, so the server receives the altered key.
                activationKey = SelfHolder0252.Replace(activationKey, StringTable.Resolve(124215), "");
                // The delete and resolve methods encrypt with the value from
                // AdminKeyReader.ReadKey, while the activation methods below use
                // InstanceHolder380.GetEncoding instead.
                string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, AdminKeyReader.ReadKey(this.wsUtils), this.encryptionEncoding);
                // A true result selects the REST path; false falls back to a SOAP client, and both
                // paths send the same encrypted key and computer ID.
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestDeleteLicenseFromHistoryCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerID);
                }
                else
                {
                    // The SOAP client is created for each call and takes its credentials from
                    // ProxyConfigProvider and its extension switch from the enableSoapExtension
                    // field.
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = DeleteLicenseFromHistoryResultReader.Read(SoapDeleteLicenseFromHistoryCall.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedKey, computerID)).result;
                }
            }
            catch (WebException exception)
            {
                // Only WebException is caught here; any other exception from encryption, the REST
                // call or the SOAP call propagates to the caller.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
            }
            // The parsed license object and response ID are discarded; only Parse's boolean result
            // decides the returned flag, and handler text from a failed request is parsed as well.
            ILicenseInfo pathLicense = LicenseInfoFactory.Create();
            string str2 = string.Empty;
            if (LicenseResponseParser.Parse(this, response, ref pathLicense, ref str2))
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Same flow as DeleteLicenseFromHistory, except that licenseID is also sent on both paths.
        /// </summary>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
        {
            bool flag = false;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // Resolves table entry 124000, not the 124215 used by DeleteLicenseFromHistory, so
                // the two methods remove different text from the key.
                activationKey = SelfHolder0252.Replace(activationKey, StringTable.Resolve(124000), "");
                string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, AdminKeyReader.ReadKey(this.wsUtils), this.encryptionEncoding);
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestDeleteLicenseFromHistoryExCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerID, licenseID);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = DeleteLicenseFromHistoryExResultReader.Read(SoapDeleteLicenseFromHistoryExCall.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedKey, computerID, licenseID)).result;
                }
            }
            catch (WebException exception)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            string str4 = string.Empty;
            if (LicenseResponseParser.Parse(this, response, ref info, ref str4))
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Returns true whenever the REST or SOAP call completes without a WebException; the caller
        /// must inspect response to learn whether the server actually issued a file.
        /// </summary>
        public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
        {
            bool flag = false;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // Sends the plain activationKey together with the client identity, version and
                    // locale, with both trailing flags fixed to true.
                    response = RestGetLicenseFileCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), activationKey, computerKey, computerID, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), true, true);
                    flag = true;
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    // SelfHolder1662.ToResponse turns the SOAP result object into the same string
                    // form that the REST path returns.
                    response = SelfHolder1662.ToResponse(SoapGetLicenseFileCall.Invoke(service, activationKey, computerKey, computerID, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), true, true));
                    flag = true;
                }
            }
            catch (WebException exception)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
            }
            // Stays false only when a WebException was caught; other exceptions escape before this
            // point.
            return flag;
        }

        /// <summary>
        /// Follows the same pattern as GetLicenseFile, and true likewise means only that the call
        /// returned, so the license outcome must be read from response.
        /// </summary>
        public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            bool flag = false;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The REST and SOAP calls pass the same fourteen values in the same order,
                    // with email after affiliateID and both trailing flags set to true.
                    response = RestValidateAndActivateCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), true, true);
                    flag = true;
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = SelfHolder1662.ToResponse(SoapValidateAndActivateCall.Invoke(service, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), true, true));
                    flag = true;
                }
            }
            catch (WebException exception)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
            }
            return flag;
        }

        /// <summary>
        /// Identical to ValidateAndActivateLicenseOnServer except that aLogUserData1 is forwarded
        /// after userData1 on both paths.
        /// </summary>
        public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
        {
            bool flag = false;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestValidateAndActivateExCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), true, true);
                    flag = true;
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = SelfHolder1662.ToResponse(SoapValidateAndActivateExCall.Invoke(service, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), true, true));
                    flag = true;
                }
            }
            catch (WebException exception)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
            }
            return flag;
        }

        /// <summary>
        /// Encryption and the REST call sit outside any try block, so exceptions from them reach
        /// the caller; only the SOAP call's WebException is turned into response text.
        /// </summary>
        public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
        {
            bool flag = false;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // The numeric ID is converted to text through SelfHolder137.ToText and then encrypted
            // with the admin key, so the server never receives the raw number.
            string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, SelfHolder137.ToText(ref id), AdminKeyReader.ReadKey(this.wsUtils), this.encryptionEncoding);
            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                response = RestDeleteIllegalComputerCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey);
            }
            else
            {
                try
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = DeleteIllegalComputerResultReader.Read(SoapDeleteIllegalComputerCall.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedKey)).result;
                }
                catch (WebException exception)
                {
                    response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
                }
            }
            // Any exception from parsing is caught here; response then becomes a formatted message
            // built from table entry 124851, the ID and the exception text, and the method returns
            // false.
            try
            {
                ILicenseInfo pathLicense = LicenseInfoFactory.Create();
                string pstrResponseID = string.Empty;
                if (LicenseResponseParser.Parse(this, response, ref pathLicense, ref pstrResponseID))
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                response = MessageFormatter2.Format(StringTable.Resolve(124851), id, ExceptionFormatter.Format(ex));
            }
            return flag;
        }

        /// <summary>
        /// Unlike DeleteIllegalComputer, the outer try wraps the REST call, the SOAP path and the
        /// parse, so any exception there becomes a formatted message and a false result.
        /// </summary>
        public bool ResolveIllegalComputer(
            string webServiceUrl,
            string activationKey,
            string computerKey,
            out string response)
        {
            bool flag = false;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // This encryption runs before the try block, so a failure while encrypting propagates
            // instead of being formatted into response.
            string encryptedKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, AdminKeyReader.ReadKey(this.wsUtils), this.encryptionEncoding);
            try
            {
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestResolveIllegalComputerCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerKey);
                }
                else
                {
                    try
                    {
                        QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                        // The SOAP path sends activationKey as passed in, while the REST path
                        // above sends encryptedKey.
                        response = ResolveIllegalComputerResultReader.Read(SoapResolveIllegalComputerCall.Invoke(service, QlmWebServiceUtils.soapExtension, activationKey, computerKey)).result;
                    }
                    catch (WebException exception)
                    {
                        response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), exception, webServiceUrl);
                    }
                }
                // Handler text from a caught SOAP WebException also reaches this parse, and the
                // flag becomes true only if Parse accepts it.
                ILicenseInfo pathLicense2 = LicenseInfoFactory.Create();
                string pstrResponseID = string.Empty;
                if (LicenseResponseParser.Parse(this, response, ref pathLicense2, ref pstrResponseID))
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                // The message embeds the activationKey that was passed in, taken from table entry
                // 123051, together with the formatted exception.
                response = MessageFormatter2.Format(StringTable.Resolve(123051), activationKey, ExceptionFormatter.Format(ex));
            }
            return flag;
        }

        /// <summary>
        /// Returns no success flag; whatever AddUserCall writes through the ref argument is the
        /// only result.
        /// </summary>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            response = string.Empty;
            // The last three arguments are fixed to string.Empty and true, and response is reset
            // to empty beforehand, so it stays empty if AddUserCall never assigns it.
            AddUserCall.Invoke(this, webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, ref response);
        }

        /// <summary>
        /// Packs the customer fields into a QlmCustomerInfo and hands it to AddUserExCall together
        /// with updateIfExists.
        /// </summary>
        public void AddUserEx(
            string webServiceUrl,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool updateIfExists,
            out string response)
        {
            response = string.Empty;
            // Arguments follow Create2's positional order rather than this method's parameter
            // order, with state and country placed before IP, zip and city, so changing either
            // signature means rechecking each position. The trailing values are fixed: an empty
            // string, false, -1 and four empty strings.
            QlmCustomerInfo info = CustomerInfoFactory.Create2(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
            // Like AddUser, it reports only through response and returns no success flag.
            AddUserExCall.Invoke(this, webServiceUrl, info, updateIfExists, ref response);
        }
    }
}
