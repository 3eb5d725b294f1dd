using QlmLicenseLib.QlmWebService;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Net;
using System.Web;
using System.ComponentModel;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        #region Convert to COM Object Friendly Types

        internal static LicenseInfo ConvertLicenseInfo(QlmAspService.LicenseInfo wsLicenseInfo)
        {
            if (wsLicenseInfo == null)
            {
                return null;
            }

            LicenseInfo licenseInfo = new LicenseInfo();

            try
            {
                // The whole mapping shares one try, so the first parse that fails (for example an
                // empty or differently formatted date) silently leaves every later field at its
                // default; fields assigned before the failure keep their values. Null is returned
                // only for a null input, never for a bad one.
                licenseInfo.ActivationDate = DateTime.ParseExact(wsLicenseInfo.activationDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.ActivationKey = wsLicenseInfo.avkey;
                // The maintenance renewal date is parsed with DATE_FORMAT, while the activation,
                // expiry and order dates use RETURN_DATE_FORMAT; the two formats are not
                // interchangeable here.
                licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(wsLicenseInfo.maintenanceRenewalDate, DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.Company = wsLicenseInfo.userCompany;
                licenseInfo.Country = wsLicenseInfo.country;
                licenseInfo.ComputerKey = wsLicenseInfo.pckey;
                licenseInfo.ComputerID = wsLicenseInfo.computerID;
                licenseInfo.ComputerName = wsLicenseInfo.computerName;
                licenseInfo.Duration = wsLicenseInfo.duration;
                licenseInfo.Email = wsLicenseInfo.userEmail;
                licenseInfo.ExpiryDate = DateTime.ParseExact(wsLicenseInfo.expiryDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.Features = wsLicenseInfo.features;
                licenseInfo.FloatingLicenseLocation = wsLicenseInfo.floatingLicenseLocation;
                licenseInfo.FullName = wsLicenseInfo.userFullName;
                // The integer codes are cast straight to the enums, so a value with no matching
                // member is kept as an unnamed enum value rather than rejected.
                licenseInfo.LicenseModel = (ELicenseModel)wsLicenseInfo.licenseModel;
                licenseInfo.OrderID = wsLicenseInfo.orderID;
                licenseInfo.ReceiptID = wsLicenseInfo.receiptID;
                licenseInfo.ProductID = wsLicenseInfo.productID;
                licenseInfo.MajorVersion = wsLicenseInfo.majorVersion;
                licenseInfo.MinorVersion = wsLicenseInfo.minorVersion;
                licenseInfo.NumLicenses = wsLicenseInfo.numLicenses;
                licenseInfo.FloatingSeats = wsLicenseInfo.floatingSeats;
                licenseInfo.UserData = wsLicenseInfo.userData;
                licenseInfo.AffiliateID = wsLicenseInfo.affiliateID;
                licenseInfo.UserID = wsLicenseInfo.userID;
                licenseInfo.ComputerType = (EComputerType)wsLicenseInfo.computerType;
                licenseInfo.OrderStatus = (EOrderStatus)wsLicenseInfo.orderStatus;
                licenseInfo.Comment = wsLicenseInfo.comment;
                licenseInfo.LegacyKey = wsLicenseInfo.legacyKey;
                licenseInfo.GenericLicense = wsLicenseInfo.genericLicense;
                licenseInfo.AvailableLicenses = wsLicenseInfo.availableLicenses;
                licenseInfo.RevokedLicense = wsLicenseInfo.disabled;
                licenseInfo.OrderDate = DateTime.ParseExact(wsLicenseInfo.orderDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.ActivationCount = wsLicenseInfo.activationCount;
                licenseInfo.ProductProperties = wsLicenseInfo.productProperties;
                licenseInfo.BundleID = wsLicenseInfo.bundleID;
                licenseInfo.ProductName = wsLicenseInfo.productName;
                licenseInfo.MaxReleaseCount = wsLicenseInfo.maxReleaseCount;
                licenseInfo.MaxReleasePeriodInDays = wsLicenseInfo.maxReleasePeriodInDays;
                licenseInfo.OrganizationID = wsLicenseInfo.organizationID;
            }
            catch
            {
            }

            return licenseInfo;
        }

        /// <summary>
        /// Maps the caller's customer object onto the service contract type field by field. The
        /// organization ID is read through OrganizationInfo, so that property must not be null or
        /// the conversion throws before any request is sent.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ConvertCustomerInfo(IQlmCustomerInfo customerInfo)
        {
            QlmAspService.QlmCustomerInfo qlmCustomerInfo = new QlmAspService.QlmCustomerInfo
            {
                Address1 = customerInfo.Address1,
                Address2 = customerInfo.Address2,
                City = customerInfo.City,
                Company = customerInfo.Company,
                Country = customerInfo.Country,
                CreatedByAffiliate = customerInfo.CreatedByAffiliate,
                CreationDate = customerInfo.CreationDate,
                CustomerID = customerInfo.CustomerID,
                Email = customerInfo.Email,
                Fax = customerInfo.Fax,
                FullName = customerInfo.FullName,
                IncludeInMailList = customerInfo.IncludeInMailList,
                IpAddress = customerInfo.IpAddress,
                LoginName = customerInfo.LoginName,
                Mobile = customerInfo.Mobile,
                ModifiedDate = customerInfo.ModifiedDate,
                Notes = customerInfo.Notes,
                OrganizationID = customerInfo.OrganizationInfo.OrganizationID,
                Phone = customerInfo.Phone,
                PrivacyConsent = customerInfo.PrivacyConsent,
                PrivacyConsentLastUpdate = customerInfo.PrivacyConsentLastUpdate,
                State = customerInfo.State,
                TransientData = customerInfo.TransientData,
                Zip = customerInfo.Zip,
                UserData1 = customerInfo.UserData1,
                ExternalID = customerInfo.ExternalID,
                EmailDistributionList = customerInfo.EmailDistributionList
            };

            return qlmCustomerInfo;
        }

        /// <summary>
        /// Converts an organization info object to the web service version.
        /// </summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            QlmAspService.QlmOrganizationInfo tmpOrganizationInfo = new QlmAspService.QlmOrganizationInfo
            {
                PrimaryContactID = oi.PrimaryContactID,
                SecondaryContactID = oi.SecondaryContactID,
                OrganizationName = oi.OrganizationName,
                OrganizationID = oi.OrganizationID,
                OrganizationNotes = oi.OrganizationNotes,
                AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses,
                UserGroupID = oi.UserGroupID,
                Domains = oi.Domains
            };

            return tmpOrganizationInfo;
        }

        /// <summary>
        ///Converts QlmArguments Object To QlmAspService.QlmArguments Object.
        /// </summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            // The array is sized from the source list up front, so the output always has exactly
            // one entry per argument, in the same order.
            QlmAspService.QlmArguments tmpArguments = new QlmAspService.QlmArguments
            {
                ArgumentList = new QlmAspService.QlmArgument[qlmArguments.ArgumentList.Count]
            };

            for (int i = 0; i < qlmArguments.ArgumentList.Count; i++)
            {
                tmpArguments.ArgumentList[i] = new QlmAspService.QlmArgument
                {
                    Name = qlmArguments.ArgumentList[i].Name,
                    Type = qlmArguments.ArgumentList[i].Type,
                    Value = qlmArguments.ArgumentList[i].Value.ToString()
                };
            }
            return tmpArguments;
        }

        /// <summary>
        /// Converts an Organization Info object from the web service to the Qlm Version
        /// in order for it to be compatible with COM 
        /// </summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            QlmOrganizationInfo tmpCorg = new QlmOrganizationInfo
            {
                PrimaryContactID = oi.PrimaryContactID,
                SecondaryContactID = oi.SecondaryContactID,
                OrganizationName = oi.OrganizationName,
                OrganizationID = oi.OrganizationID,
                OrganizationNotes = oi.OrganizationNotes,
                AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses,
                UserGroupID = oi.UserGroupID,
                Domains = oi.Domains
            };

            return tmpCorg;
        }

        #endregion

        /// <summary>
        /// Updates all customer information based on their email.
        /// This function will cause all licenses one customer may have to be updated
        /// as well.
        /// To erase a string, pass in an empty string. To not change an existing value pass in a null value.
        /// </summary>
        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                string eaddr = wsUtils.Encrypt(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // The contract object is built before the transport is chosen even though only the
                // legacy path sends it; the newer path takes the original customerInfo.
                QlmAspService.QlmCustomerInfo qlmCustomerInfo = ConvertCustomerInfo(customerInfo);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.UpdateUserEx4(GetWebServiceUrl(webServiceUrl), eaddr, customerInfo);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The legacy call is awaited synchronously through .Result, so a server
                        // fault arrives wrapped in an AggregateException rather than as a
                        // WebException.
                        response = qlmService.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension, eaddr, qlmCustomerInfo).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // -2146233088 is the HRESULT this code treats as "operation not available
                        // on this server". Only then does it fall back to UpdateUserEx2, which
                        // carries a fixed list of fields; properties such as LoginName, UserData1,
                        // ExternalID, TransientData and the organization are not sent on that
                        // path. Any other AggregateException is swallowed and response stays
                        // empty.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            //Server does not support this, so downlevel.
                            response = qlmService.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, eaddr, customerInfo.FullName, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (WebException webex)
            {
                // Only WebException is turned into an error response; other exceptions reach the
                // caller.
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// Updates user's privacy consent for storing and processeing data.<br />
        /// 
        /// To be compliant with GDPR and other privacy regulations, you must have your customers and
        /// users consent to storage and processing of data. 
        /// </summary>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // The email is encrypted with the communication key, unlike DeleteUserEx, which
                // uses the admin key.
                string eaddr = wsUtils.Encrypt(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.UpdatePrivacyConsent(GetWebServiceUrl(webServiceUrl), eaddr, consent);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, eaddr, consent).Result.result;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;
            // Success is decided solely by ParseResults on the raw response; the parsed licence
            // info and message are discarded and the caller keeps only the response text.
            if (ParseResults(response, ref licInfo, ref errMsg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes a user account and their licenses. <br />
        /// If any of the users' licenses are being used they will be decremented before removing the entry
        /// from the database.
        /// </summary>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            // Passes false for deleteUserAccount, so only the licences are removed and the account
            // itself is kept.
            return DeleteUserEx(webServiceUrl, email, false, out response);
        }

        /// <summary>
        /// Deletes a user account and optionally the licenses attached to this user.<br />
        /// To free the license currently being used by this user use the DecrementUser function.<br />
        /// If any of the user's licenses are being used they will be decremented before removing the entry
        /// from the database.
        /// </summary>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // Deleting a user is an administrative operation, so the email is encrypted with
                // the admin key rather than the communication key.
                string eaddr = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.DeleteUserEx(GetWebServiceUrl(webServiceUrl), eaddr, deleteUserAccount);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, eaddr, deleteUserAccount).Result.result;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;
            if (ParseResults(response, ref licInfo, ref errMsg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns information about the activation key being validated.<br />
        /// Use <see cref="ParseResults"/> for translating the return string into <see cref="ILicenseInfo"/> 
        /// information.<br />
        /// </summary>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // ConstructErrorXml's result is not assigned, so a null or empty key returns with
                // response still empty. Callers that parse it, such as IsLicenseKeyRevoked,
                // therefore see an empty response rather than a formatted error.
                if (string.IsNullOrEmpty(activationKey))
                {
                    //Prepare a failure message.
                    ConstructErrorXml(Resources.InvalidActivationKey, null, webServiceUrl, EServerErrorCode.License_MissingArgument);
                    return;
                }
                string avkey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.IsLicenseKeyValid(GetWebServiceUrl(webServiceUrl), avkey);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, avkey).Result.response;
                }
            }
            catch (WebException webex)
            {
                // This method builds its network error with ConstructResultXml, not
                // ConstructErrorResponse as the other methods here do.
                response = ConstructResultXml(Resources.TheLicenseServerSpecifiedIsNotValid, webex);
            }
        }

        /// <summary>
        /// Verifies if the supplied activation key (avkey) has been revoked<br />
        ///<br />
        /// Returns: <br />
        /// True: if the given key has been revoked<br />
        /// False: if the given key is valid/has not been revoked<br />
        /// </summary>       
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string response;
            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;
            // Both branches give the same answer: the key counts as revoked whenever the parsed
            // status is Error, whether or not parsing succeeded. Any error, not only a revocation,
            // therefore reports true.
            if (ParseResults(response, ref licInfo, ref errMsg))
            {
                //Check for revoked license error code.
                if (licInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (licInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }
                return false;
            }
        }

		//We allow gettinging server error codes. 
		private bool TryValidateLicenseKey(string webServiceUrl, string activationKey, out EServerErrorCode serverErrorCode, out string proxyServerAddress)
		{
			proxyServerAddress = string.Empty;
            string response;
			IsLicenseKeyValid(webServiceUrl, activationKey, out response);

			ILicenseInfo licInfo = new LicenseInfo();
			// The ref string that ParseResults fills is proxyServerAddress, so whatever text
			// ParseResults writes there is what the caller receives under that name.
			if (ParseResults(response, ref licInfo, ref proxyServerAddress))
			{
				//Check for revoked license error code.
                serverErrorCode = licInfo.ServerErrorCode;
				if (licInfo.Status == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			else
			{
                if (licInfo.Status == ReturnStatus.Error)
                {
                    // serverErrorCode is an out parameter, so each exit path has to assign it,
                    // which is why the assignment is repeated in every branch.
                    serverErrorCode = licInfo.ServerErrorCode;
                    //Treat an invalid license key as a 'revoked' license.
                    //This will will make all locking mechanisms to
                    //work if an internet connection can not be resolved.
                    return true;
                }
                serverErrorCode = licInfo.ServerErrorCode;
                return false;
            }
		}

        /// <summary>
        /// Verifies if the supplied activation key is activated on a particular computer or not.<br />
        /// </summary>       
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            string response = string.Empty;
            try
            {
                // An empty key returns false without contacting the server; errorMsg is set on
                // this path before returning.
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMsg = Resources.InvalidActivationKey;
                    return false;
                }
                string avkey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.IsLicenseKeyActivated(GetWebServiceUrl(webServiceUrl), avkey, computerID);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsLicenseKeyActivatedAsync(
                        QlmWebServiceUtils.soapExtension, avkey, computerID)
                        .Result.response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }

            // An unreachable server or a malformed response yields the default false, with the
            // reason in errorMsg.
            return ParseBooleanResult(response, "licenseKeyActivated", false, out errorMsg);
        }

        /// <summary>
        /// Returns the number of remaining activations the supplied activation key is entitled to.<br />
        /// A return value of -1 indictaes an error.
        /// </summary>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // Unlike IsLicenseKeyActivated, a null or empty key is not checked here and is
                // sent to the encryption step as is.
                string avkey = wsUtils.Encrypt(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.GetRemainingActivations(GetWebServiceUrl(webServiceUrl), avkey);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.GetRemainingActivationsAsync(
                        QlmWebServiceUtils.soapExtension, avkey)
                        .Result.response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            // -1 is the default returned when the "remainingActivations" value cannot be read,
            // which is why callers treat -1 as an error.
            return ParseIntResult(response, "remainingActivations", -1, out errorMsg);
        }

        /// <summary>
        /// Revokes a license (indictaed by the passed in activation key.)
        /// </summary>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            string licenseArgs = string.Empty;
            // Revocation is expressed as a licence update that sets Disabled to -1 when revoking
            // and 0 when restoring; everything else about the licence is left to
            // UpdateLicenseInfo.
            if (revoke)
            {
                licenseArgs = "<licenseArguments Disabled=\"-1\" />";
            }
            else
            {
                licenseArgs = "<licenseArguments Disabled=\"0\" />";
            }
            return UpdateLicenseInfo(webServiceUrl, activationKey, licenseArgs, out response);
        }

        #region Web Service Communication Specific Methods

        /// <summary>
        /// Sets web service binding requirements.
        /// </summary>
        public BasicHttpBinding ConfigBinding(bool https)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'BasicHttpBinding' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            // The binding is built in code rather than from a config file, so every setting the
            // legacy client relies on is fixed here.
            BasicHttpBinding basicHttpBinding;
            if (https)
            {
                basicHttpBinding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            }
            else
            {
                basicHttpBinding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            }
            // The binding name is only a label and does not affect the messages sent on the wire.
            basicHttpBinding.Name = "Bratelor";
            basicHttpBinding.CloseTimeout = TimeSpan.FromMinutes(1.0);
            basicHttpBinding.OpenTimeout = TimeSpan.FromMinutes(1.0);
            // Send and receive time out after at least 1,800,000 ms (30 minutes). A Timeout
            // property above that raises the limit but never lowers it; for example Timeout =
            // 3,600,000 gives 60 minutes, and Timeout = 60,000 still gives 30.
            long timeOut = 1800000;
            if (Timeout > timeOut)
            {
                timeOut = Timeout;
            }
            basicHttpBinding.ReceiveTimeout = TimeSpan.FromMilliseconds(timeOut);
            basicHttpBinding.SendTimeout = TimeSpan.FromMilliseconds(timeOut);
            basicHttpBinding.BypassProxyOnLocal = false;
            // Message and buffer-pool sizes are set to int.MaxValue (2147483647) so large product
            // and affiliate data sets are not rejected by WCF's much smaller default quotas.
            basicHttpBinding.MaxBufferPoolSize = 2147483647L;
            basicHttpBinding.MaxReceivedMessageSize = 2147483647L;
            basicHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
            basicHttpBinding.UseDefaultWebProxy = true;
            basicHttpBinding.AllowCookies = false;
            // Array and string lengths are unbounded to match, while nesting depth stays at 32 and
            // each read at 4096 bytes.
            basicHttpBinding.ReaderQuotas.MaxDepth = 32;
            basicHttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            basicHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            basicHttpBinding.ReaderQuotas.MaxBytesPerRead = 4096;
            basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = 163840;


            // Transport mode is already set by the constructor for HTTPS; setting it again here
            // together with no client credentials keeps the two settings in step if the
            // constructor call changes.
            if (https)
            {
                basicHttpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }
            return basicHttpBinding;
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'BasicHttpBinding' is unsupported on: 'ios', 'maccatalyst', 'tvos'
        }

        /// <summary>
        /// Configures contract description for communication with QLM web service.
        /// </summary>
        public static ContractDescription ConfigContractDescription()
        {
            // The contract is described from the QlmServiceSoap interface, and the client's own
            // contract is replaced with this one in CreateConfiguredServiceClient.
            ContractDescription cd = ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
            return cd;
        }

        internal QlmWebService.QlmService CreateServiceClient(string webServiceUrl, string guid)
        {
            return CreateConfiguredServiceClient(webServiceUrl, guid, enableSoapExtension);
        }

        internal QlmWebService.QlmService CreateConfiguredServiceClient(string webServiceUrl, string guid, bool enableSoapExtension)
        {
            string serverUrl = GetWebServiceUrl(webServiceUrl);
            EndpointAddress endpointAddress = new EndpointAddress(serverUrl);
            bool secureUrl = serverUrl.ToLower().StartsWith("https");
            QlmLicenseLib.QlmWebService.QlmService qlmService = new QlmLicenseLib.QlmWebService.QlmService(ConfigBinding(secureUrl), endpointAddress);

            qlmService.Endpoint.Contract = ConfigContractDescription();

            //Add the extensions for SOAP messaging.
            wsUtils.InitializeCommunication(qlmService, GUID, enableSoapExtension);

            // The simulated outage is checked only after the client is fully configured and throws
            // WebException, so callers take the same catch path as a real connection failure. The
            // newer-endpoint path never calls this method, so the simulation affects only the
            // legacy path.
            if (simulateNoConnectivity)
            {
                // Simulate a network failure
                throw new WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON.");
            }
            return qlmService;
        }
        #endregion

        /// <summary>
        /// Tests the connection to the web service api
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="response"></param>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool serverConnected = false;
            serverDate = DateTime.MinValue;
            response = string.Empty;
            DisplayNagDialog();
            // When fast ping is enabled, a failed quick check returns false at once without
            // contacting the service.
            if (EnableFastPing && !QuickPingTest(out response))
            {
                return false;
            }
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.Ping(GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.PingAsync(QlmWebServiceUtils.soapExtension)
                        .Result.results;
                }
            }
            catch (WebException webex)
            {
                // The trailing true is passed only here, for Ping; the other calls to
                // ConstructErrorResponse omit it.
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl, true);
            }
            catch (Exception ex)
            {
                response = ex.Message;
                return false;
            }
            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;
            // Whatever the outcome, the server date and message from parsing are handed back; only
            // the returned flag depends on whether parsing succeeded.
            if (ParseResults(response, ref licInfo, ref errMsg))
            {
                serverDate = licInfo.ServerDate;
                response = errMsg;
                serverConnected = true;
            }
            else
            {
                serverDate = licInfo.ServerDate;
                response = errMsg;
            }
            return serverConnected;
        }

        /// <summary>
        /// Tests whether the web service url can be reached.
        /// </summary>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool serverConnected = false;
            response = string.Empty;
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.TestUrl(GetWebServiceUrl(webServiceUrl));
                    // Only the newer-endpoint path can return true: any non-empty reply counts as
                    // reachable. On the legacy path serverConnected is never set, so the method
                    // returns false even after a successful call.
                    return !string.IsNullOrEmpty(response);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService
                        .TestUrlAsync()
                        .Result;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = ex.Message;
                return false;
            }
            return serverConnected;
        }

        /// <summary>
        /// Checks to see if a particular operation is enabled. 
        /// </summary>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // The operation name is encrypted before sending, and the answer is judged solely
                // by whether ParseResults succeeds.
                string operationMask = wsUtils.Encrypt(operation, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = QlmLicenseWebServiceExtensions.IsOperationEnabled(this, GetWebServiceUrl(webServiceUrl), operationMask);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsOperationEnabledAsync(
                        QlmWebServiceUtils.soapExtension, operationMask)
                        .Result.response;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;
            if (ParseResults(response, ref licInfo, ref errMsg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Downloads product information for use by a web service administration 
        /// consol if this library is the base for one. 
        /// </summary>
        /// <param name="webServiceUrl">Web Service Url</param>
        /// <param name="serverDate">Returns the date of the last product update reported by the server</param>
        /// <param name="dataSet">Returns string</param>
        /// <param name="response">Returns string</param>
        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            string eDataSet = string.Empty;
            // serverDate is a ref parameter, but it is reset to MinValue here, so the value passed
            // in is never sent to the server.
            serverDate = DateTime.MinValue;
            try
            {
                // The method name itself is encrypted with the admin key and sent as the request
                // token.
                string esys = wsUtils.Encrypt("DownloadProducts", wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.DownloadProducts(GetWebServiceUrl(webServiceUrl), esys, ref serverDate, ref eDataSet);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadProductsRequest request = new QlmAspService.DownloadProductsRequest(
                        QlmWebServiceUtils.soapExtension, esys, serverDate, eDataSet);
                    QlmAspService.DownloadProductsResponse requestResponse = qlmService.DownloadProductsAsync(request).Result;
                    response = requestResponse.result;
                    serverDate = requestResponse.lastProductUpdate;
                    eDataSet = requestResponse.eDataSet;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            //Now decrypt data set
            try
            {
                string proxyServerAddress = string.Empty;
                wsUtils.Decrypt(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref proxyServerAddress);
                // If decryption yields nothing, the still-encrypted text is returned in dataSet,
                // so callers may receive ciphertext rather than an empty result.
                if (string.IsNullOrEmpty(dataSet))
                {
                    //the decryption routine failed.
                    //assign the encrypted dataSet to dataSet.
                    dataSet = eDataSet;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
        }

        /// <summary>
        /// Uploads product information for use by a web service administration 
        /// consol if this library is the base for one.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
        {
            // Uses overwrite = true.
            return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }

        /// <summary>
        /// Uploads product information for use by a web service administration 
        /// consol if this library is the base for one.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                // The token sent with an upload is the library's own assembly version, encrypted
                // with the admin key.
                string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string esys = wsUtils.Encrypt(version, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.UploadProductsEx2(GetWebServiceUrl(webServiceUrl), esys, productsXml, updatedUtcDate, overwrite);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = qlmService.UploadProductsEx2Async(QlmWebServiceUtils.soapExtension, esys, productsXml, updatedUtcDate, overwrite)
                            .Result.result;
                    }
                    catch (AggregateException ex)
                    {
                        // An older server without UploadProductsEx2 gets UploadProductsEx, which
                        // has no overwrite argument, so the caller's overwrite choice is not
                        // passed on that path.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            //Server does not support this, so downlevel.
                            response = qlmService.UploadProductsExAsync(QlmWebServiceUtils.soapExtension, esys, productsXml, updatedUtcDate)
                                .Result.result;
                        }
                    }
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;
            if (ParseResults(response, ref licInfo, ref errMsg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function is used to update the latest version information for a product from the control panel UI.
        /// </summary>
        public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string response = string.Empty;
            errorMessage = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);
            try
            {
                string eproductInfo = wsUtils.Encrypt(xmlVersionInformation, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.UpdateProductLatestVersionInformation(GetWebServiceUrl(webServiceUrl), eproductInfo, productID, majorVersion, minorVersion);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension, eproductInfo, productID, majorVersion, minorVersion).Result.result;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            // errorMessage is handed to ParseResults, so the caller receives the message it
            // produces whether or not parsing succeeds.
            if (ParseResults(response, ref licInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Downloads affiliates for use by a web service administration 
        /// consol if this library is the base for one.
        /// </summary>
        public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string eDataSet = string.Empty;
            try
            {
                string esys = wsUtils.Encrypt("DownloadAffiliates", wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.DownloadAffiliates(GetWebServiceUrl(webServiceUrl), esys, ref lastAffiliateUpdate, ref eDataSet);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadAffiliatesRequest request = new QlmAspService.DownloadAffiliatesRequest(
                        QlmWebServiceUtils.soapExtension, esys, lastAffiliateUpdate, eDataSet);
                    QlmAspService.DownloadAffiliatesResponse requestResponse = qlmService.DownloadAffiliatesAsync(request).Result;
                    response = requestResponse.result;
                    eDataSet = requestResponse.eDataSet;
                    lastAffiliateUpdate = requestResponse.lastAffiliateUpdate;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            string errMsg = string.Empty;
            // Decryption runs even when the request failed; eDataSet then stays empty, and dataSet
            // gets whatever the decryptor produces for empty input. Any decryption message is
            // discarded.
            wsUtils.Decrypt(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errMsg);
        }

        /// <summary>
        /// Downloads information about a user group. 
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="userGroup"></param>
        /// <param name="dataSet"></param>
        /// <param name="response"></param>
        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string eDataSet = string.Empty;
            try
            {
                string eUserGroup = wsUtils.Encrypt(userGroup, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.GetUserGroup(GetWebServiceUrl(webServiceUrl), eUserGroup, ref eDataSet);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetUserGroupRequest request = new QlmAspService.GetUserGroupRequest(
                        QlmWebServiceUtils.soapExtension, eUserGroup, eDataSet);
                    QlmAspService.GetUserGroupResponse requestResponse = qlmService.GetUserGroupAsync(request).Result;
                    response = requestResponse.result;
                    eDataSet = requestResponse.eDataSet;
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            string errMsg = string.Empty;
            wsUtils.Decrypt(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errMsg);
        }


        /// <summary>
        /// Downloads computer info. 
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="dataSet"></param>
        /// <param name="response"></param>
        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            EnsureProfessionalApiAllowed(webServiceUrl);

            string eDataSet = string.Empty;
            try
            {
                string eActivationKey = wsUtils.Encrypt(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Use .NET Core compatible method
                    response = this.DownloadComputerProperties(GetWebServiceUrl(webServiceUrl), eActivationKey, ref eDataSet);
                }
                else
                {
                    // Use legacy ASMX web service
                    QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadComputerPropertiesRequest request = new QlmAspService.DownloadComputerPropertiesRequest(
                        QlmWebServiceUtils.soapExtension, eActivationKey, eDataSet);
                    try
                    {
                        QlmAspService.DownloadComputerPropertiesResponse requestResponse = qlmService.DownloadComputerPropertiesAsync(request).Result;
                        response = requestResponse.result;
                        eDataSet = requestResponse.eDataSet;
                    }
                    catch (AggregateException e)
                    {
                        // A server without this operation gets a descriptive response instead of
                        // an exception; any other aggregated failure is rethrown. throw e resets
                        // the stack trace.
                        if (Marshal.GetHRForException(e) == -2146233088)
                        {
                            //Failed because server does not implement service.
                            response = ConstructResultXml(Resources.TheServerDoesNotImplementTheRequestedService, e);
                        }
                        else
                        {
                            throw e;
                        }
                    }
                }
            }
            catch (WebException webex)
            {
                response = ConstructErrorResponse(Resources.TheLicenseServerSpecifiedIsNotValid, webex, webServiceUrl);
            }
            string errMsg = string.Empty;
            wsUtils.Decrypt(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errMsg);
        }

        /// <summary>
        /// Expands environment variables and anchors a bare file name to the folder of the
        /// executing assembly. For example "%TEMP%\\qlm.log" expands in place, while "qlm.log"
        /// becomes "&lt;assembly folder&gt;\\qlm.log".
        /// </summary>
        private string ResolveFolderPath(string localPath, bool createIfForlder)
        {
            string newPath = Environment.ExpandEnvironmentVariables(localPath);
            string directoryPath = Path.GetDirectoryName(newPath);
            
            if (string.IsNullOrEmpty(directoryPath))
            {
                // If the directory path is null or empty, use the current executing assembly's directory
                directoryPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                newPath = Path.Combine(directoryPath, newPath);
            }
            // A folder that cannot be created is logged rather than thrown, so the returned path
            // may point into a folder that does not exist.
            if (createIfForlder && !Directory.Exists(directoryPath))
            {
                try
                {
                    Directory.CreateDirectory(directoryPath);
                }
                catch (Exception e)
                {
                    string error = string.Format("Failed to create folder {0}. Error: {1}", directoryPath, e.Message);
                    LogEvent(QlmLicenseLib.EventType.ERROR, QlmLicenseLib.EventID.FILE_LOGGING_FAILED, THIS_MODULE, error);
                }
            }
            return newPath;
        }
    }
}
