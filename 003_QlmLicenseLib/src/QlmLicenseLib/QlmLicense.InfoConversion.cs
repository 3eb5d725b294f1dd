/*
 * Converts organization, customer, license and argument records between the library's own types
 * and the QlmAspService SOAP types, and uses those conversions to delete and fetch organizations
 * through a license web service. DeleteOrganization and GetOrganization each reset the service
 * session and initialize the web service for the given URL, then choose one of two transports
 * through UseQlmAspWebService. One transport is a direct invoke against the endpoint from
 * ResolveServiceEndpoint. The other is a SOAP client from CreateQlmService whose async call is
 * waited on with Result. Organization names are encrypted with wsUtils.CommonKey and
 * encryptionEncoding before they are sent, and a caught WebException becomes error-message text
 * instead of propagating.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Net;

    /// <summary>
    /// Represents the Qlm License component.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Removes an existing organization.
        /// </summary>
        /// <param name="webServiceUrl">Url to the web service</param>
        /// <param name="orgInfo">Organization IQlmOrganizationInfo object that includes the current organizationID.</param>
        /// <param name="response">Response string returned by the call.</param>
        /// <returns>True if deletion was successful, false if not successful.</returns>
        public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // success stays false unless ParseResults accepts the response, so a transport failure
            // returns false and leaves the error text in response.
            bool success = false;
            string encryptedOrgName = string.Empty;
            response = string.Empty;
            // The session reset and web-service initialization run outside the try, so any
            // exception they throw reaches the caller instead of becoming response text.
            ResetServiceSession();
            InitializeWebService(webServiceUrl);
            try
            {
                // ConvertQlmOrganizationInfo copies Name unchanged, so the plain name is
                // overwritten with the encrypted one before anything is sent.
                var soapCustomerInfo = ConvertQlmOrganizationInfo(orgInfo);
                encryptedOrgName = wsUtils.EncryptString(orgInfo.Name, wsUtils.CommonKey, encryptionEncoding);
                soapCustomerInfo.Name = encryptedOrgName;
                bool useAspNetWebService = UseQlmAspWebService(webServiceUrl);
                if (useAspNetWebService)
                {
                    // The direct path sends a QlmOrganizationInfo built from orgInfo instead of
                    // the SOAP object, and sets the encrypted name on that new object; orgInfo
                    // itself is never assigned to.
                    var orgInfoArg = new QlmOrganizationInfo(orgInfo);
                    orgInfoArg.Name = encryptedOrgName;
                    // Delete the organization
                    response = InvokeDeleteOrganization(ResolveServiceEndpoint(webServiceUrl), orgInfoArg);
                }
                else
                {
                    var soapClient = CreateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);
                    // Result blocks the calling thread until the asynchronous SOAP call has
                    // finished.
                    var argResponse = soapClient.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension, soapCustomerInfo).Result;
                    response = argResponse.response;
                }
            }
            catch (WebException wex)
            {
                // The error text placed in response still goes through ParseResults below, where
                // it decides the returned boolean.
                response = GetErrorMessage(QlmWebServiceUtils.WebExceptionErrorMsg, wex, webServiceUrl); 
            }

            // Parsing sits in its own try so that it runs on either the service reply or the error
            // text; the LicenseInfo and resp it fills are discarded, and only the boolean it
            // returns is used.
            try
            {
                string resp = string.Empty;
                ILicenseInfo licenseInfo = new LicenseInfo ();
                var isSuccess = ParseResults(response, ref licenseInfo, ref resp);
                if (isSuccess)
                {
                    success = true;
                }
            }
            catch (WebException wex)
            {
                response = GetErrorMessage(QlmWebServiceUtils.WebExceptionErrorMsg, wex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Retrieves an existing organization.
        /// </summary>
        /// <param name="webServiceUrl">Url to the web service</param>
        /// <param name="orgID">Organization ID to retrieve. Must be a valid and active organization ID.</param>
        /// <param name="orgName">Organization Name to retrieve. Must be a valid and active organization Name.</param>
        /// <returns>Organization orgId object or null, if organization doesn't exist.</returns>
        public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
        {
            // On the SOAP path this stays null if the call throws a WebException, and the method
            // then returns null.
            QlmAspService.QlmOrganizationInfo encryptedSoapOrganizationInfo = null;
            string response = string.Empty;
            ResetServiceSession();
            InitializeWebService(webServiceUrl);

            try
            {
                // Both the ID and the encrypted name are sent to the service, so the name is
                // encrypted even when the lookup is meant to be by ID.
                var unencryptedOrgInfo = new QlmOrganizationInfo();
                unencryptedOrgInfo.OrgID = orgID;
                unencryptedOrgInfo.Name = orgName;

                var encryptedOrgName = wsUtils.EncryptString(unencryptedOrgInfo.Name, wsUtils.CommonKey, encryptionEncoding);

                bool useAspNetWebService = UseQlmAspWebService(webServiceUrl);
                if (useAspNetWebService)
                {
                    // The direct path returns the result of ParseOrganizationInfo at once and does
                    // not go through DecryptQlmOrganizationInfo at the end of the method.
                    var result = InvokeGetOrganization(ResolveServiceEndpoint(webServiceUrl), orgID, encryptedOrgName);
                    return ParseOrganizationInfo(result);
                }
                else
                {
                    // The SOAP path keeps the returned organization, which is still encrypted, and
                    // decrypts it only after the try block.
                    var soapClient = CreateQlmService(webServiceUrl, CreateBinding(), enableSoapExtension);
                    var argRequest = new QlmAspService.GetOrganizationRequest(QlmWebServiceUtils.soapExtension, orgID, encryptedOrgName);
                    var argResponse = soapClient.GetOrganizationAsync(argRequest).Result;
                    encryptedSoapOrganizationInfo = argResponse.organizationInfo;
                    response = argResponse.response;
                }
            }
            catch (WebException wex)
            {
                response = GetErrorMessage(QlmWebServiceUtils.WebExceptionErrorMsg, wex, webServiceUrl);
            }

            // Only the SOAP path reaches this line with a value, and that object is decrypted
            // before it is returned.
            return encryptedSoapOrganizationInfo != null ? DecryptQlmOrganizationInfo(encryptedSoapOrganizationInfo) : null;
        }

        /// <summary>
        /// Converts a SOAP LicenseInfo to an IQlmLicenseInfo.
        /// </summary>
        /// <param name="licInfo">The soap license info.</param>
        /// <returns>An IQlmLicenseInfo object.</returns>
        internal static LicenseInfo ConvertAspLicenseInfo (QlmAspService.LicenseInfo licInfo)
        {
            // A null licInfo makes retLicInfo null, so the first assignment below throws; the
            // empty catch swallows that exception and null is returned. An exception partway
            // through instead returns an object with only the earlier fields filled.
            var retLicInfo = licInfo == null ? null : new LicenseInfo();
            try
            {
                // Only ProductName, Source, CustomerOrgName and ResellerOrgName go through
                // DateParser.Decrypt, each with a key from ResourceStringLookup and the encoding
                // from CultureProvider. Every other field is copied directly.
                retLicInfo.ProductName = DateParser.Decrypt(licInfo.ProductName, ResourceStringLookup.GetString(50176), CultureProvider.GetEncoding());
                retLicInfo.ProductID = licInfo.ProductID;
                retLicInfo.Source = DateParser.Decrypt(licInfo.Source, ResourceStringLookup.GetString(50195), CultureProvider.GetEncoding());
                retLicInfo.AdCampaign = licInfo.AdCampaign;
                retLicInfo.Attribute = licInfo.Attribute;
                retLicInfo.Attribute1 = licInfo.Attribute1;
                retLicInfo.Attribute2 = licInfo.Attribute2;
                retLicInfo.BatchID = licInfo.BatchID;
                retLicInfo.ComputerID = licInfo.ComputerID;
                retLicInfo.Country = licInfo.Country;
                retLicInfo.CustomerOrgName = DateParser.Decrypt(licInfo.CustomerOrgName, ResourceStringLookup.GetString(50176), CultureProvider.GetEncoding());
                retLicInfo.CustomerOrgID = licInfo.CustomerOrgID;
                retLicInfo.Description = licInfo.Description;
                retLicInfo.EditionType = licInfo.EditionType;
                // The enum casts keep the numeric value, so a number with no named member still
                // passes through unchanged.
                retLicInfo.LicenseModel = (ELicenseModel)licInfo.LicenseModel;
                retLicInfo.EmailOptOut = licInfo.EmailOptOut;
                retLicInfo.ID = licInfo.ID;
                retLicInfo.IPAddress = licInfo.IPAddress;
                retLicInfo.Key1X = licInfo.Key1X;
                retLicInfo.LicenseEndDate = licInfo.LicenseEndDate;
                retLicInfo.LicenseOptions = licInfo.LicenseOptions;
                retLicInfo.LicenseStartDate = licInfo.LicenseStartDate;
                retLicInfo.LicenseType = licInfo.LicenseType;
                retLicInfo.LicenseUserInfo = licInfo.LicenseUserInfo;
                retLicInfo.LicenseUserInfo1 = licInfo.LicenseUserInfo1;
                retLicInfo.ComputerType = (EComputerType)licInfo.ComputerType;
                retLicInfo.OrderStatus = (EOrderStatus)licInfo.OrderStatus;
                retLicInfo.MaintenancePlanEndDate = licInfo.MaintenancePlanEndDate;
                retLicInfo.MaintenancePlanStartDate = licInfo.MaintenancePlanStartDate;
                retLicInfo.OrderDate = licInfo.OrderDate;
                retLicInfo.OrderID = licInfo.OrderID;
                retLicInfo.ProductVersion = licInfo.ProductVersion;
                retLicInfo.ResellerOrgName = DateParser.Decrypt(licInfo.ResellerOrgName, ResourceStringLookup.GetString(50176), CultureProvider.GetEncoding());
                retLicInfo.ProductVersionString = licInfo.ProductVersionString;
                retLicInfo.Qty = licInfo.Qty;
                retLicInfo.RegisteredDateUtc = licInfo.RegisteredDateUtc;
                retLicInfo.Reseller = licInfo.Reseller;
                retLicInfo.ResellerOrderID = licInfo.ResellerOrderID;
                retLicInfo.ResellerOrgID = licInfo.ResellerOrgID;
                retLicInfo.Silent = licInfo.Silent;
            }
            catch
            {

            }
            return retLicInfo;
        }

        /// <summary>
        /// Converts an IQlmCustomerInfo to a SOAP IQlmCustomerInfo.
        /// </summary>
        /// <param name="customerInfo">The customer info to convert.</param>
        /// <returns>A SOAP IQlmCustomerInfo object.</returns>
        private QlmAspService.QlmCustomerInfo ConvertQlmCustomerInfo(IQlmCustomerInfo customerInfo)
        {
            // Unlike the organization path, Name is copied here without encryption, and there is
            // no try/catch, so an exception from any property read reaches the caller.
            var soapCustomerInfo = new QlmAspService.QlmCustomerInfo();

            soapCustomerInfo.ID = customerInfo.ID;
            soapCustomerInfo.Name = customerInfo.Name;
            soapCustomerInfo.Email = customerInfo.Email;
            soapCustomerInfo.Country = customerInfo.Country;
            soapCustomerInfo.Address = customerInfo.Address;
            soapCustomerInfo.City = customerInfo.City;
            soapCustomerInfo.Mailbox = customerInfo.Mailbox;
            soapCustomerInfo.PostalCode = customerInfo.PostalCode;
            soapCustomerInfo.IPAddress = customerInfo.IPAddress;
            soapCustomerInfo.Prov = customerInfo.Prov;
            soapCustomerInfo.Attribute = customerInfo.Attribute;
            soapCustomerInfo.Attribute1 = customerInfo.Attribute1;
            soapCustomerInfo.Attribute2 = customerInfo.Attribute2;
            soapCustomerInfo.Company = customerInfo.Company;
            soapCustomerInfo.CompanyUrl = customerInfo.CompanyUrl;
            soapCustomerInfo.Department = customerInfo.Department;
            soapCustomerInfo.Notes = customerInfo.Notes;
            // This reads customerInfo.Organization, so a customer whose Organization is null
            // throws a NullReferenceException here.
            soapCustomerInfo.OrgID = customerInfo.Organization.OrgID;
            soapCustomerInfo.PrimaryDomain = customerInfo.PrimaryDomain;
            // FullName is built by CustomerInfoEncoder from the whole customerInfo object instead
            // of being copied from a single property.
            soapCustomerInfo.FullName = CustomerInfoEncoder.Encode(customerInfo);
            soapCustomerInfo.RegisteredDateUtc = customerInfo.RegisteredDateUtc;
            soapCustomerInfo.Status = customerInfo.Status;
            soapCustomerInfo.TaxCode = customerInfo.TaxCode;
            soapCustomerInfo.TitleID = customerInfo.TitleID;
            soapCustomerInfo.URL = customerInfo.URL;
            soapCustomerInfo.Domains = customerInfo.Domains;
            soapCustomerInfo.ClassCode = customerInfo.ClassCode;
            
            return soapCustomerInfo;
        }

        /// <summary>
        /// Converts an IQlmOrganizationInfo to a SOAP IQlmOrganizationInfo.
        /// </summary>
        /// <param name="oi">The organization info to convert.</param>
        /// <returns>A SOAP IQlmOrganizationInfo object.</returns>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            QlmAspService.QlmOrganizationInfo soapOrgIntoArg = null;
            // Despite the variable name, nothing is encrypted here; Name is copied as given, and
            // DeleteOrganization replaces it with the encrypted value afterward.
            QlmAspService.QlmOrganizationInfo encryptedSoapOrgIntoArg = new QlmAspService.QlmOrganizationInfo();

            // A null oi throws a NullReferenceException at this first read, because the method has
            // no null check on its argument.
            encryptedSoapOrgIntoArg.PrimaryContactID = oi.PrimaryContactID;
            encryptedSoapOrgIntoArg.SecondaryContactID = oi.SecondaryContactID;
            encryptedSoapOrgIntoArg.Name = oi.Name;
            encryptedSoapOrgIntoArg.OrgID = oi.OrgID;
            encryptedSoapOrgIntoArg.Notes = oi.Notes;
            encryptedSoapOrgIntoArg.AcquireLicenses = oi.AcquireLicenses;
            encryptedSoapOrgIntoArg.UserGroupID = oi.UserGroupID;
            encryptedSoapOrgIntoArg.Domains = oi.Domains;

            // The object was created a few lines above, so this test always passes and the method
            // returns the new object, never null.
            if (encryptedSoapOrgIntoArg != null)
            {
                soapOrgIntoArg = encryptedSoapOrgIntoArg;
            }

            return soapOrgIntoArg;
        }

        /// <summary>
        /// Converts an an array of QlmArgument to a SOAP array of QlmArgument
        /// </summary>
        /// <param name="qlmArguments">The array of QlmArgument</param>
        /// <returns>A SOAP array of QlmArgument</returns>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            QlmAspService.QlmArguments soapQlmArguments = null;

            soapQlmArguments = new QlmAspService.QlmArguments();
            // The SOAP array has exactly Args.Count slots, filled index by index in the same
            // order. An empty Args gives an empty array, and a null qlmArguments or Args throws
            // before any copying.
            soapQlmArguments.Args = new QlmAspService.QlmArgument[qlmArguments.Args.Count];
            for (int i = 0; i < qlmArguments.Args.Count; i++)
            {
                var argument = new QlmAspService.QlmArgument();
                argument.Name = qlmArguments.Args[i].Name;
                argument.Encrypt = qlmArguments.Args[i].Encrypt;
                // Name and Encrypt are copied as they are, while Value is turned into text by
                // StringBuilderText.ToText before it is placed in the SOAP argument.
                argument.Value = StringBuilderText.ToText(qlmArguments.Args[i].Value);
                soapQlmArguments.Args[i] = argument;
            }

            return soapQlmArguments;
        }

        /// <summary>
        /// Converts a SOAP IQlmOrganizationInfo to an IQlmOrganizationInfo.
        /// </summary>
        /// <param name="oi">The organization info to convert.</param>
        /// <returns>An IQlmOrganizationInfo object.</returns>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            IQlmOrganizationInfo orgInfo = null;
            // A null oi throws at the first property read below, because the method does not check
            // its argument.
            var retOi = new QlmOrganizationInfo();

            retOi.PrimaryContactID = oi.PrimaryContactID;
            retOi.SecondaryContactID = oi.SecondaryContactID;
            retOi.Name = oi.Name;
            retOi.OrgID = oi.OrgID;
            // This direction reads Company and Notes, while ConvertQlmOrganizationInfo writes
            // Notes and not Company. A round trip therefore doesn't carry Company across.
            retOi.Company = oi.Company;
            retOi.Notes = oi.Notes;
            retOi.AcquireLicenses = oi.AcquireLicenses;
            retOi.UserGroupID = oi.UserGroupID;
            retOi.Domains = oi.Domains;

            // retOi was just constructed, so this check always passes and the method returns
            // retOi, never null.
            if (retOi != null)
            {
                orgInfo = retOi;
            }

            return orgInfo;
        }
    }
}
