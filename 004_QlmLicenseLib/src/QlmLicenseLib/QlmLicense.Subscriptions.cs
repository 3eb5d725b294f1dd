using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using QlmAspService;

using System.Security.Principal;
using System.Net;

namespace QlmLicenseLib
{
	/// <summary>
	/// Provides access to common functions that can be used to communicate
	/// with one or more License Manager web services.
	/// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Public Methods

		/// <summary>
		///	Gets the date that the maintence plan is renewed/expired for an activation determined by the computer key.
		/// </summary>
		/// <param name="webServiceUrl">URL of the License Manager web service. The application will
		/// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
		/// omitted by the caller.
		/// 
		/// You can also specify the hot backup server by appending a comma then service url at the end of the url.
		/// </param>
		/// <param name="computerKey">Hashed computer key for the local computer</param>
		/// <returns>Returns the date that the maintence plan is renewed/expired if successful, DateTime.MinValue otherwise.</returns>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
		{
            // DateTime.MinValue is the failure value. It is returned unchanged when the call fails
            // with a WebException or the HTTP extension leaves it untouched.
            DateTime dateRenewal = DateTime.MinValue;

            DisplayNagDialog();

            // This receives the caller's raw URL, possibly with a comma-separated backup server.
            // GetWebServiceUrl is applied only when the HTTP branch builds its call.
            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            try
            {
                // Read-only lookups encrypt with the communication key. Calls that change an
                // activation use the admin key instead.
                string encryptedComuterKey = wsUtils.EncryptString(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                // UseNetCoreServer chooses between the newer HTTP server and the older SOAP
                // service. Both branches take the same encrypted key.
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDateByComputerKey(this, GetWebServiceUrl(webServiceUrl), encryptedComuterKey, ref dateRenewal);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);

                    var req = new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, encryptedComuterKey);
                    // .Result blocks the calling thread until the SOAP call completes. A failure
                    // inside the task surfaces as AggregateException, not as WebException.
                    var _res = service.GetMaintenancePlanRenewalDateByComputerKeyAsync(req).Result;
                    // Only the renewal date is used here; the SOAP response string is discarded.
                    _ = _res.response;

                    dateRenewal = _res.maintenanceRenewalDate;
                }
            }
            catch (WebException e)
            {
                // The error text is built but not returned. Callers see only DateTime.MinValue.
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            return dateRenewal;
        }

        /// <summary>
        /// Sets the maintenance renewal date of an activation.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key of the product being renewed. This activation key will encrypted before the call is made to the web service for security purposes.</param>
        /// <param name="maintenancePlanRenewalDate">Maintence End Date</param>
        /// <param name="errorMessage">An error messag explains why the method is unsuccessful  when it returns false</param>
        /// <returns>True if the renewal is set properly, false otherwise.</returns>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            errorMessage = String.Empty;

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            string response = String.Empty;

            try
            {
                // Setting a maintenance date needs the admin key, so a client without it cannot
                // make this call succeed.
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, maintenancePlanRenewalDate);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);

                    response = service.SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, maintenancePlanRenewalDate).Result.response;
                }
            }
            catch (WebException e)
            {
                // On a WebException, the built error text is fed to ParseResults, which reports it
                // through errorMessage and returns false.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;

            // Success depends only on ParseResults. licenseInfo is filled, but nothing outside
            // this method sees it.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return true;
            return false;
        }

        /// <summary>
        /// Extends the subscription renewal date of an activation.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key of the product being renewed. This activation key will encrypted before the call is made to the web service for security purposes.</param>
        /// <param name="expiryDate">Expiry Date</param>
        /// <param name="errorMessage">An error messag explains why the method is unsuccessful  when it returns false</param>
        /// <returns>True if the renewal is set properly, false otherwise.</returns>
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            // Quantity -1 means no limit. floating false sets the issuance policy to node locked,
            // and productProperties is empty.
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Extends the subscription renewal date of an activation.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key of the product being renewed. This activation key will encrypted before the call is made to the web service for security purposes.</param>
        /// <param name="expiryDate">Expiry Date</param>
        /// <param name="quantity">The number of concurrent instances(if the product is floating) or the number of users per computer (if the product is node locked) or -1 if no limit.</param>
        /// <param name="floating">If true, the issuance policy of the activation will be set to floating, otherwise the issuance policy will be set to node locked.</param>
        /// <param name="productProperties">Product-specific properties that are assigned to the activation.</param>
        /// <param name="errorMessage">An error messag explains why the method is unsuccessful  when it returns false</param>
        /// <returns>True if the renewal is set properly, false otherwise.</returns>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The HTTP path always uses the Ex2 operation with Version. Only the SOAP path
                    // has the older-server fallback.
                    response = QlmLicenseWebServiceExtensions.RenewSubscriptionEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, expiryDate, quantity, floating, productProperties, Version);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);

                    try
                    {
                        response = service.RenewSubscriptionEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, expiryDate, quantity, floating, productProperties, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Check if the error is because of an older server 
                        int hr = Marshal.GetHRForException(ex);
                        // The fallback fires only for this HRESULT. It retries the older
                        // RenewSubscriptionEx operation, which takes no Version argument. Any
                        // other AggregateException leaves response empty, and ParseResults then
                        // receives an empty string.
                        if (hr == unchecked((int)0x80131500))
                        {
                            response = service.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, expiryDate, quantity, floating, productProperties).Result.response;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            // An empty response, such as after an unmatched AggregateException, is handed to
            // ParseResults like any other.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string message = string.Empty;

            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return true;
            return false;
        }

        /// <summary>
        /// Extends the maintenance renewal date of an activation.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key of the product being renewed. This activation key will encrypted before the call is made to the web service for security purposes.</param>
        /// <param name="renewalDate">Renewal Date</param>
        /// <param name="errorMessage">An error message explains why the method is unsuccessful  when it returns false</param>
        /// <returns>True if the renewal is set properly, false otherwise.</returns>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
        {
            errorMessage = String.Empty;

            bool bRet = false;
            string response = String.Empty;

            try
            {
                // Unlike the sibling methods, this one resolves the URL up front.
                // UseNetCoreServer, GetQlmService and the error text all see the resolved URL. It
                // also skips DisplayNagDialog and SetWebServiceURLBasedOnTimezoneOffset.
                webServiceUrl = GetWebServiceUrl(webServiceUrl);
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.RenewMaintenancePlanEx(this, webServiceUrl, encryptedActivationKey, renewalDate);
                }
                else
                {
                    // Uses the two-argument GetQlmService with the guid field, not the GUID
                    // property plus enableSoapExtension used elsewhere in this class.
                    var service = GetQlmService(webServiceUrl, guid);

                    var _res = service.RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, renewalDate).Result;
                    response = _res.response;
                }

                // ParseResults receives a null ILicenseInfo here because only the success flag and
                // errorMessage are needed.
                ILicenseInfo licenseInfo = null;
                bRet = ParseResults(response, ref licenseInfo, ref errorMessage);
            }
            catch (System.Net.WebException e)
            {
                // Failures are reported through errorMessage only, and bRet stays false. The
                // generic catch below means no exception leaves this method.
                errorMessage = ConstructErrorResponse(RS.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
            catch (System.Exception ex)
            {
                errorMessage = ConstructExceptionResponse(RS.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected
            return bRet;
        }

        /// <summary>
        /// Sends a request to the server to get the appropriate response if 
        /// a computer is allowed to activate the license.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key for the product being guarded</param>
        /// <param name="computerKey">Hashed computer key for the local computer</param>
        /// <param name="computerID">Unencrypted retail computer ID for the local computer</param>
        /// <param name="computerName">Name of the local computer</param>
        /// <param name="qlmVersion">Any version number assigned by caller and stored in the transaction log.</param>
        /// <param name="response">XML-formatted object of type LicenseInfo, or error message if Status==ReturnSatus.Error.</param>
        /// <returns>True if computer is illegal (Status==ReturnStatus.Error)</returns>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            try
            {
                // The activation key is encrypted with the communication key. computerKey,
                // computerID and computerName travel unencrypted.
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                GetComputerType();

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputer(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;

            // A parsed response counts as illegal only when the server returned Status Error.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return (licenseInfo.Status == ReturnStatus.Error);
            // If the response cannot be parsed, including error text from a failed connection, the
            // computer is reported as illegal. A connection failure therefore never counts as
            // legal.
            return true;
        }

        /// <summary>
        /// Sends a request to the server to get the appropriate response if 
        /// a computer is allowed to activate the license.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key for the product being guarded</param>
        /// <param name="computerKey">Hashed computer key for the local computer</param>
        /// <param name="computerID">Unencrypted retail computer ID for the local computer</param>
        /// <param name="computerName">Name of the local computer</param>
        /// <param name="qlmVersion">Any version number assigned by caller and stored in the transaction log.</param>
        /// <param name="autoActivate">If false, the server auto activation setting of the issuance policy is bypassed. This allows the client to act as the master server of the flex group.</param>
        /// <param name="response">XML-formatted object of type LicenseInfo, or error message if Status==ReturnSatus.Error.</param>
        /// <returns>True if computer is illegal (Status==ReturnStatus.Error)</returns>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;

            // Same rule as IsIllegalComputer: unparseable responses count as illegal.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return (licenseInfo.Status == ReturnStatus.Error);
            return true;
        }

        /// <summary>
        /// Sends a request to the server to get the appropriate response if 
        /// a computer is allowed to activate the license.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key for the product being guarded</param>
        /// <param name="computerKey">Hashed computer key for the local computer</param>
        /// <param name="computerID">Unencrypted retail computer ID for the local computer</param>
        /// <param name="computerName">Name of the local computer</param>
        /// <param name="qlmVersion">Any version number assigned by caller and stored in the transaction log.</param>
        /// <param name="autoActivate">If false, the server auto activation setting of the issuance policy is bypassed. This allows the client to act as the master server of the flex group.</param>
        /// <param name="computerType">The type of computer.</param>
        /// <param name="response">XML-formatted object of type LicenseInfo, or error message if Status==ReturnSatus.Error.</param>
        /// <returns>True if computer is illegal (Status==ReturnStatus.Error)</returns>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx2(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);
                    // The SOAP contract takes the computer type as an int. Here EComputerType.Auto
                    // is sent as is and is not resolved locally, unlike in IsIllegalComputerEx3.
                    response = service.IsIllegalComputerEx2Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;

            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return (licenseInfo.Status == ReturnStatus.Error);
            return true;
        }

        /// <summary>
        /// Sends a request to the server to get the appropriate response if 
        /// a computer is allowed to activate the license.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key for the product being guarded</param>
        /// <param name="computerKey">Hashed computer key for the local computer</param>
        /// <param name="computerID">Unencrypted retail computer ID for the local computer</param>
        /// <param name="computerName">Name of the local computer</param>
        /// <param name="qlmVersion">Any version number assigned by caller and stored in the transaction log.</param>
        /// <param name="autoActivate">If false, the server auto activation setting of the issuance policy is bypassed. This allows the client to act as the master server of the flex group.</param>
        /// <param name="computerType">The type of computer.</param>
        /// <param name="_applicationVersion">The application version without any change. This is the raw application version.</param>
        /// <param name="response">XML-formatted object of type LicenseInfo, or error message if Status==ReturnSatus.Error.</param>
        /// <returns>True if computer is illegal (Status==ReturnStatus.Error)</returns>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // An empty or null _applicationVersion falls back to the applicationVersion field,
                // so the server always gets some version.
                string appVersion = String.IsNullOrEmpty(_applicationVersion) ? applicationVersion : _applicationVersion;

                // Auto is resolved on this machine before sending, so the server never receives
                // Auto from this method.
                if (computerType == EComputerType.Auto)
                    computerType = this.GetComputerType();

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The HTTP path also takes the computer type as an int, matching the SOAP
                    // contract.
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputerEx3(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, appVersion);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.IsIllegalComputerEx3Async(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, appVersion).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;

            if (ParseResults(response, ref licenseInfo, ref errorMessage))
                return (licenseInfo.Status == ReturnStatus.Error);
            return true;
        }

        #region Dashboard

        /// <summary>
        /// The procedure gathers some statistics on orders, licenses sold in the past year by week, 
        /// list of greatest renewals by value for the next X amount of days.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="recentOrders">The number of recent orders to be returned.</param>
        /// <param name="upcomingRenewals">The number of upcoming renewals to be returned.</param>
        /// <returns>XML-formatted object that contains of type DashboardInfo</returns>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            // Equivalent to GetDashboardInfoEx with no filter, which in turn uses no affiliate.
            return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        /// <summary>
        /// The procedure gathers some statistics on orders, licenses sold in the past year by week, 
        /// list of greatest renewals by value for the next X amount of days.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="recentOrders">The number of recent orders to be returned.</param>
        /// <param name="upcomingRenewals">The number of upcoming renewals to be returned.</param>
        /// <param name="filter">Id of the filter being applied. 1- Last Month, 3 - Last 3 Months, 6 - Last 6 Months, 12 - Last 12 Months</param>
        /// <returns>XML-formatted object that contains of type DashboardInfo</returns>
        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            // An empty affiliateID is passed through to the Ex2 request.
            return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }

        /// <summary>
        /// The procedure gathers some statistics on orders, licenses sold in the past year by week, 
        /// list of greatest renewals by value for the next X amount of days.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="recentOrders">The number of recent orders to be returned.</param>
        /// <param name="upcomingRenewals">The number of upcoming renewals to be returned.</param>
        /// <param name="filter">Id of the filter being applied. 1- Last Month, 3 - Last 3 Months, 6 - Last 6 Months, 12 - Last 12 Months</param>
        /// <param name="affiliateID">Id of the affiliate serving this request.</param>
        /// <returns>XML-formatted object that contains of type DashboardInfo</returns>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            string response = string.Empty;

            try
            {
                // The filter is encrypted with the admin key even when it is empty.
                string encryptedFilter = wsUtils.EncryptString(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetDashboardInfoEx(this, GetWebServiceUrl(webServiceUrl), encryptedFilter, recentOrders, upcomingRenewals, affiliateID);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);

                    try
                    {
                        response = service.GetDashboardInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals, affiliateID).Result.result;

                        // it doesn't support new methods. Call preceding methods.
                        if (response.Contains("<invalid response"))
                        {
                            try
                            {
                                encryptedFilter = wsUtils.EncryptString(string.Empty, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                                response = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                            }
                            catch { }
                        }
                    }
                    catch (AggregateException ex)
                    {
                        // Check if the error is because of an older server 
                        int hr = Marshal.GetHRForException(ex);
                        // Same HRESULT fallback as in RenewSubscriptionEx. Here encryptedFilter
                        // still holds the admin-key encryption of the caller's filter. Unlike the
                        // marker path, it is not replaced with an encrypted empty string.
                        if (hr == unchecked((int)0x80131500))
                        {
                            response = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                        }
                    }
                    catch (System.ServiceModel.FaultException<GetDashboardInfoExRequest>)
                    {
                        try
                        {
                            response = service.GetDashboardInfoAsync(QlmWebServiceUtils.soapExtension, encryptedFilter, recentOrders, upcomingRenewals).Result.result;
                        }
                        catch { }
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
#pragma warning restore CS0162 // Unreachable code detected

            // On any failure the returned DashboardInfo is whatever ParseResults leaves from its
            // defaults. Its parse message is discarded, so callers cannot tell an empty dashboard
            // from a failed call.
            DashboardInfo dashboardInfo = new DashboardInfo();
            string message = string.Empty;

            ((IDashboardInfo)dashboardInfo).ParseResults(response, ref message);

            return dashboardInfo;
        }

        /// <summary>
        /// The procedure gathers activation specific statistics on orders, licenses sold in the past year by week, 
        /// list of greatest renewals by value for the next X amount of days.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="activationKey">Activation key for the product being guarded</param>
        /// <param name="computerKey">Hashed computer key for the local computer</param>
        /// <param name="computerID">Unencrypted retail computer ID for the local computer</param>
        /// <returns>XML-formatted object that contains of type DashboardLicenseInfo</returns>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            // Created before the call so the catch blocks can mark InternetConnection false on the
            // same object that is returned.
            DashboardLicenseInfo dashboardLicenseInfo = new DashboardLicenseInfo();

            DisplayNagDialog();

            SetWebServiceURLBasedOnTimezoneOffset(webServiceUrl);

            string response = String.Empty;

            try
            {
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetDashboardLicenseInfo(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey, computerID);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.GetDashboardLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerKey, computerID).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                // The error text goes into response and is still passed to ParseLicenseInfo below.
                dashboardLicenseInfo.InternetConnection = false;
            }
            catch (Exception)
            {
                // For any other exception response stays empty, and ParseLicenseInfo receives an
                // empty string.
                dashboardLicenseInfo.InternetConnection = false;
            }
