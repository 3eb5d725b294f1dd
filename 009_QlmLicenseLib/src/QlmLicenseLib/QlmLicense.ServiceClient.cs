/*
 * Client-side wrappers for the license server's web operations, plus converters between the
 * library's license, customer, organization and argument types and the generated QlmAspService
 * types. Most operations follow one path: call DisplayNagDialog and CheckProfessionalApi, protect
 * the arguments with ProtectArgument, then either call QlmLicenseWebServiceExtensions when
 * UseNetCoreServer says so or build a SOAP client through CreateService and block on the async
 * call's Result. A WebException is turned into an error response string, and many methods then run
 * ParseResults to reduce that string to a boolean. CreateService depends on ConfigBinding and
 * ConfigContractDescription to build each SOAP endpoint, and ResolveFolderPath turns relative file
 * names into absolute paths.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Copies a service LicenseInfo into the library's LicenseInfo one field at a time. A null
        /// input returns null rather than an empty object. The three date strings are parsed with
        /// DateTime.ParseExact under the invariant culture, so their layout must match the format
        /// constants exactly.
        /// </summary>
        internal static LicenseInfo ConvertLicenseInfo(QlmAspService.LicenseInfo licenseInfo)
        {
            if (licenseInfo == null)
            {
                return null;
            }

            LicenseInfo info = new LicenseInfo();
            // The empty catch below makes assignment stop at the first failure, such as a date
            // that does not match its format. For example, if maintenanceRenewalDate does not
            // match, ActivationDate and ActivationKey are set, while MaintenanceRenewalDate and
            // every field after it keep their defaults, and the partly filled object is still
            // returned.
            try
            {
                info.ActivationDate = DateTime.ParseExact(licenseInfo.activationDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                info.ActivationKey = licenseInfo.avkey;
                // This date is parsed with DATE_FORMAT, while the activation, expiry and order
                // dates use RETURN_DATE_FORMAT. The two layouts are not interchangeable.
                info.MaintenanceRenewalDate = DateTime.ParseExact(licenseInfo.maintenanceRenewalDate, DATE_FORMAT, CultureInfo.InvariantCulture);
                info.Company = licenseInfo.userCompany;
                info.Country = licenseInfo.country;
                info.ComputerKey = licenseInfo.pckey;
                info.ComputerID = licenseInfo.computerID;
                info.ComputerName = licenseInfo.computerName;
                info.Duration = licenseInfo.duration;
                info.Email = licenseInfo.userEmail;
                info.ExpiryDate = DateTime.ParseExact(licenseInfo.expiryDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                info.Features = licenseInfo.features;
                info.FloatingLicenseLocation = licenseInfo.floatingLicenseLocation;
                info.FullName = licenseInfo.userFullName;
                // The numeric codes are cast straight to the enums with no range check, so a value
                // the enum does not define is kept as a bare number. The same holds for
                // ComputerType and OrderStatus below.
                info.LicenseModel = (ELicenseModel)licenseInfo.licenseModel;
                info.OrderID = licenseInfo.orderID;
                info.ReceiptID = licenseInfo.receiptID;
                info.ProductID = licenseInfo.productID;
                info.MajorVersion = licenseInfo.majorVersion;
                info.MinorVersion = licenseInfo.minorVersion;
                info.NumLicenses = licenseInfo.numLicenses;
                info.FloatingSeats = licenseInfo.floatingSeats;
                info.UserData = licenseInfo.userData;
                info.AffiliateID = licenseInfo.affiliateID;
                info.UserID = licenseInfo.userID;
                info.ComputerType = (EComputerType)licenseInfo.computerType;
                info.OrderStatus = (EOrderStatus)licenseInfo.orderStatus;
                info.Comment = licenseInfo.comment;
                info.LegacyKey = licenseInfo.legacyKey;
                info.GenericLicense = licenseInfo.genericLicense;
                info.AvailableLicenses = licenseInfo.availableLicenses;
                // The service's disabled flag is what fills RevokedLicense.
                info.RevokedLicense = licenseInfo.disabled;
                info.OrderDate = DateTime.ParseExact(licenseInfo.orderDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
                info.ActivationCount = licenseInfo.activationCount;
                info.ProductProperties = licenseInfo.productProperties;
                info.BundleID = licenseInfo.bundleID;
                info.ProductName = licenseInfo.productName;
                info.MaxReleaseCount = licenseInfo.maxReleaseCount;
                info.MaxReleasePeriodInDays = licenseInfo.maxReleasePeriodInDays;
                info.OrganizationID = licenseInfo.organizationID;
            }
            catch { }
            return info;
        }

        /// <summary>
        /// Builds the SOAP customer structure from the interface fields. customerInfo and its
        /// OrganizationInfo must both be non-null, because OrganizationID is read through
        /// OrganizationInfo and either null would throw a NullReferenceException.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ConvertQlmCustomerInfo(IQlmCustomerInfo customerInfo)
        {
            return new QlmAspService.QlmCustomerInfo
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
        }

        /// <summary>
        /// Maps the library's organization interface onto the generated SOAP organization type,
        /// copying each property by name. A null oi throws.
        /// </summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            return new QlmAspService.QlmOrganizationInfo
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
        }

        /// <summary>
        /// Copies each argument into a new array of the same length, keeping Name and Type and
        /// sending Value as its ToString text. An empty ArgumentList gives an empty array, not
        /// null.
        /// </summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            QlmAspService.QlmArguments aspArg = new QlmAspService.QlmArguments();
            aspArg.ArgumentList = new QlmAspService.QlmArgument[qlmArguments.ArgumentList.Count];
            for (int i = 0; i < qlmArguments.ArgumentList.Count; i++)
            {
                // Value must be non-null for every argument, or ToString throws and no
                // QlmArguments is returned.
                aspArg.ArgumentList[i] = new QlmAspService.QlmArgument { Name = qlmArguments.ArgumentList[i].Name, Type = qlmArguments.ArgumentList[i].Type, Value = ((qlmArguments.ArgumentList[i]).Value.ToString()) };
            }

            return aspArg;
        }

        /// <summary>
        /// Mirrors ConvertQlmOrganizationInfo in the other direction, building a new
        /// QlmOrganizationInfo from the service object through the interface setters.
        /// </summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            IQlmOrganizationInfo quiOi = new QlmOrganizationInfo();
            quiOi.PrimaryContactID = oi.PrimaryContactID;
            quiOi.SecondaryContactID = oi.SecondaryContactID;
            quiOi.OrganizationName = oi.OrganizationName;
            quiOi.OrganizationID = oi.OrganizationID;
            quiOi.OrganizationNotes = oi.OrganizationNotes;
            quiOi.AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses;
            quiOi.UserGroupID = oi.UserGroupID;
            quiOi.Domains = oi.Domains;
            return quiOi;
        }

        /// <summary>
        /// Updates a user record that is found by its previous email. The result comes back only
        /// through response and is not parsed here. The previous email is protected with the
        /// communication key, while the customer fields travel as a plain structure.
        /// </summary>
        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                string uquTxt = wsUtils.ProtectArgument(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                QlmAspService.QlmCustomerInfo customerInfoQml = ConvertQlmCustomerInfo(customerInfo);
                // The .NET Core path receives the original customerInfo. The converted
                // customerInfoQml is used only by the SOAP calls.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateUserEx4(this, GetWebServiceUrl(webServiceUrl), uquTxt, customerInfo);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // Result blocks until the call completes and raises any failure as an
                        // AggregateException, which is what the catch below inspects.
                        response = ws.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension, uquTxt, customerInfoQml).Result.response;
                    }
                    catch (System.AggregateException e)
                    {
                        // When the AggregateException's HRESULT equals this exact value, the call
                        // is retried through the older UpdateUserEx2 operation, which takes the
                        // customer fields one by one instead of the structure. That call sends no
                        // OrganizationID, TransientData, UserData1, ExternalID or
                        // EmailDistributionList. Any other AggregateException is caught and
                        // ignored, leaving response empty.
                        if (Marshal.GetHRForException(e) == -2146233088)
                        {
                            response = ws.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, uquTxt, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                                customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                                customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // Only WebException reaches here, for example the simulated connectivity failure
                // that CreateService throws. The response becomes an error string built from the
                // resource message, the exception and the URL.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends the consent flag for the user with the given email, which is protected with the
        /// communication key. Returns true only when ParseResults accepts the server's reply. The
        /// raw reply stays in response.
        /// </summary>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                string emailTxt = wsUtils.ProtectArgument(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdatePrivacyConsent(this, GetWebServiceUrl(webServiceUrl), emailTxt, consent);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, emailTxt, consent).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            // The parsed licenseInfo and errorMsg are discarded, and only ParseResults' boolean
            // decides the return value. An error string from the catch above is parsed the same
            // way.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMsg = string.Empty;
            bool success = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shorthand for DeleteUserEx with deleteUserAccount set to false.
        /// </summary>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            return DeleteUserEx(webServiceUrl, email, false, out response);
        }

        /// <summary>
        /// Unlike the user-facing calls, the email is protected with AdminEncryptionKey here. The
        /// same holds for the product, affiliate, user group and computer property operations
        /// further down. deleteUserAccount is passed to the server unchanged, and the return value
        /// is ParseResults' verdict on the reply.
        /// </summary>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                string emailTxt = wsUtils.ProtectArgument(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DeleteUserEx(this, GetWebServiceUrl(webServiceUrl), emailTxt, deleteUserAccount);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, emailTxt, deleteUserAccount).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMsg = string.Empty;
            bool success = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determine if a specified license key is valid.
        /// </summary>
        /// <param name="activationKey">An activation key</param>
        /// <param name="response">An XML string that describes the operation status.</param>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // A null or empty key returns before any argument protection or network call takes
                // place. In that case response stays the empty string set above.
                if (string.IsNullOrEmpty(activationKey))
                {
                    BuildErrorXmlWithCode(Resources.ResNoActivationKey, null, webServiceUrl, EServerErrorCode.License_MissingArgument);
                    return;
                }

                string aktxt = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsLicenseKeyValid(this, GetWebServiceUrl(webServiceUrl), aktxt);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, aktxt).Result.response;
                }
            }
            catch (WebException e)
            {
                // This catch uses BuildResultXml, where most other methods here use
                // ConstructErrorResponse, so the error XML it produces takes a different form.
                response = BuildResultXml(Resources.ResExceptionContactingLicenseServer, e);
            }
        }

        /// <summary>
        /// Asks the server whether the key is valid and returns true exactly when the parsed status
        /// is ReturnStatus.Error. Both branches test the same condition, so the result depends only
        /// on licenseInfo.Status, whether or not ParseResults succeeded. Any server error status,
        /// not only revocation, therefore gives true.
        /// </summary>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string response;
            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMsg = string.Empty;
            bool resultIsOk = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (resultIsOk)
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }

                return false;
            }
            else
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Works like IsLicenseKeyRevoked but also passes out the server's error code and message.
        /// It returns true when the parsed status is ReturnStatus.Error. errorMsg starts empty
        /// because ParseResults takes it by ref and fills it.
        /// </summary>
        private bool CheckLicenseKeyStatus(string webServiceUrl, string activationKey, out EServerErrorCode errorCode, out string errorMsg)
        {
            errorMsg = string.Empty;
            string response;
            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            ILicenseInfo licenseInfo = new LicenseInfo();
            bool resultIsOk = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (resultIsOk)
            {
                // errorCode is assigned on every branch, as its out modifier requires. It always
                // comes from licenseInfo.ServerErrorCode, whatever the status.
                errorCode = licenseInfo.ServerErrorCode;
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    return true;
                }

                return false;
            }
            else
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    errorCode = licenseInfo.ServerErrorCode;
                    return true;
                }

                errorCode = licenseInfo.ServerErrorCode;
                return false;
            }
        }

        /// <summary>
        /// Determines if a license key is activated for use on the specified computer.
        /// </summary>
        /// <param name="activationKey">The license key to check</param>
        /// <param name="computerID">The computer to be checked (Usually: that the license key is activated on ths compute</param>
        /// <param name="errorMsg">An XML string that describes the operation status.</param>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string response = string.Empty;
            try
            {
                // An empty key reports the missing-key resource message and returns false without
                // contacting the server.
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMsg = Resources.ResNoActivationKey;
                    return false;
                }

                string aktxt = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsLicenseKeyActivated(this, GetWebServiceUrl(webServiceUrl), aktxt, computerID);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension, aktxt, computerID).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // Reads the boolean from the licenseKeyActivated element of the reply, with false as
            // the default handed to ParseBooleanResult. An error string from the catch is parsed
            // the same way.
            return ParseBooleanResult(response, "licenseKeyActivated", false, out errorMsg);
        }

        /// <summary>
        /// Returns the number of computers that can still be activated with the specified key
        /// </summary>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="errorMsg">An XML string that describes the operation status.</param>
        /// <returns>The number of computers that can still be activated with the specified key</returns>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // activationKey is not checked for null or empty here, unlike IsLicenseKeyValid
                // and IsLicenseKeyActivated, so it goes straight to ProtectArgument.
                string aktxt = wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetRemainingActivations(this, GetWebServiceUrl(webServiceUrl), aktxt);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension, aktxt).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // Reads the count from the remainingActivations element of the reply, with -1 as the
            // default handed to ParseIntResult.
            return ParseIntResult(response, "remainingActivations", -1, out errorMsg);
        }

        /// <summary>
        /// Revokes or unrevokes an activation key.
        /// </summary>
        /// <param name="activationKey">An existing activation key</param>
        /// <param name="revoke">true to revoke, false to unrevoke</param>
        /// <param name="response">An XML string that describes the operation status.</param>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            // Chooses a Disabled attribute of -1 to revoke or 0 to unrevoke, then hands the key
            // and that XML fragment to UpdateLicenseInfo. The result and response are whatever
            // UpdateLicenseInfo returns.
            string licenseArgsXml = string.Empty;
            if (revoke)
            {
                licenseArgsXml = @"<licenseArguments Disabled=""-1"" />";
            }
            else
            {
                licenseArgsXml = @"<licenseArguments Disabled=""0"" />";
            }

            return UpdateLicenseInfo(webServiceUrl, activationKey, licenseArgsXml, out response);
        }

        /// <summary>
        /// Builds the basic HTTP binding for a SOAP client, with transport security when https is
        /// true and no security otherwise. The limits are set so that large messages and strings
        /// are accepted.
        /// </summary>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            BasicHttpBinding basicHttpBinding;
            if (https)
            {
                basicHttpBinding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            }
            else
            {
                basicHttpBinding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            }

            basicHttpBinding.Name = "Bratelor";
            basicHttpBinding.CloseTimeout = TimeSpan.FromMinutes(1);
            basicHttpBinding.OpenTimeout = TimeSpan.FromMinutes(1);

            // The send and receive timeouts never drop below 1,800,000 ms, which is 30 minutes. A
            // larger Timeout, read as milliseconds, raises them. For example, a Timeout of
            // 3,600,000 gives 60 minutes, while a Timeout of 60,000 still gives 30 minutes.
            long timeout = 1800000;
            if (Timeout > timeout)
            {
                timeout = Timeout;
            }

            basicHttpBinding.ReceiveTimeout = TimeSpan.FromMilliseconds(timeout);
            basicHttpBinding.SendTimeout = TimeSpan.FromMilliseconds(timeout);
            basicHttpBinding.BypassProxyOnLocal = false;
            // Buffer pool, message size, array length and string content limits are all set to
            // int.MaxValue, while reader depth is capped at 32 and each read at 4096 bytes.
            basicHttpBinding.MaxBufferPoolSize = int.MaxValue;
            basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
            basicHttpBinding.TextEncoding = System.Text.Encoding.UTF8;
            basicHttpBinding.UseDefaultWebProxy = true;
            basicHttpBinding.AllowCookies = false;
            basicHttpBinding.ReaderQuotas.MaxDepth = 32;
            basicHttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            basicHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            basicHttpBinding.ReaderQuotas.MaxBytesPerRead = 4096;
            // 16 * 10240 gives a name table limit of 163,840 characters.
            basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = 16 * 10240;
            if (https)
            {
                // For https, the security mode is set to Transport again and no client credential
                // is sent, so the server authenticates only through the TLS channel.
                basicHttpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return basicHttpBinding;
        }

        /// <summary>
        /// Derives the contract from the generated QlmServiceSoap interface. CreateService assigns
        /// it to each endpoint so the client matches the SOAP operations.
        /// </summary>
        public static ContractDescription ConfigContractDescription()
        {
            return ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
        }

        /// <summary>
        /// Same as CreateService, but uses this instance's enableSoapExtension setting.
        /// </summary>
        internal QlmWebService.QlmService GetService(string webServiceUrl, string deviceID)
        {
            return CreateService(webServiceUrl, deviceID, enableSoapExtension);
        }

        /// <summary>
        /// Builds a SOAP client for the resolved URL. It configures the binding and contract and
        /// calls InitializeCommunication with this instance's GUID, not deviceID. deviceID is not
        /// used in this method.
        /// </summary>
        internal QlmWebService.QlmService CreateService(string webServiceUrl, string deviceID, bool enableSoapExtension)
        {
            string path = GetWebServiceUrl(webServiceUrl);
            EndpointAddress endPointTemp = new EndpointAddress(path);
            bool https = path.ToLower().StartsWith("https");
            QlmWebService.QlmService ws = new QlmWebService.QlmService(ConfigBinding(https), endPointTemp);
            ws.Endpoint.Contract = ConfigContractDescription();
            wsUtils.InitializeCommunication(ws, GUID, enableSoapExtension);
            // The client is fully built before this check, so simulation mode still runs
            // InitializeCommunication and then fails with a WebException. Callers turn that into
            // their usual error response.
            if (simulateNoConnectivity)
            {
                throw new WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON.");
            }

            return ws;
        }

        /// <summary>
        /// Checks for connectivity between current workstation and license server
        /// </summary>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool success = false;
            serverDate = DateTime.MinValue;
            response = string.Empty;
            DisplayNagDialog();
            // With fast ping on, a failed IsInternetAvailable check returns false at once. Its
            // message stays in response and serverDate remains MinValue.
            if (EnableFastPing)
            {
                bool isStarted = IsInternetAvailable(out response);
                if (!isStarted)
                {
                    return false;
                }
            }

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.Ping(this, GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl, true);
            }
            catch (Exception e)
            {
                // Any exception other than WebException, including an AggregateException from
                // Result, returns false with only the exception message as the response.
                response = e.Message;
                return false;
            }

            // Both branches copy the parsed ServerDate and replace response with the parser's
            // message instead of the raw reply. They differ only in the returned success flag.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMsg = string.Empty;
            bool resultIsOk = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (resultIsOk)
            {
                serverDate = licenseInfo.ServerDate;
                response = errorMsg;
                success = true;
            }
            else
            {
                serverDate = licenseInfo.ServerDate;
                response = errorMsg;
            }

            return success;
        }

        /// <summary>
        /// Checks for connectivity between current workstation and license server
        /// </summary>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool success = false;
            response = string.Empty;
            // Unlike Ping, this skips the nag dialog and the professional API check. It judges
            // success only by whether the reply is non-empty.
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.TestUrl(this, GetWebServiceUrl(webServiceUrl));
                    // The .NET Core branch returns at once, so non-empty text counts as success
                    // here too.
                    return !string.IsNullOrEmpty(response);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.TestUrlAsync().Result;
                    success = !string.IsNullOrEmpty(response);
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            catch (Exception e)
            {
                response = e.Message;
                return false;
            }
            return success;
        }

        /// <summary>
        /// Returns true exactly when ParseResults accepts the reply. The operation name is
        /// protected with the communication key, and an error string from the catch normally gives
        /// false.
        /// </summary>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                string encrpOperation = wsUtils.ProtectArgument(operation, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsOperationEnabled(this, GetWebServiceUrl(webServiceUrl), encrpOperation);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, encrpOperation).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
            bool ret = false;

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMsg = string.Empty;
            bool resultIsOk = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (resultIsOk)
            {
                return true;
            }

            return ret;
        }

        /// <summary>
        /// Fetches the product catalogue as a protected data set, then unprotects it into dataSet.
        /// serverDate is reset to DateTime.MinValue before the request, so the caller's incoming
        /// value is never sent. On return it holds the server's lastProductUpdate.
        /// </summary>
        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string encryptedDataSet = string.Empty;
            serverDate = DateTime.MinValue;
            try
            {
                // The operation name itself is protected with the admin key and sent as the
                // command argument.
                string commandTxt = wsUtils.ProtectArgument("DownloadProducts", wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadProducts(this, GetWebServiceUrl(webServiceUrl), commandTxt, ref serverDate, ref encryptedDataSet);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadProductsRequest request = new QlmAspService.DownloadProductsRequest(QlmWebServiceUtils.soapExtension, commandTxt, serverDate, encryptedDataSet);
                    QlmAspService.DownloadProductsResponse result = ws.DownloadProductsAsync(request).Result;
                    response = result.result;
                    serverDate = result.lastProductUpdate;
                    encryptedDataSet = result.eDataSet;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            try
            {
                string errorMsg = string.Empty;
                // If unprotecting yields nothing, dataSet falls back to the still-protected text.
                // After a failed request this is an empty string.
                wsUtils.TryUnprotectArgument(encryptedDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMsg);
                if (string.IsNullOrEmpty(dataSet))
                {
                    dataSet = encryptedDataSet;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

        /// <summary>
        /// Shorthand that uploads with overwrite set to true.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
        {
            return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }

        /// <summary>
        /// Uploads the products XML along with the UTC update date and overwrite flag. The return
        /// value is ParseResults' verdict on the reply, and the raw reply is passed out in
        /// response.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                // This library's own assembly version is what gets protected and sent, not a
                // product version.
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string versionTxt = wsUtils.ProtectArgument(version, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UploadProductsEx2(this, GetWebServiceUrl(webServiceUrl), versionTxt, productsXml, updatedUtcDate, overwrite);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        response = ws.UploadProductsEx2Async(QlmWebServiceUtils.soapExtension, versionTxt, productsXml, updatedUtcDate, overwrite).Result.result;
                    }
                    catch (System.AggregateException e)
                    {
                        // On this exact HRESULT the upload is retried through UploadProductsEx,
                        // which has no overwrite parameter, so the caller's overwrite choice is
                        // not passed on. Other AggregateExceptions are swallowed, leaving response
                        // empty.
                        if (Marshal.GetHRForException(e) == -2146233088)
                        {
                            response = ws.UploadProductsExAsync(QlmWebServiceUtils.soapExtension, versionTxt, productsXml, updatedUtcDate).Result.result;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMsg = string.Empty;
            bool success = ParseResults(response, ref licenseInfo, ref errorMsg);
            if (success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Protects the version information XML with the admin key and sends it with the product ID
        /// and version numbers. errorMessage is filled by ParseResults, whose boolean is returned.
        /// </summary>
        public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string response = string.Empty;
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            try
            {
                string versionInfoTxt = wsUtils.ProtectArgument(xmlVersionInformation, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateProductLatestVersionInformation(this, GetWebServiceUrl(webServiceUrl), versionInfoTxt, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension, versionInfoTxt, productID, majorVersion, minorVersion).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            bool success = ParseResults(response, ref licenseInfo, ref errorMessage);
            if (success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike DownloadProducts, this sends the caller's lastAffiliateUpdate as given. On the
        /// SOAP path it is replaced with the server's value, and on the .NET Core path it is passed
        /// by ref.
        /// </summary>
        public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string encryptedDataSet = string.Empty;
            try
            {
                string commandTxt = wsUtils.ProtectArgument("DownloadAffiliates", wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadAffiliates(this, GetWebServiceUrl(webServiceUrl), commandTxt, ref lastAffiliateUpdate, ref encryptedDataSet);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadAffiliatesRequest request = new QlmAspService.DownloadAffiliatesRequest(QlmWebServiceUtils.soapExtension, commandTxt, lastAffiliateUpdate, encryptedDataSet);
                    QlmAspService.DownloadAffiliatesResponse result = ws.DownloadAffiliatesAsync(request).Result;
                    response = result.result;
                    encryptedDataSet = result.eDataSet;
                    lastAffiliateUpdate = result.lastAffiliateUpdate;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            string errorMsg = string.Empty;
            // Unprotects into dataSet with the admin key. There is no fallback to the raw text,
            // and the unprotect error message is discarded.
            wsUtils.TryUnprotectArgument(encryptedDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMsg);
        }

        /// <summary>
        /// Requests the data set for one user group, whose name is protected with the admin key.
        /// The reply goes to response, and the data set is unprotected into dataSet.
        /// </summary>
        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string encryptedDataSet = string.Empty;
            try
            {
                string userGroupTxt = wsUtils.ProtectArgument(userGroup, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserGroup(this, GetWebServiceUrl(webServiceUrl), userGroupTxt, ref encryptedDataSet);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetUserGroupRequest request = new QlmAspService.GetUserGroupRequest(QlmWebServiceUtils.soapExtension, userGroupTxt, encryptedDataSet);
                    QlmAspService.GetUserGroupResponse result = ws.GetUserGroupAsync(request).Result;
                    response = result.result;
                    encryptedDataSet = result.eDataSet;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            string errorMsg = string.Empty;
            wsUtils.TryUnprotectArgument(encryptedDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMsg);
        }

        /// <summary>
        /// Requests the stored properties for a license key as a protected data set and unprotects
        /// it into dataSet.
        /// </summary>
        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckProfessionalApi(webServiceUrl);
            string encryptedDataSet = string.Empty;
            try
            {
                string aktxt = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DownloadComputerProperties(this, GetWebServiceUrl(webServiceUrl), aktxt, ref encryptedDataSet);
                }
                else
                {
                    QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadComputerPropertiesRequest request = new QlmAspService.DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension, aktxt, encryptedDataSet);
                    try
                    {
                        QlmAspService.DownloadComputerPropertiesResponse result = ws.DownloadComputerPropertiesAsync(request).Result;
                        response = result.result;
                        encryptedDataSet = result.eDataSet;
                    }
                    catch (System.AggregateException e)
                    {
                        // On this exact HRESULT, response becomes a result XML built from the
                        // exception with an empty message. Any other AggregateException is
                        // rethrown, and because it is not a WebException it escapes to the caller.
                        if (Marshal.GetHRForException(e) == -2146233088)
                        {
                            response = BuildResultXml("", e);
                        }
                        else
                        {
                            throw e;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, e, webServiceUrl);
            }

            string errorMsg = string.Empty;
            // After a failure encryptedDataSet is still empty, so dataSet is left to whatever
            // TryUnprotectArgument does with empty input.
            wsUtils.TryUnprotectArgument(encryptedDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMsg);
        }

        /// <summary>
        /// Expands environment variables in filePath and returns an absolute path. A name with no
        /// folder part, such as "settings.xml", is placed in the folder of the executing assembly.
        /// When createPath is true, the folder is created if it is missing.
        /// </summary>
        private string ResolveFolderPath(string filePath, bool createPath)
        {
            string absPath = Environment.ExpandEnvironmentVariables(filePath);
            string dir = Path.GetDirectoryName(absPath);
            // An empty directory part means a bare file name. Combining it with the assembly
            // folder is what makes the returned path absolute.
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                absPath = Path.Combine(dir, absPath);
            }

            if (createPath)
            {
                if (!Directory.Exists(dir))
                {
                    try
                    {
                        Directory.CreateDirectory(dir);
                    }
                    catch (Exception e)
                    {
                        // A failed folder creation is logged with these event codes and not
                        // thrown, so the path is still returned even though its folder may not
                        // exist.
                        string msgError = string.Format("Failed to create folder {0}. Error: {1}", dir, e.Message);
                        LogEvent(1, 730, THIS_MODULE, msgError);
                    }
                }
            }

            return absPath;
        }
    }
}
