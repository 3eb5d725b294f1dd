using QlmLicenseLib.QlmWebService;
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// ActiveX interface to the QLM.NET server
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the maintenance plan renewal date for a particular computer key
        /// </summary>
        /// <param name="webServiceUrl">Full path to the QLM.NET web service</param>
        /// <param name="computerKey">Computer key to check</param>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            DateTime results = DateTime.MinValue;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // Computer-key lookups encrypt with the communication key. Calls that change dates
                // or subscriptions use the admin key instead.
                string encryptedComputerKey = wsUtils.ProtectArgument(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The extension fills results by ref. If it leaves it untouched,
                    // DateTime.MinValue is returned and the caller cannot tell that apart from a
                    // failed call.
                    QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDateByComputerKey(this, GetWebServiceUrl(webServiceUrl), encryptedComputerKey, ref results);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    var requestBody = new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, encryptedComputerKey);
                    QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse proxy = qlmService.GetMaintenancePlanRenewalDateByComputerKeyAsync(requestBody).Result;
                    var resultstring = proxy.response;
                    // Only the date is returned; the response text is read but not used.
                    results = proxy.maintenanceRenewalDate;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The error response is discarded, so a connection failure also yields
                // DateTime.MinValue.
                ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return results;
        }

        /// <summary>
        /// Sets the maintenance plan renewal date for a particular activation key
        /// </summary>
        /// <param name="webServiceUrl">Full path to the QLM.NET web service</param>
        /// <param name="activationKey">Activation key to update</param>
        /// <param name="errorMessage">Returns an error message if the method fails</param>
        /// <returns>True if successful</returns>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey,
             DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            //initialize
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string results = string.Empty;

            try
            {
                // Renewal-date updates require the admin key, so a client holding only the
                // communication key cannot change dates.
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    results = QlmLicenseWebServiceExtensions.SetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, maintenancePlanRenewalDate);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    results = qlmService.SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, maintenancePlanRenewalDate).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The constructed error text goes through ParseResults, so connection failures
                // reach the caller as false with errorMessage set.
                results = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            //parse results
            ILicenseInfo licenseInfo = new LicenseInfo();
            // The message local is unused; parse errors are written to errorMessage.
            string message = string.Empty;
            if (ParseResults(results, ref licenseInfo, ref errorMessage))
            {
                //Successfully parsed results
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Renews a subscription
        /// </summary>
        /// <param name="webServiceUrl">Full path to the QLM.NET web service</param>
        /// <param name="activationKey">Activation key to update</param>
        /// <param name="errorMessage">Returns an error message if the method fails</param>
        /// <returns>True if successful</returns>
        public bool RenewSubscription(string webServiceUrl, string activationKey,
            DateTime expiryDate, out string errorMessage)
        {
            // Passing -1, false and an empty string asks the server to change only the expiry
            // date, leaving quantity, floating and product properties as they are.
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Renews a subscription
        /// </summary>
        /// <param name="webServiceUrl">Full path to the QLM.NET web service</param>
        /// <param name="activationKey">Activation key to update</param>   
        /// <param name="expiryDate">New expiration date</param>
        /// <param name="quantity">System will attempt to update this value. Default has no affect on the quantity</param>
        /// <param name="floating">System will attempt to update this value. Default has no affect on the floating property</param>
        /// <param name="productProperties">System will attempt to update these values. Default has not affect on the production properties</param>
        /// <param name="errorMessage">Returns an error message if the method fails</param>
        /// <returns>True if successful</returns>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey,
             DateTime expiryDate, int quantity, bool floating, string productProperties,
             out string errorMessage)
        {
            //initialize
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            // Stays empty if a non-matching AggregateException is swallowed below, which
            // ParseResults then reports as a failure.
            string results = string.Empty;

            try
            {
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Version is passed only to the Ex2 operation; the older Ex fallback below has
                    // no parameter for it.
                    results = QlmLicenseWebServiceExtensions.RenewSubscriptionEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, expiryDate, quantity, floating, productProperties, Version);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    //Note the 'Ex2' method requires a WSDL refresh after an upgrade to QLM.NET 9.2
                    try
                    {
                        results = qlmService.RenewSubscriptionEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, expiryDate, quantity, floating, productProperties, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // When the async proxy throws an AggregateException carrying this HRESULT,
                        // the older server has no RenewSubscriptionEx2 operation, so the call is
                        // retried through RenewSubscriptionEx without the Version argument. Any
                        // other AggregateException is swallowed here and leaves results empty,
                        // which ParseResults then reports as a failure.
                        if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == -2146233088) // Method does not exist
                        {
                            results = qlmService.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, expiryDate, quantity, floating, productProperties).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                results = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;
            if (ParseResults(results, ref licenseInfo, ref errorMessage))
            {
                //Successfully parsed results
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///  Renews a maintanance plan
        /// </summary>
        /// <param name="activationKey">Activation key to update</param>   
        /// <param name="renewalDate">Maintenance plan renewal date</param>
        /// <param name="errorMessage">Returns an error message if the method fails</param>
        /// <returns>True if successful</returns>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey,
           DateTime renewalDate, out string errorMessage)
        {
            //initialize
            errorMessage = string.Empty;
            bool results = false;
            string resultsResponse = string.Empty;

            try
            {
                // The URL is resolved once up front, so UseNetCoreServer and GetService both see
                // the resolved form. The other methods pass the raw URL to UseNetCoreServer and
                // resolve it only for the extension call.
                webServiceUrl = GetWebServiceUrl(webServiceUrl);
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    resultsResponse = QlmLicenseWebServiceExtensions.RenewMaintenancePlanEx(this, webServiceUrl, encryptedActivationKey, renewalDate);
                }
                else
                {
                    // This method uses GetService with the lower-case guid and skips
                    // DisplayNagDialog and CheckProfessionalApi, unlike the other methods that
                    // build a QlmService through CreateService.
                    resultsResponse = GetService(webServiceUrl, guid).RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, renewalDate).Result.response;
                }

                // Passing null here means only the success flag and errorMessage are taken from
                // ParseResults; no license info is kept.
                ILicenseInfo info = null;
                results = ParseResults(resultsResponse, ref info, ref errorMessage);
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = ConstructErrorResponse("RenewMaintenancePlanEx", ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                errorMessage = BuildErrorXml("RenewMaintenancePlanEx", ex, webServiceUrl);
            }

            return results;
        }

        /// <summary>
        /// Checks if a computer is illegal (no license / expired license)
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="activationKey">Unique identifying string for license. Can be the product serial number or a user name</param>
        /// <param name="computerKey">Unique identifying string for computer</param>
        /// <param name="response">Response of operation. Valid information is returned on success or Failed.</param>
        /// <returns>True if computer is illegal (no valid license), else returns false</returns>
        public bool IsIllegalComputer(string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            ILicenseInfo info;
            string message;
            try
            {
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // The detected computer type is discarded here; this overload sends no computer
                // type to the server.
                DetermineComputerType();

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputer(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            info = new LicenseInfo();
            message = string.Empty;
            if (ParseResults(response, ref info, ref message))
            {
                //Successfully parsed results
                if (info.Status == ReturnStatus.Error) return true;
                else return false;
            }
            else
            {
                //Return value is always TRUE when there is issues with the ParseResults(so the user will not be auto-patched by suspecting a virus).               
                return true;
            }
        }

        /// <summary>
        /// Checks if a computer is illegal (no license / expired license)
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="activationKey">Unique identifying string for license. Can be the product serial number or a user name</param>
        /// <param name="computerKey">Unique identifying string for computer</param>
        /// <param name="response">Response of operation. Valid information is returned on success or Failed.</param>
        /// <returns>True if computer is illegal (no valid license), else returns false</returns>
        public bool IsIllegalComputerEx(string webServiceUrl,
             string activationKey,
             string computerKey,
             string computerID,
             string computerName,
             string qlmVersion,
             bool autoActivate,
             out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            ILicenseInfo info;
            string message;
            try
            {
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion,
                                 autoActivate).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            info = new LicenseInfo();
            message = string.Empty;
            if (ParseResults(response, ref info, ref message))
            {
                //Successfully parsed results
                if (info.Status == ReturnStatus.Error) return true;
                else return false;
            }
            else
            {
                //Return value is always TRUE when there is issues with the ParseResults(so the user will not be auto-patched by suspecting a virus).               
                return true;
            }
        }

        /// <summary>
        /// Checks if a computer is illegal (no license / expired license)
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="activationKey">Unique identifying string for license. Can be the product serial number or a user name</param>
        /// <param name="computerKey">Unique identifying string for computer</param>
        /// <param name="computerType">Computer Type</param>	
        /// <param name="response">Response of operation. Valid information is returned on success or Failed.</param>
        /// <returns>True if computer is illegal (no valid license), else returns false</returns>
        public bool IsIllegalComputerEx2(string webServiceUrl,
             string activationKey,
             string computerKey,
             string computerID,
             string computerName,
             string qlmVersion,
             bool autoActivate,
             EComputerType computerType,
             out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            ILicenseInfo info;
            string message;
            try
            {
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion,
                                                                                 autoActivate, computerType);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsIllegalComputerEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion,
                                                                                autoActivate, (int)computerType).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            info = new LicenseInfo();
            message = string.Empty;
            if (ParseResults(response, ref info, ref message))
            {
                //Successfully parsed results
                if (info.Status == ReturnStatus.Error) return true;
                else return false;
            }
            else
            {
                //Return value is always TRUE when there is issues with the ParseResults(so the user will not be auto-patched by suspecting a virus).               
                return true;
            }
        }

        public bool IsIllegalComputerEx3(string webServiceUrl,
                                        string activationKey,
                                        string computerKey,
                                        string computerID,
                                        string computerName,
                                        string qlmVersion,
                                        bool autoActivate,
                                        EComputerType computerType,
                                        string _applicationVersion,
                                        out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            ILicenseInfo info;
            string message;
            try
            {
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // An empty or null argument falls back to the instance's applicationVersion field.
                string useApplicationVersion = string.IsNullOrEmpty(_applicationVersion) ? applicationVersion : _applicationVersion;
                // ctUnknown is replaced by the detected type before sending, so the server never
                // receives ctUnknown from this overload.
                if (computerType == EComputerType.ctUnknown)
                {
                    computerType = DetermineComputerType();
                }

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx3(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, 
                                                                                autoActivate, (int)computerType, useApplicationVersion);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsIllegalComputerEx3Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion,
                                                  autoActivate, (int)computerType, useApplicationVersion).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            info = new LicenseInfo();
            message = string.Empty;
            if (ParseResults(response, ref info, ref message))
            {
                //Successfully parsed results
                if (info.Status == ReturnStatus.Error) return true;
                else return false;
            }
            else
            {
                //Return value is always TRUE when there is issues with the ParseResults(so the user will not be auto-patched by suspecting a virus).               
                return true;
            }
        }

        /// <summary>
        /// Gets dashboard info
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="recentOrders">The number of recent orders</param>
        /// <param name="upcomingRenewals">The number of upcoming renewals</param>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl,
            int recentOrders, int upcomingRenewals)
        {
            return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        /// <summary>
        /// Gets dashboard info
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="recentOrders">The number of recent orders</param>
        /// <param name="upcomingRenewals">The number of upcoming renewals</param>
        /// <param name="filter">Extra XML elements to apply as an AND filter. Must be encrypted with (WebService.CommunicationEncryptionKey)! e.g. encrypt("<ActivationKey>ABC123-ABC123-ABC123-ABC123</ActivationKey><LicenseStatus>Active</LicenseStatus>", WebService.CommunicationEncryptionKey)</param>
        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl,
            int recentOrders, int upcomingRenewals, string filter)
        {
            return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }

        /// <summary>
        /// Gets dashboard info
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="recentOrders">The number of recent orders</param>
        /// <param name="upcomingRenewals">The number of upcoming renewals</param>
        /// <param name="filter">Extra XML elements to apply as an AND filter. Must be encrypted with (WebService.CommunicationEncryptionKey)! e.g. encrypt("<ActivationKey>ABC123-ABC123-ABC123-ABC123</ActivationKey><LicenseStatus>Active</LicenseStatus>", WebService.CommunicationEncryptionKey)</param>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl,
             int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string results = string.Empty;
            try
            {
                // The filter is expected to be encrypted already with the communication key. It is
                // wrapped again here with the admin key.
                string encryptedFilter = wsUtils.ProtectArgument(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    results = QlmLicenseWebServiceExtensions.GetDashboardInfoEx(this, GetWebServiceUrl(webServiceUrl), encryptedFilter, recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    //Note the 'Ex' method requires a WSDL refresh after an upgrade to QLM.NET 8.9.5
                    try
                    {
                        results = qlmService.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals, affiliateID).Result.result;
                        // A server that cannot decrypt the admin-encrypted filter answers with
                        // this text rather than throwing. The retry re-encrypts an empty filter
                        // with the communication key and calls the older GetDashboardInfo, so the
                        // caller's filter and affiliateID are dropped on this path.
                        if (results.Contains("Failed to decrypt data"))
                        {
                            //In case an update to QLM.NET 8.8.5 requires a WSDL refresh
                            try
                            {
                                encryptedFilter = wsUtils.ProtectArgument(string.Empty, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                                results = qlmService.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                            }
                            catch { };
                        }
                    }
                    catch (AggregateException ex)
                    {
                        // This HRESULT marks a server without the GetDashboardInfoEx operation.
                        // The fallback reuses encryptedFilter as it was built with the admin key,
                        // unlike the retry above, which rebuilds it with the communication key.
                        // Other AggregateExceptions are swallowed and leave results empty.
                        if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == -2146233088) // Method does not exist
                        {
                            results = qlmService.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                        }
                    }
                    catch (System.ServiceModel.FaultException<QlmAspService.GetDashboardInfoExRequest>)
                    {
                        try
                        {
                            results = qlmService.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                        }
                        catch { };
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                results = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            //Parse results
            DashboardInfo info = new DashboardInfo();
            string message = string.Empty;
            ((IDashboardInfo)info).ParseResults(results, ref message);
            return info;
        }

        /// <summary>
        /// Gets dashboard license info
        /// </summary>
        /// <param name="webServiceUrl">Network address to QLM.NET web service. Can be a local Url (http://localhost/QLM/Web/QlmService) 
        /// or a remote Url (http://myserver.net/QLM/Web/QlmService)
        /// This parameter must at a minimum contain LOCALHOST, COMPUTERNAME or HTTP
        /// </param>
        /// <param name="activationKey">Unique identifying string for license. Can be the product serial number or a user name</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="computerID">Computer ID</param>
        /// <returns>License information</returns>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl,
             string activationKey, string computerKey,
                          string computerID)
        {
            DashboardLicenseInfo results = new DashboardLicenseInfo();
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);

            string response = string.Empty;
            try
            {
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetDashboardLicenseInfo(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.GetDashboardLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
                // InternetConnection is cleared on any failure so callers can tell "no server
                // reply" apart from a license status. The empty or error response is still parsed
                // below.
                results.InternetConnection = false;
            }
            catch (Exception)
            {
                //Other types of exceptions (such as Type Mismatch).
                results.InternetConnection = false;
            }

            //Parse results
            string message = string.Empty;
            results.ParseLicenseInfo(response, ref message);
            return results;
        }

        /// <summary>
        /// Logging is best effort: the method always returns true, and WebExceptions are swallowed.
        /// Other exceptions still propagate.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type,
            string category, string details)
        {
            try
            {
                string encryptedSource = wsUtils.ProtectArgument(source, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.RemoteLogEvent(this, GetWebServiceUrl(webServiceUrl), encryptedSource, eventID, (int)type, category, details);
                }
                else
                {
                    QlmService qlmService = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    // Wait blocks until the remote log call completes. Failures other than
                    // WebException surface as an AggregateException.
                    qlmService.RemoteLogEventAsync(QlmWebServiceUtils.soapExtension, encryptedSource, eventID, (QlmAspService.QlmEventType)type, category, details).Wait();
                }
            }
            catch (System.Net.WebException)
            {
                //can't log to remote QLM server
            }
            return true;
        }

        /// <summary>
        /// Parses the results of a QLM.NET ActiveX method.
        /// </summary>
        /// <param name="results">The results from a QLM.NET ActiveX method. Specifically, 
        /// the results returned from IsIllegalComputerEx, GetDashboardLicenseInfo,
        /// IsIllegalComputer, RemoteLogEvent methods.</param>
        /// <param name="licenseInfo">If successful, contains </param>
        /// <param name="message">Variant that accepts a message</param>
        /// <returns>True if results were parsed correctly, otherwise false</returns>
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            // Because licenseInfo is passed by value, a replacement object assigned inside
            // ParseResults is not seen by the caller; only changes made to the passed instance
            // are.
            return ParseResults(results, ref licenseInfo, ref message);
        }

        /// <summary>
        /// Parses the results of a QLM.NET ActiveX method.
        /// </summary>
        /// <param name="results">The results from a QLM.NET ActiveX method. Specifically, 
        /// the results returned from IsIllegalComputerEx, GetDashboardLicenseInfo,
        /// IsIllegalComputer, RemoteLogEvent methods.</param>
        /// <param name="message">Variant that accepts a message</param>
        /// <returns>The parsed license information</returns>
        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            // A fresh LicenseInfo is returned even when parsing fails, so callers must check
            // message or the status fields to tell success apart.
            ILicenseInfo licenseInfo = new LicenseInfo();
            ParseResults(results, ref licenseInfo, ref message);
            return licenseInfo;
        }
    }
}
