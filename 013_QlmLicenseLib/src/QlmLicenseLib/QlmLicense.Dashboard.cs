using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Management;
using System.Net;
using System.Data;
using System.Xml.XPath;
using System.IO.Compression;

using QlmLicenseLib.QlmWebService;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Renew Subscription
        /// </summary>  
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="expiryDate">expiry date</param>
        /// <param name="quantity">user count</param>
        /// <param name="floating">floating</param>
        /// <param name="productProperties">input product properties to update. Has to be of the form: &lt;Key&gt;&lt;Property1&gt;value1&lt;/Property1&gt;&lt;/Key&gt</param>
        /// <param name="errorMessage">detailed error message</param>
        /// <returns>Status of this request</returns>   
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            // errorMessage is an out parameter, so it is assigned before any call that can throw.
            errorMessage = string.Empty;
            // Initialization and the URL check run outside the try block, so any exception they
            // raise reaches the caller unchanged.
            HolderNode148.EnsureInitialized(this);
            HolderNode149.CheckUrl(this, webServiceUrl);

            string responseString = string.Empty;

            try
            {

                // The activation key is encrypted with the shared secret before either transport
                // sees it, so the REST and SOAP branches send the same protected value.
                string secureActivationKey = PayloadEncryptor.EncryptWithSharedSecretKey(wsUtils, activationKey, HolderNode183.GetCryptKeyFromSharedSecret(wsUtils), encryptionEncoding);

                // The URL decides the transport. The REST path strips the ASP web service part
                // from the URL, while the SOAP path uses the URL as given.
                bool isRestApiUrl = HolderNode150.IsRestApiUrl(this, webServiceUrl);
                if (isRestApiUrl)
                {
                    responseString = SubscriptionRenewalCaller.RenewSubscription(this, HolderNode151.RemoveAspWebServiceFromUrl(this, webServiceUrl), secureActivationKey, expiryDate, quantity, floating, productProperties, ClientIdProvider.GetClientId(this));
                }
                else
                {
                    // The SOAP client is built per call with the composed web service string and
                    // the current soap extension setting.
                    QlmService service = HolderNode154.ConfigureWebService(this, webServiceUrl, HolderNode153.ComposeWebServiceString(this), enableSoapExtension);
                    try
                    {
                        responseString = SubscriptionRenewalResponseReader.GetResult(SubscriptionRenewalRequestFactory.RenewSubscriptionEx(service, QlmWebServiceUtils.soapExtension, secureActivationKey, expiryDate, quantity, floating, productProperties, ClientIdProvider.GetClientId(this))).response;
                    }
                    catch (AggregateException e)
                    {
                        int hr = ExceptionCodeReader.GetExceptionHR(e);
                        // Only an HRESULT of 0x80131500 (COR_E_EXCEPTION, the generic
                        // System.Exception code) triggers the fallback call; any other code is
                        // swallowed here and leaves responseString empty, so the final conversion
                        // reports the failure.
                        bool isHttpError = (hr == unchecked((int)0x80131500));
                        if (isHttpError)
                        {
                            // The fallback request omits the client id, so it can reach a service
                            // that only knows the shorter RenewSubscription signature. Its result
                            // replaces the empty response the failed primary call left behind.
                            responseString = SubscriptionRenewalFallbackReader.GetResult(SubscriptionRenewalFallbackCaller.RenewSubscription(service, QlmWebServiceUtils.soapExtension, secureActivationKey, expiryDate, quantity, floating, productProperties)).response;
                        }
                    }
                }

            }
            catch (WebException e)
            {
                // On a WebException the handler's text becomes the response, so it flows through
                // the same conversion below and ends up in errorMessage instead of being thrown.
                // Only WebException is caught; other exceptions propagate to the caller.
                responseString = HolderNode182.HandleException(this, HolderNode181.GetFuncName(), e, webServiceUrl);
            }

            // A fresh info object is filled by the conversion. The method's result comes only from
            // the conversion's success flag, so an empty response yields false along with its
            // error text.
            ILicenseInfo info = LicenseInfoFactory.Create();
            return HolderNode180.ConvertResponseToItemKeyValueCollection(this, responseString, ref info, ref errorMessage);
        }

        /// <summary>
        /// Renew MaintenancePlan
        /// </summary>      
        /// <param name="activationKey">activation key</param>
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="renewalDate">renewal date</param>
        /// <param name="errorMessage">detailed error message></param>
        /// <returns>Status of this request</returns>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;
            string responseString = string.Empty;

            try
            {
                // The URL is normalized before both branches, so the SOAP client here is
                // configured with the stripped URL, unlike the other methods, which strip it only
                // for REST. The same stripped value also appears in the error text on failure.
                webServiceUrl = HolderNode151.RemoveAspWebServiceFromUrl(this, webServiceUrl);

                string secureActivationKey = PayloadEncryptor.EncryptWithSharedSecretKey(wsUtils, activationKey, HolderNode183.GetCryptKeyFromSharedSecret(wsUtils), encryptionEncoding);

                bool isRestApiUrl = HolderNode150.IsRestApiUrl(this, webServiceUrl);
                if (isRestApiUrl)
                {
                    responseString = MaintenancePlanRenewalCaller.RenewMaintenancePlan(this, webServiceUrl, secureActivationKey, renewalDate);
                }
                else
                {
                    QlmService service = MaintenancePlanClientFactory.ConfigureWebService(this, webServiceUrl, guid);

                    responseString = MaintenancePlanResponseReader.GetResult(MaintenancePlanRequestFactory.RenewMaintenancePlanEx(service, QlmWebServiceUtils.soapExtension, secureActivationKey, renewalDate)).response;
                }

                // A null info is passed because only the success flag and errorMessage matter to
                // the caller.
                ILicenseInfo li = null;
                // result is set only when the whole sequence succeeds; any exception leaves it
                // false.
                result = HolderNode180.ConvertResponseToItemKeyValueCollection(this, responseString, ref li, ref errorMessage);
            }
            catch (WebException e)
            {
                // Unlike the other methods, every failure is caught here and turned into
                // errorMessage, so this method never throws and returns false on any error.
                errorMessage = HolderNode182.HandleException(this, StringTable.GetString(195120), e, webServiceUrl);
            }
            catch (Exception e)
            {
                errorMessage = ErrorMessageFactory.HandleException(StringTable.GetString(195120), e, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// Verifies if this computer is illegal. Illegal means the the license has already active computer assigned and count equal to the max count aallowed
        /// </summary>
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="computerID">computer id</param>
        /// <param name="computerName">computer name </param>
        /// <param name="qlmVersion">QLM Runtime version (1,2,3)</param>
        /// <param name="response">Returned Response</param>
        /// <returns>true if the computer is illegal or the response could not be read</returns>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName,
                                                       string qlmVersion, out string response)
        {
            response = string.Empty;
            HolderNode148.EnsureInitialized(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                // This method and the other IsIllegalComputer variants derive the key with
                // EncryptSharedSecretKey, while the renewal methods use
                // GetCryptKeyFromSharedSecret. Both must match what the server expects for this
                // call, so the two are not interchangeable.
                string secureActivationKey = PayloadEncryptor.EncryptWithSharedSecretKey(wsUtils, activationKey, EncryptionKeyProvider.EncryptSharedSecretKey(wsUtils), encryptionEncoding);

                // The computer type is resolved here but its result is not used; the request below
                // sends no computer type.
                ComputerTypeResolver.GetComputerType(this);

                bool isRestApiUrl = HolderNode150.IsRestApiUrl(this, webServiceUrl);
                if (isRestApiUrl)
                {
                    response = IllegalComputerCheckCaller.IsIllegalComputer(this, HolderNode151.RemoveAspWebServiceFromUrl(this, webServiceUrl), secureActivationKey, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    QlmService service = HolderNode154.ConfigureWebService(this, webServiceUrl, HolderNode153.ComposeWebServiceString(this), enableSoapExtension);
                    response = IllegalComputerResponseReader.GetResult(IllegalComputerRequestFactory.IsIllegalComputer(service, QlmWebServiceUtils.soapExtension, secureActivationKey, computerKey, computerID, computerName, qlmVersion)).results;
                }
            }
            catch (WebException e)
            {
                response = HolderNode182.HandleException(this, HolderNode181.GetFuncName(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            bool result = HolderNode180.ConvertResponseToItemKeyValueCollection(this, response, ref li, ref errorMessage);
            // The computer counts as illegal when the response cannot be converted at all, or when
            // it converts but carries an Error status. A network failure therefore reads as
            // illegal, not as legal.
            bool retVal = ((!result) || (LicenseStatusReader.GetStatusEx(li) == ReturnStatus.Error));
            return retVal;
        }

        /// <summary>
        /// Verifies if this computer is illegal. Illegal means the the license has already active computer assigned and count equal to the max count allowed
        /// </summary>
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="computerID">computer id</param>
        /// <param name="computerName">computer name</param>
        /// <param name="qlmVersion">QLM Runtime version (1,2,3)</param>
        /// <param name="autoActivate">auto activate</param>
        /// <param name="response">Returned Response</param>
        /// <returns>true if the computer is illegal or the response could not be read</returns>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName,
                                     string qlmVersion, bool autoActivate, out string response)
        {
            response = string.Empty;
            HolderNode148.EnsureInitialized(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                string secureActivationKey = PayloadEncryptor.EncryptWithSharedSecretKey(wsUtils, activationKey, EncryptionKeyProvider.EncryptSharedSecretKey(wsUtils), encryptionEncoding);


                bool isRestApiUrl = HolderNode150.IsRestApiUrl(this, webServiceUrl);
                if (isRestApiUrl)
                {
                    // autoActivate is passed through to the server in both branches; the local
                    // code does not act on it.
                    response = IllegalComputerExCaller.IsIllegalComputer(this, HolderNode151.RemoveAspWebServiceFromUrl(this, webServiceUrl), secureActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate);
                }
                else
                {
                    QlmService service = HolderNode154.ConfigureWebService(this, webServiceUrl, HolderNode153.ComposeWebServiceString(this), enableSoapExtension);
                    response = IllegalComputerExResponseReader.GetResult(IllegalComputerExRequestFactory.IsIllegalComputerEx(service, QlmWebServiceUtils.soapExtension, secureActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate)).results;
                }
            }
            catch (WebException e)
            {
                response = HolderNode182.HandleException(this, HolderNode181.GetFuncName(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            bool result = HolderNode180.ConvertResponseToItemKeyValueCollection(this, response, ref li, ref errorMessage);
            bool retVal = ((!result) || (LicenseStatusReader.GetStatusEx(li) == ReturnStatus.Error));
            return retVal;
        }

        /// <summary>
        /// Verifies if this computer is illegal. Illegal means the the license has already active computer assigned and count equal to the max count allowed
        /// </summary>  
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="computerID">computer id</param>
        /// <param name="computerName">computer name </param>
        /// <param name="qlmVersion">QLM Runtime version (1,2,3)</param>
        /// <param name="autoActivate">Auto activate</param>          
        /// <param name="response">Returned Response</param>
        /// <param name="computerType">Computer type</param>
        /// <returns>true if the computer is illegal or the response could not be read</returns>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName,
                                     string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            response = string.Empty;
            HolderNode148.EnsureInitialized(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                string secureActivationKey = PayloadEncryptor.EncryptWithSharedSecretKey(wsUtils, activationKey, EncryptionKeyProvider.EncryptSharedSecretKey(wsUtils), encryptionEncoding);


                bool isRestApiUrl = HolderNode150.IsRestApiUrl(this, webServiceUrl);
                if (isRestApiUrl)
                {
                    response = IllegalComputerEx2Caller.IsIllegalComputer(this, HolderNode151.RemoveAspWebServiceFromUrl(this, webServiceUrl), secureActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
                }
                else
                {
                    QlmService service = HolderNode154.ConfigureWebService(this, webServiceUrl, HolderNode153.ComposeWebServiceString(this), enableSoapExtension);
                    // The enum is sent as its integer value on SOAP, while the REST caller
                    // receives the enum itself.
                    response = IllegalComputerEx2ResponseReader.GetResult(IllegalComputerEx2RequestFactory.IsIllegalComputerEx2(service, QlmWebServiceUtils.soapExtension, secureActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType)).results;
                }
            }
            catch (WebException e)
            {
                response = HolderNode182.HandleException(this, HolderNode181.GetFuncName(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            bool result = HolderNode180.ConvertResponseToItemKeyValueCollection(this, response, ref li, ref errorMessage);
            bool retVal = ((!result) || (LicenseStatusReader.GetStatusEx(li) == ReturnStatus.Error));
            return retVal;
        }

        /// <summary>
        /// Verifies if this computer is illegal. Illegal means the the license has already active computer assigned and count equal to the max count allowed
        /// </summary>  
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="computerID">computer id</param>
        /// <param name="computerName">computer name </param>
        /// <param name="qlmVersion">QLM Runtime version (1,2,3)</param>
        /// <param name="autoActivate">Auto activate</param>          
        /// <param name="response">Returned Response</param>
        /// <param name="computerType">Computer type</param>
        /// <param name="_applicationVersion">Application Version i.e 1.2.3.4</param> 
        /// <returns>true if the computer is illegal or the response could not be read</returns>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName,
                                     string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            response = string.Empty;
            HolderNode148.EnsureInitialized(this);
            HolderNode149.CheckUrl(this, webServiceUrl);
            try
            {
                string secureActivationKey = PayloadEncryptor.EncryptWithSharedSecretKey(wsUtils, activationKey, EncryptionKeyProvider.EncryptSharedSecretKey(wsUtils), encryptionEncoding);

                // An empty or null argument falls back to the instance's applicationVersion field.
                string applicationVersion = StringChecks.IsNullOrEmpty(_applicationVersion) ? this.applicationVersion : _applicationVersion;

                // None means the caller left the type open, so the local machine's type is
                // detected. Any other value is sent unchanged as its integer value.
                bool isNone = (computerType == EComputerType.None);
                if (isNone)
                {
                    computerType = ComputerTypeResolver.GetComputerType(this);
                }

                bool isRestApiUrl = HolderNode150.IsRestApiUrl(this, webServiceUrl);
                if (isRestApiUrl)
                {
                    response = IllegalComputerEx3Caller.IsIllegalComputer(this, HolderNode151.RemoveAspWebServiceFromUrl(this, webServiceUrl), secureActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, applicationVersion);
                }
                else
                {
                    QlmService service = HolderNode154.ConfigureWebService(this, webServiceUrl, HolderNode153.ComposeWebServiceString(this), enableSoapExtension);
                    // The SOAP branch calls the Ex4 service operation for this Ex3 method; both
                    // transports receive the same computer type and application version.
                    response = IllegalComputerEx3ResponseReader.GetResult(IllegalComputerEx3RequestFactory.IsIllegalComputerEx4(service, QlmWebServiceUtils.soapExtension, secureActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, applicationVersion)).results;
                }
            }
            catch (WebException e)
            {
                response = HolderNode182.HandleException(this, HolderNode181.GetFuncName(), e, webServiceUrl);
            }

            ILicenseInfo li = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            bool result = HolderNode180.ConvertResponseToItemKeyValueCollection(this, response, ref li, ref errorMessage);
            bool retVal = ((!result) || (LicenseStatusReader.GetStatusEx(li) == ReturnStatus.Error));
            return retVal;
        }

        /// <summary>
        /// Gets dashboard information
        /// </summary>  
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="recentOrders">limit to latest recent orders</param>
        /// <param name="upcomingRenewals">limit to latest upcoming renewals</param>
        /// <returns>dashboard information</returns>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            // An empty string fills the caller's final argument. Neither dashboard method checks
            // the URL or initializes first; that is left to the caller.
            IDashboardInfo dashboard = DashboardInfoCaller.GetDashboardInfo(this, webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
            return dashboard;
        }

        /// <summary>
        /// Gets dashboard information
        /// </summary>  
        /// <param name="webServiceUrl">webservice url used to connect to the qlm server</param>
        /// <param name="recentOrders">limit to latest recent orders</param>
        /// <param name="upcomingRenewals">limit to latest upcoming renewals</param>
        /// <param name="filter">Filter</param>
        /// <returns>dashboard information</returns>
        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            // filter is passed through unchanged, and the trailing empty string matches the one in
            // GetDashboardInfo.
            IDashboardInfo dashboard = DashboardInfoExCaller.GetDashboardInfoEx(this, webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
            return dashboard;
        }
    }
}
