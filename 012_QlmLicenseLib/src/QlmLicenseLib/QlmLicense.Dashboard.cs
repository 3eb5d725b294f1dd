using System;
using System.Windows.Forms;
using System.Web;
using System.Net;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.ServiceModel;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {   
        #region IQlmLicense Members

        /// <summary>
        /// Illegal computer analysis
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>
        /// <param name="activationKey">The application activation key</param>
        /// <param name="computerKey">The alphanumeric computer key specific to a client machine</param>
        /// <param name="computerID">The unique identifier for a client machine</param>
        /// <param name="computerName">The logical computer name</param>
        /// <param name="qlmVersion">Indicate what QLM Server version you are connecting to.</param> 
        /// <param name="response">The web server response</param>
        /// <returns>Returns true if a computer is deemed illegal</returns>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            // Initialization and URL configuration run outside the try, so any exception they
            // throw reaches the caller. Only WebException from the request itself is turned into a
            // response string.
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            bool connected;
            ILicenseInfo licenseInfo;
            string encryptedKey;
            string delimiter;
            bool processed;
            response = string.Empty;
            try
            {
                // The activation key is encrypted before any transport is chosen, so both the
                // direct request and the SOAP fallback send the same encrypted value.
                encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                // A reachable server gets the direct web request. Otherwise the SOAP client is
                // used, so both branches must send the same arguments to get the same answer.
                connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    response = ComputerKeyRequester.IsIllegalComputer(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerKey, computerID,
                    computerName, qlmVersion);
                }
                else
                {
                    QlmService svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ResponseDecoder.GetResult(RequestBuilder2.IsIllegalComputer(svc, QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID,
                    computerName, qlmVersion)).results;
                }
            }
            catch (WebException we)
            {
                // The handler turns the exception into a response string, so the parsing below
                // runs on it like any server reply and normally leads to an illegal verdict.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
            }
            //Verify if server is working fine and was not tempered with.
            licenseInfo = LicenseInfoFactory.NewLicenseInfo();
            delimiter = string.Empty;
            // An empty, malformed or failing response cannot be processed, and that alone makes
            // the machine count as illegal. Unreachable servers and parse errors therefore never
            // read as legal.
            processed = LicenseResponseParser.ProcessServerResponse(this, response, ref licenseInfo, ref delimiter);
            if (!processed)
            {
                return true;
            }
            // Only an Error status counts as illegal. Every other status the parser sets reads as
            // legal.
            return (licenseInfo.Status == ReturnStatus.Error ? true : false);
        }


        /// <summary>
        /// Illegal Computer Analysis
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>
        /// <param name="activationKey">The application activation key</param>
        /// <param name="computerKey">The alphanumeric computer key specific to a client machine</param>
        /// <param name="computerID">The unique identifier for a client machine</param>
        /// <param name="computerName">The logical computer name</param>
        /// <param name="qlmVersion">Indicate what QLM Server version you are connecting to.</param>
        /// <param name="autoActivate">If computer key and id do not match, this will atirempt to change the computer key to match the id.</param>
        /// <param name="response">The web server response</param>
        /// <returns>Returns true if a computer is deemed illegal</returns>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            bool connected;
            ILicenseInfo licenseInfo;
            string encryptedKey;
            string delimiter;
            bool processed;
            response = string.Empty;
            try
            {
                // Same flow as IsIllegalComputer, with autoActivate passed through on both the
                // direct and the SOAP path.
                encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    response = AutoActivateRequester.IsIllegalComputerEx(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerKey, computerID,
                    computerName, qlmVersion, autoActivate);
                }
                else
                {
                    QlmService svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ResponseDecoderEx.GetResult(RequestBuilderEx.IsIllegalComputerEx(svc, QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID,
                    computerName, qlmVersion, autoActivate)).results;
                }
            }
            catch (WebException we)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
            }

            //Verify if server is working fine and was not tempered with.
            licenseInfo = LicenseInfoFactory.NewLicenseInfo();
            delimiter = string.Empty;
            processed = LicenseResponseParser.ProcessServerResponse(this, response, ref licenseInfo, ref delimiter);
            if (!processed)
            {
                return true;
            }
            return (licenseInfo.Status == ReturnStatus.Error ? true : false);
        }


        /// <summary>
        /// Illegal Computer Analysis
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>
        /// <param name="activationKey">The application activation key</param>
        /// <param name="computerKey">The alphanumeric computer key specific to a client machine</param>
        /// <param name="computerID">The unique identifier for a client machine</param>
        /// <param name="computerName">The logical computer name</param>
        /// <param name="qlmVersion">Indicate what QLM Server version you are connecting to.</param>
        /// <param name="autoActivate">If computer key and id do not match, this will atirempt to change the computer key to match the id.</param>
        /// <param name="computerType">The intended use for this device.</param>
        /// <param name="response">The web server response</param>
        /// <returns>Returns true if a computer is deemed illegal</returns>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            bool connected;
            ILicenseInfo licenseInfo;
            string encryptedKey;
            string delimiter;
            bool processed;
            response = string.Empty;
            try
            {
                // Same flow as IsIllegalComputerEx, with the computer type added. The direct
                // requester takes the enum, while the SOAP call takes its integer value.
                encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    response = ComputerTypeRequester.IsIllegalComputerEx2(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerKey, computerID,
                    computerName, qlmVersion, autoActivate, computerType);
                }
                else
                {
                    QlmService svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ResponseDecoderEx2.GetResult(RequestBuilderEx2.IsIllegalComputerEx2(svc, QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID,
                    computerName, qlmVersion, autoActivate, (int)computerType)).results;
                }
            }
            catch (WebException we)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
            }

            //Verify if server is working fine and was not tempered with.
            licenseInfo = LicenseInfoFactory.NewLicenseInfo();
            delimiter = string.Empty;
            processed = LicenseResponseParser.ProcessServerResponse(this, response, ref licenseInfo, ref delimiter);
            if (!processed)
            {
                return true;
            }
            return (licenseInfo.Status == ReturnStatus.Error ? true : false);
        }

        /// <summary>
        /// Illegal Computer Analysis
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>
        /// <param name="activationKey">The application activation key</param>
        /// <param name="computerKey">The alphanumeric computer key specific to a client machine</param>
        /// <param name="computerID">The unique identifier for a client machine</param>
        /// <param name="computerName">The logical computer name</param>
        /// <param name="qlmVersion">Indicate what QLM Server version you are connecting to.</param>
        /// <param name="autoActivate">If computer key and id do not match, this will atirempt to change the computer key to match the id.</param>
        /// <param name="computerType">The intended use for this device.</param>
        /// <param name="_applicationVersion">Pass in the application version to analyze. Pass in empty string if you have set the version using the Initialize function.</param>
        /// <param name="response">The web server response</param>
        /// <returns>Returns true if a computer is deemed illegal</returns>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            bool connected;
            ILicenseInfo licenseInfo;
            string encryptedKey;
            string currentVersion;
            string delimiter;
            bool processed;
            response = string.Empty;
            try
            {
                encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                // A null or empty argument falls back to the version stored on this instance. For
                // example, passing "" uses applicationVersion, while passing "2.1" sends "2.1"
                // regardless of the stored value.
                currentVersion = (!String.IsNullOrEmpty(_applicationVersion) ? _applicationVersion : applicationVersion);

                // None is replaced by the detected type before sending, so the server never
                // receives None from this method.
                if (computerType == EComputerType.None)
                {
                    computerType = ComputerTypeDetector.GetComputerType(this);
                }

                // The version and type are settled before the connection check, so both transports
                // send identical values.
                connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    response = ApplicationVersionRequester.IsIllegalComputerEx3(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerKey, computerID,
                    computerName, qlmVersion, autoActivate, (int)computerType, currentVersion);
                }
                else
                {
                    QlmService svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ResponseDecoderEx3.GetResult(RequestBuilderEx3.IsIllegalComputerEx3(svc, QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID,
                    computerName, qlmVersion, autoActivate, (int)computerType, currentVersion)).results;
                }
            }
            catch (WebException we)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
            }

            //Verify if server is working fine and was not tempered with.
            licenseInfo = LicenseInfoFactory.NewLicenseInfo();
            delimiter = string.Empty;
            processed = LicenseResponseParser.ProcessServerResponse(this, response, ref licenseInfo, ref delimiter);
            if (!processed)
            {
                // As in the other overloads, a response that cannot be processed is reported as an
                // illegal machine.
                return true;
            }
            return (licenseInfo.Status == ReturnStatus.Error ? true : false);
        }

        /// <summary>
        /// Returns dashboard information about downloads, orders an upgrades.
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>        
        /// <param name="recentOrders">Indicate the number of orders to return.</param> 
        /// <param name="upcomingRenewals">Indicate the number of upcoming renewals to return.</param>
        /// <returns>An object containing dashboard information.</returns>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, Int32 recentOrders, Int32 upcomingRenewals)
        {
            IDashboardInfo dashboardInfo;
            // Forwards with an empty filter argument, leaving the request to the factory.
            dashboardInfo = DashboardInfoFactory.GetDashboardInfo(this, webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
            return dashboardInfo;
        }


        /// <summary>
        /// Returns dashboard information about downloads, orders an upgrades.
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>        
        /// <param name="recentOrders">Indicate the number of orders to return.</param>  
        /// <param name="upcomingRenewals">Indicate the number of upcoming renewals to return.</param>
        /// <param name="filter">A JSON string containing a filter and query options. See SAMPLEFILTER.json file in the VERSION\ClientAPI folder as an example. Not using a filter, just pass in the empty string.</param>
        /// <returns>An object containing dashboard information.</returns>
        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, Int32 recentOrders, Int32 upcomingRenewals, string filter)
        {
            IDashboardInfo dashboardInfo;
            // Forwards with an empty affiliate ID argument.
            dashboardInfo = DashboardInfoFactoryEx.GetDashboardInfoEx(this, webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
            return dashboardInfo;
        }

        /// <summary>
        /// Returns dashboard information about downloads, orders an upgrades.
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>        
        /// <param name="recentOrders">Indicate the number of orders to return.</param>  
        /// <param name="upcomingRenewals">Indicate the number of upcoming renewals to return.</param>
        /// <param name="filter">A JSON string containing a filter and query options. See SAMPLEFILTER.json file in the VERSION\ClientAPI folder as an example. Not using a filter, just pass in the empty string.</param>
        /// <param name="affiliateID">Pass in the affiliate ID associated with your account. This is located under your account profile.</param>
        /// <returns>An object containing dashboard information.</returns>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, Int32 recentOrders, Int32 upcomingRenewals, string filter, string affiliateID)
        {
            // These run outside the try, so their exceptions reach the caller instead of producing
            // an empty dashboard.
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string formatedJson = string.Empty;
            // svc is declared outside the inner try so the catch blocks can reuse the same client
            // for the older call.
            QlmService svc = null;
            IDashboardInfo dashboardInfo;
            string result = string.Empty;
            try
            {
                // The filter is encrypted with the admin key, whereas activation keys elsewhere
                // use the encoding key. A server that decrypts with the other key would not read
                // the filter.
                formatedJson = InstanceHolder381.Encrypt(wsUtils, filter, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);
                bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    result = DashboardInfoRequester.GetDashboardInfoEx2(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), formatedJson, recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    // All fallback attempts below share this one client instance.
                    svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    try
                    {
                        QlmAspService.GetDashboardInfoExResponse res = DashboardInfoResponseDecoder.GetResult(DashboardInfoRequestBuilder.GetDashboardInfoEx2(svc, QlmWebServiceUtils.soapExtension,
                            formatedJson, recentOrders, upcomingRenewals, affiliateID));
                        result = res.result;

                        // When the newer SOAP call answers with this marker string, the older call
                        // is made instead. It sends an encrypted empty filter and no affiliate ID,
                        // so a filtered request can come back unfiltered rather than failing.
                        if (SelfHolder310.Matches(result, StringTable.Resolve(87447)))
                        {
                            // Any failure of the fallback is swallowed, and result keeps the
                            // marker string from the newer call.
                            try
                            {
                                // This fallback encrypts with the encoding key, not the admin key
                                // used for the filter earlier, so the two requests are built
                                // differently.
                                formatedJson = InstanceHolder381.Encrypt(wsUtils, string.Empty, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                                result = DashboardResponseDecoder.GetResult(DashboardRequestBuilder.GetDashboardInfoEx(svc, QlmWebServiceUtils.soapExtension, formatedJson, recentOrders, upcomingRenewals)).result;
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (AggregateException ex)
                    {                    
                        // Only an AggregateException with this exact HResult is retried with the
                        // older call. Any other HResult is swallowed here, so result stays as
                        // whatever was assigned before the throw, usually the empty string, and
                        // the parser receives that.
                        if (ExceptionHelper.GetHResult(ex) == -2146233088)
                        {                        
                            result = DashboardResponseDecoder.GetResult(DashboardRequestBuilder.GetDashboardInfoEx(svc, QlmWebServiceUtils.soapExtension, formatedJson, recentOrders, upcomingRenewals)).result;
                        }
                    }
                    catch (FaultException<QlmAspService.GetDashboardInfoExRequest>) //Old service implementation
                    {
                        // The fault is treated as a sign that the service only offers the older
                        // call, so the request is repeated without the affiliate ID. Its failure
                        // is swallowed and result stays empty.
                        try
                        {   
                            // formatedJson still holds the admin-key-encrypted filter here, unlike
                            // the marker-string fallback above.
                            result = DashboardResponseDecoder.GetResult(DashboardRequestBuilder.GetDashboardInfoEx(svc, QlmWebServiceUtils.soapExtension, formatedJson, recentOrders, upcomingRenewals)).result;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (WebException we)
            {
                // On a WebException, the handler's text is parsed as if it were dashboard data.
                result = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
            }            
            dashboardInfo = new DashboardInfo();
            string delimiter = string.Empty;
            // Parsing runs even after a swallowed failure, so callers get a DashboardInfo built
            // from an empty or error string rather than an exception.
            DashboardInfoWriter.Parse(dashboardInfo, result, ref delimiter);
            return dashboardInfo;            
        }

        /// <summary>
        /// Gets more extensive license information for specific clients.
        /// </summary>
        /// <param name="webServiceUrl">The PHP web service url. The PHP files are located in the VERSION\Server\Api folder.</param>
        /// <param name="activationKey">The application activation key</param>
        /// <param name="computerKey">The alphanumeric computer key specific to a client machine</param>
        /// <param name="computerID">The unique identifier for a client machine</param>
        /// <returns></returns>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            // The object is created first so that the catch blocks can mark it unverified before
            // parsing.
            DashboardLicenseInfo dashboardInfo = new DashboardLicenseInfo();

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string response = string.Empty;
            try
            {
                // Any exception type is caught below, unlike the illegal-computer checks, so this
                // method never throws from the request stage.
                string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    response = DashboardLicenseRequester.GetDashboardLicenseInfoEx(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerKey, computerID);
                }
                else
                {
                    QlmService svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = DashboardLicenseResponseDecoder.GetResult(DashboardLicenseRequestBuilder.GetDashboardLicenseInfoEx(svc, QlmWebServiceUtils.soapExtension, encryptedKey, computerKey, computerID)).result;
                }
            }
            catch (WebException we)
            {
                // The handler's text is still parsed below, but verified has already been set to
                // false, and the parser may or may not overwrite it.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), we, webServiceUrl);
                dashboardInfo.verified = false;
            }
            catch (Exception)
            {
                // For non-web failures, response stays empty and the parser runs on the empty
                // string.
                dashboardInfo.verified = false;
            }
            string delimiter = string.Empty;
            // Parsing runs in every case, including after failures, so callers must check verified
            // rather than expect an exception.
            DashboardLicenseInfoWriter.Parse(dashboardInfo, response, ref delimiter);
            return dashboardInfo;
        }

        /// <summary>
        /// Sends one event to the server. The return value is always true, even when a WebException
        /// was swallowed, so it does not report delivery. Other exception types propagate.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
        {
            try
            {
                // Only the source is encrypted, with the admin key. The category and details are
                // sent as given.
                string encryptedSource = InstanceHolder381.Encrypt(wsUtils, source, AdminKeyReader.ReadKey(wsUtils), encryptionEncoding);

                bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);

                if (connected)
                {
                    // The direct path passes the event type as an integer, while the SOAP path
                    // casts it to the service's own enum. Both depend on the two enums sharing
                    // numeric values.
                    ConsentEventLogger.RemoteLogEvent(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedSource, eventID,
                        (int)type, category, details);
                }
                else
                {
                    QlmService svc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The response is decoded but not inspected, so a server-side rejection still
                    // returns true.
                    QlmAspService.RemoteLogEventResponse res = LogEventResponseDecoder.GetResult(LogEventRequestBuilder.RemoteLogEvent(svc, QlmWebServiceUtils.soapExtension, encryptedSource, eventID,
                         (QlmAspService.QlmEventType)type, category, details));
                }
            }
            catch (WebException)
            {
            }
            return true;
        }


        #endregion
    }
}