#pragma warning restore CS0162 // Unreachable code detected

            string message = string.Empty;
            // The parse message is discarded, so InternetConnection is the only failure signal
            // callers get.
            dashboardLicenseInfo.ParseLicenseInfo(response, ref message);

            return dashboardLicenseInfo;
        }
        #endregion Dashboard

        /// <summary>
        /// Logs an event to the event log of the specified server.
        /// </summary>
        /// <param name="webServiceUrl">URL of the License Manager web service. The application will
        /// automatically append "QlmLicenseWebService.asmx" to the URL path, therefore it may be
        /// omitted by the caller.
        /// 
        /// You can also specify the hot backup server by appending a comma then service url at the end of the url.
        /// </param>
        /// <param name="source">Event source name.</param>
        /// <param name="eventID">Numeric event identifier, you can use your own set of pre-defined IDs, or set it to zero.</param>
        /// <param name="type">Event type, you may select any of the types listed in the type QlmEventType.</param>
        /// <param name="category">Free form, the service does not require any pre-defined set of catogires.</param>
        /// <param name="details">Free form event details</param>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
        {
            try
            {
                // Only source is encrypted, with the admin key. category and details are sent as
                // given.
                string encryptedSource = wsUtils.EncryptString(source, wsUtils.AdminEncryptionKey, encryptionEncoding);
#pragma warning disable CS0162 // Unreachable code detected
                if (UseNetCoreServer(webServiceUrl))
                    QlmLicenseWebServiceExtensions.RemoteLogEvent(this, GetWebServiceUrl(webServiceUrl), encryptedSource, eventID, (int)type, category, details);
                else
                {
                    var service = GetQlmService(webServiceUrl, this.GUID, enableSoapExtension);
                    // Casting to the service's QlmEventType relies on both enums having the same
                    // numeric values.
                    _ = service.RemoteLogEventAsync(QlmWebServiceUtils.soapExtension, encryptedSource, eventID, (QlmAspService.QlmEventType)type, category, details).Result;
                }
            }
            catch (WebException)
            {
            }
#pragma warning restore CS0162 // Unreachable code detected
            // Always true: the result does not reflect whether the event reached the server.
            return true;
        }
        #endregion Public Methods

        #region IQlmLicense Membership

        /// <summary>
        /// Parses the XML response returned by IsIllegalComputer as an ILicenseInfo object for easier access.
        /// </summary>
        /// <param name="results">Results of a call to IsIllegalComptuer</param>
        /// <param name="licenseInfo">Object of type ILicenseInfo</param>
        /// <param name="message">Error message returned if Status == ReturnStatus.Error</param>
        /// <returns>True if operation successful, false otherwise (and message contains the error).</returns>
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            // Because licenseInfo is passed by value, the caller's object is filled only if
            // ParseResults fills it in place, not if it assigns a new instance.
            return ParseResults(results, ref licenseInfo, ref message);
        }

        /// <summary>
        /// Parses the XML response returned by IsIllegalComputer as an ILicenseInfo object for easier access.
        /// </summary>
        /// <param name="results">Results of a call to IsIllegalComptuer</param>
        /// <param name="message">Error message returned if Status == ReturnStatus.Error</param>
        /// <returns>object of type ILicenseInfo.</returns>
        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            // The new LicenseInfo is returned even when parsing fails. Check message or Status
            // rather than null.
            ILicenseInfo licenseInfo = new LicenseInfo();
            ParseResults(results, ref licenseInfo, ref message);
            return licenseInfo;
        }

        #endregion IQlmLicense Membership
    }
}
