/*
 * Handles organizations on a remote license web service and converts data between local interface
 * types and the service's proxy types. DeleteOrganization and GetOrganization follow the same
 * order: start a license session, configure the service for the URL, encrypt the organization name
 * into an auth value, then pick an HTTP POST path or a SOAP client path from an availability
 * check. A caught WebException becomes an error message in the response text. The static and
 * private converters copy organization, customer, argument and license fields one by one between
 * the two type families.
 */
using QlmAspService;
using QlmCommonLib;
using QlmLicenseLib.QlmWebService;
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        ///  Delete an Organization from QLM. Only existing Organizations can be deleted, so make sure the Organization already exisits.
        /// </summary>
        public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // success stays false unless the parse below accepts the response, whether the request
            // failed or not.
            bool success = false;
            response = string.Empty;
            // The session start and service configuration run outside the try, so any exception
            // they throw reaches the caller.
            LicenseSessionStarter.Start(this);
            ServiceConfigurer.Configure(this, webServiceUrl);

            try
            {
                // This converted copy is only sent on the SOAP path; its Name is overwritten with
                // the encrypted value right after.
                QlmAspService.QlmOrganizationInfo asporgInfo = OrganizationInfoConverter.Convert(orgInfo);
                // Encrypts the organization's name with wsUtils, the key encoding wsUtils supplies
                // and the instance's encryptionEncoding, so the service receives this value in the
                // Name field instead of the plain name.
                string authValue = ActivationKeyEncryptor.Encrypt(wsUtils, OrganizationNameMapper.Get(orgInfo), KeyEncodingProvider.Get(wsUtils), encryptionEncoding);
                asporgInfo.Name = authValue;

                // true selects an HTTP POST to the resolved endpoint; false selects the SOAP
                // client branch.
                bool isHttpPostWebRequestAttempt = ServiceAvailabilityChecker.Check(this, webServiceUrl);

                if (isHttpPostWebRequestAttempt)
                {
                    // The POST path builds its own organization object from orgInfo instead of
                    // reusing asporgInfo, so the encrypted name has to be set on it separately.
                    QlmOrganizationInfo organizationInfo = OrganizationDetailsMapper.Get(orgInfo);
                    OrganizationNameUpdater.Set(organizationInfo, authValue);
                    response = OrganizationDeletePoster.Post(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), organizationInfo);
                }
                else
                {
                    // The client is built from the URL, the instance's service config and
                    // enableSoapExtension; the static QlmWebServiceUtils.soapExtension goes with
                    // the delete call, and only the response string of the result is kept.
                    QlmLicenseLib.QlmWebService.QlmService qlmWebService = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.Get(this), enableSoapExtension);
                    response = OrganizationDeleteResultReader.Get(OrganizationDeleteCaller.Call(qlmWebService, QlmWebServiceUtils.soapExtension, asporgInfo)).response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                // Only WebException is caught here; the built message replaces the response and is
                // still handed to the parser below.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), webEx, webServiceUrl);
            }

            // Parsing runs even after a caught network error, on whatever text response now holds;
            // the parsed licenseInfo and errorMessage are discarded and only the true or false
            // result matters.
            try
            {
                string errorMessage = string.Empty;
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

                if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref errorMessage))
                {
                    success = true;
                }
            }
            catch (System.Net.WebException webEx)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), webEx, webServiceUrl);
            }
            // The caller gets the outcome in the return value and the raw service or error text
            // through response.
            return success;
        }

        /// <summary>
        /// Get the settings of an existing Organization. The GetOrganization service retrieves all the details of the Organization.
        /// </summary>
        public IQlmOrganizationInfo? GetOrganization(string webServiceUrl, int orgID, string orgName)
        {
            // This object exists only to produce the auth value from orgID and orgName; it is not
            // returned.
            IQlmOrganizationInfo organizationInfo;
            string response = string.Empty;
            // Stays null unless the SOAP path completes, so a caught WebException leads to a null
            // result.
            QlmAspService.QlmOrganizationInfo? qlmOrganizationInfo = null;
            LicenseSessionStarter.Start(this);
            ServiceConfigurer.Configure(this, webServiceUrl);

            try
            {
                organizationInfo = OrganizationInfoFactory.Create();
                OrganizationIdSetter.Set(organizationInfo, orgID);
                organizationInfo.Name = orgName;
                // Same encryption as in DeleteOrganization, applied to the orgName passed in.
                string authValue = ActivationKeyEncryptor.Encrypt(wsUtils, OrganizationNameMapper.Get(organizationInfo), KeyEncodingProvider.Get(wsUtils), encryptionEncoding);

                bool isHttpPostWebRequestAttempt = ServiceAvailabilityChecker.Check(this, webServiceUrl);

                if (isHttpPostWebRequestAttempt)
                {
                    // The POST path sends orgID and the auth value and returns the parsed HTTP
                    // reply straight away, bypassing the conversion at the end.
                    string httpResponse = OrganizationGetPoster.Post(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), orgID, authValue);
                    return OrganizationResponseParser.Parse(httpResponse);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmWebService = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.Get(this), enableSoapExtension);
                    // The request carries the static soap extension, the id and the auth value;
                    // the reply's organizationInfo is kept for conversion and its response string
                    // goes into response.
                    QlmAspService.GetOrganizationRequest getOrganizationRequest = OrganizationRequestFactory.Create(QlmWebServiceUtils.soapExtension, orgID, authValue);
                    QlmAspService.GetOrganizationResponse response2 = OrganizationResponseReader.Get(OrganizationGetCaller.Call(qlmWebService, getOrganizationRequest));
                    qlmOrganizationInfo = response2.organizationInfo;
                    response = response2.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                // The error text goes into a local only; the method then returns null because
                // qlmOrganizationInfo was never set.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), webEx, webServiceUrl);
            }

            // Only the SOAP path reaches here with data; it is converted back to the local
            // interface type.
            return qlmOrganizationInfo != null ? AspOrganizationInfoConverter.Convert(qlmOrganizationInfo) : null;
        }

        /// <summary>
        /// Copies forty fields from a service-side LicenseInfo into a new local one in a fixed
        /// order. A null input returns null even though the return type is non-nullable; null! only
        /// silences the compiler.
        /// </summary>
        internal static LicenseInfo ConvertLicenseInfo(QlmAspService.LicenseInfo aspLicenseInfo)
        {
            if (aspLicenseInfo == null)
                return null!;

            LicenseInfo licenseInfo = LicenseInfoFactory.Create();
            // The empty catch below swallows any failure: fields copied before it keep their
            // values and the rest stay as the factory created them, and the object is still
            // returned.
            try
            {
                // Fields 01, 03, 11 and 33 are date strings parsed with a format taken from the
                // resource lookup and the current clock value; 01, 11 and 33 use the same resource
                // id, 03 uses another.
                LicenseField01Setter.Set(licenseInfo, DateStringParser.Parse(AspLicenseField01Getter.Get(aspLicenseInfo), StringResourceLookup.Get(96233), ClockProvider.Get()));
                LicenseField02Setter.Set(licenseInfo, AspLicenseField02Getter.Get(aspLicenseInfo));
                LicenseField03Setter.Set(licenseInfo, DateStringParser.Parse(AspLicenseField03Getter.Get(aspLicenseInfo), StringResourceLookup.Get(96130), ClockProvider.Get()));
                LicenseField04Setter.Set(licenseInfo, AspLicenseField04Getter.Get(aspLicenseInfo));
                LicenseField05Setter.Set(licenseInfo, AspLicenseField05Getter.Get(aspLicenseInfo));
                LicenseField06Setter.Set(licenseInfo, AspLicenseField06Getter.Get(aspLicenseInfo));
                LicenseField07Setter.Set(licenseInfo, AspLicenseField07Getter.Get(aspLicenseInfo));
                LicenseField08Setter.Set(licenseInfo, AspLicenseField08Getter.Get(aspLicenseInfo));
                LicenseField09Setter.Set(licenseInfo, AspLicenseField09Getter.Get(aspLicenseInfo));
                LicenseField10Setter.Set(licenseInfo, AspLicenseField10Getter.Get(aspLicenseInfo));
                LicenseField11Setter.Set(licenseInfo, DateStringParser.Parse(AspLicenseField11Getter.Get(aspLicenseInfo), StringResourceLookup.Get(96233), ClockProvider.Get()));
                LicenseField12Setter.Set(licenseInfo, AspLicenseField12Getter.Get(aspLicenseInfo));
                LicenseField13Setter.Set(licenseInfo, AspLicenseField13Getter.Get(aspLicenseInfo));
                LicenseField14Setter.Set(licenseInfo, AspLicenseField14Getter.Get(aspLicenseInfo));
                // Fields 15, 26 and 27 are cast to the local enums ELicenseModel, EComputerType
                // and EOrderStatus; a C# enum cast does not check range, so a value with no
                // matching member still passes through.
                LicenseField15Setter.Set(licenseInfo, (ELicenseModel)AspLicenseField15Getter.Get(aspLicenseInfo));
                LicenseField16Setter.Set(licenseInfo, AspLicenseField16Getter.Get(aspLicenseInfo));
                LicenseField17Setter.Set(licenseInfo, AspLicenseField17Getter.Get(aspLicenseInfo));
                LicenseField18Setter.Set(licenseInfo, AspLicenseField18Getter.Get(aspLicenseInfo));
                LicenseField19Setter.Set(licenseInfo, AspLicenseField19Getter.Get(aspLicenseInfo));
                LicenseField20Setter.Set(licenseInfo, AspLicenseField20Getter.Get(aspLicenseInfo));
                LicenseField21Setter.Set(licenseInfo, AspLicenseField21Getter.Get(aspLicenseInfo));
                LicenseField22Setter.Set(licenseInfo, AspLicenseField22Getter.Get(aspLicenseInfo));
                LicenseField23Setter.Set(licenseInfo, AspLicenseField23Getter.Get(aspLicenseInfo));
                LicenseField24Setter.Set(licenseInfo, AspLicenseField24Getter.Get(aspLicenseInfo));
                LicenseField25Setter.Set(licenseInfo, AspLicenseField25Getter.Get(aspLicenseInfo));
                LicenseField26Setter.Set(licenseInfo, (EComputerType)AspLicenseField26Getter.Get(aspLicenseInfo));
                LicenseField27Setter.Set(licenseInfo, (EOrderStatus)AspLicenseField27Getter.Get(aspLicenseInfo));
                LicenseField28Setter.Set(licenseInfo, AspLicenseField28Getter.Get(aspLicenseInfo));
                LicenseField29Setter.Set(licenseInfo, AspLicenseField29Getter.Get(aspLicenseInfo));
                LicenseField30Setter.Set(licenseInfo, AspLicenseField30Getter.Get(aspLicenseInfo));
                LicenseField31Setter.Set(licenseInfo, AspLicenseField31Getter.Get(aspLicenseInfo));
                LicenseField32Setter.Set(licenseInfo, AspLicenseField32Getter.Get(aspLicenseInfo));
                LicenseField33Setter.Set(licenseInfo, DateStringParser.Parse(AspLicenseField33Getter.Get(aspLicenseInfo), StringResourceLookup.Get(96233), ClockProvider.Get()));
                LicenseField34Setter.Set(licenseInfo, AspLicenseField34Getter.Get(aspLicenseInfo));
                LicenseField35Setter.Set(licenseInfo, AspLicenseField35Getter.Get(aspLicenseInfo));
                LicenseField36Setter.Set(licenseInfo, AspLicenseField36Getter.Get(aspLicenseInfo));
                LicenseField37Setter.Set(licenseInfo, AspLicenseField37Getter.Get(aspLicenseInfo));
                LicenseField38Setter.Set(licenseInfo, AspLicenseField38Getter.Get(aspLicenseInfo));
                LicenseField39Setter.Set(licenseInfo, AspLicenseField39Getter.Get(aspLicenseInfo));
                LicenseField40Setter.Set(licenseInfo, AspLicenseField40Getter.Get(aspLicenseInfo));
            }
            catch { }
            return licenseInfo;
        }

        /// <summary>
        /// Builds a new service-side customer object from the local customer, one field at a time;
        /// some fields come through plain readers and others through mapper helpers.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ConvertCustomerInfo(IQlmCustomerInfo qlmCustomerInfo)
        {
            QlmAspService.QlmCustomerInfo customerInfo = new QlmAspService.QlmCustomerInfo();

            AspCustomerAddress1Setter.Set(customerInfo, Address1Reader.Get(qlmCustomerInfo));
            AspCustomerAddress2Setter.Set(customerInfo, Address2Reader.Get(qlmCustomerInfo));
            AspCustomerCitySetter.Set(customerInfo, CityReader.Get(qlmCustomerInfo));
            AspCustomerCompanySetter.Set(customerInfo, CompanyReader.Get(qlmCustomerInfo));
            AspCustomerCountrySetter.Set(customerInfo, CountryReader.Get(qlmCustomerInfo));
            AspCustomerCreatedByAffiliateSetter.Set(customerInfo, CreatedByAffiliateReader.Get(qlmCustomerInfo));
            AspCustomerCreationDateSetter.Set(customerInfo, CreationDateReader.Get(qlmCustomerInfo));
            AspCustomerIdSetter.Set(customerInfo, CustomerIdReader.Get(qlmCustomerInfo));
            AspCustomerAddressSetter.Set(customerInfo, AddressMapper.Get(qlmCustomerInfo));
            AspCustomerCountryMappingSetter.Set(customerInfo, CountryMapper.Get(qlmCustomerInfo));
            AspCustomerNameSetter.Set(customerInfo, CustomerNameMapper.Get(qlmCustomerInfo));
            AspCustomerMailListSetter.Set(customerInfo, CustomerMailListMapper.Get(qlmCustomerInfo));
            AspCustomerIpSetter.Set(customerInfo, CustomerIpMapper.Get(qlmCustomerInfo));
            AspCustomerLoginNameSetter.Set(customerInfo, LoginNameReader.Get(qlmCustomerInfo));
            AspCustomerCompanyMappingSetter.Set(customerInfo, CompanyMapper.Get(qlmCustomerInfo));
            AspCustomerModifiedDateSetter.Set(customerInfo, ModifiedDateReader.Get(qlmCustomerInfo));
            AspCustomerNotesSetter.Set(customerInfo, CustomerNotesMapper.Get(qlmCustomerInfo));
            // The organization id is read from the object CustomerConsentMapper returns rather
            // than from the customer directly.
            AspCustomerOrganizationIdSetter.Set(customerInfo, OrganizationIdGetter.Get(CustomerConsentMapper.Get(qlmCustomerInfo)));
            AspCustomerPhoneSetter.Set(customerInfo, CustomerPhoneMapper.Get(qlmCustomerInfo));
            // Besides the individual fields, a serialized form of the whole customer is stored on
            // the service object.
            AspCustomerSerializedInfoSetter.Set(customerInfo, CustomerInfoSerializer.Serialize(qlmCustomerInfo));
            AspCustomerExtraField1Setter.Set(customerInfo, CustomerExtraField1Reader.Get(qlmCustomerInfo));
            AspCustomerStateSetter.Set(customerInfo, CustomerStateMapper.Get(qlmCustomerInfo));
            AspCustomerExtraField2Setter.Set(customerInfo, CustomerExtraField2Reader.Get(qlmCustomerInfo));
            AspCustomerZipSetter.Set(customerInfo, CustomerZipMapper.Get(qlmCustomerInfo));
            AspCustomerUserData1Setter.Set(customerInfo, UserData1Reader.Get(qlmCustomerInfo));
            AspCustomerExternalIdSetter.Set(customerInfo, ExternalIdReader.Get(qlmCustomerInfo));
            AspCustomerEmailDistributionListSetter.Set(customerInfo, EmailDistributionListReader.Get(qlmCustomerInfo));

            return customerInfo;
        }

        /// <summary>
        /// Copies OrgID, the name and six other fields into a new service-side organization; the
        /// reverse direction is ConvertAspOrganizationInfo.
        /// </summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            QlmAspService.QlmOrganizationInfo organizationInfo;

            organizationInfo = new QlmAspService.QlmOrganizationInfo();
            AspOrganizationField1Setter.Set(organizationInfo, OrganizationField1Getter.Get(oi));
            AspOrganizationField2Setter.Set(organizationInfo, OrganizationField2Getter.Get(oi));
            // The name is copied unencrypted; a caller that needs the auth value in Name must
            // overwrite it, as DeleteOrganization does with its own converted object.
            organizationInfo.Name = OrganizationNameMapper.Get(oi);
            organizationInfo.OrgID = OrganizationIdGetter.Get(oi);
            AspOrganizationField3Setter.Set(organizationInfo, OrganizationField3Getter.Get(oi));
            AspOrganizationField4Setter.Set(organizationInfo, OrganizationField4Getter.Get(oi));
            AspOrganizationField5Setter.Set(organizationInfo, OrganizationField5Getter.Get(oi));
            AspOrganizationField6Setter.Set(organizationInfo, OrganizationField6Getter.Get(oi));

            return organizationInfo;

        }

        /// <summary>
        /// Produces a service-side argument array of the same length, copying each element by
        /// index; an empty array gives an empty result, and a null args array throws when Length is
        /// read.
        /// </summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            QlmAspService.QlmArguments qlmAspArguments;

            qlmAspArguments = new QlmAspService.QlmArguments();
            qlmAspArguments.args = new QlmAspService.QlmArgument[qlmArguments.args.Length];
            for (int argCnt = 0; argCnt < qlmArguments.args.Length; ++argCnt)
            {
                QlmAspService.QlmArgument arg = new QlmAspService.QlmArgument();
                // Each element is fetched with Array.GetValue and cast to QlmArgument; an element
                // of another type throws InvalidCastException. For three arguments the loop fills
                // indexes 0, 1 and 2.
                arg.argName = ((QlmArgument)(qlmArguments.args.GetValue(argCnt))).argName;
                arg.argValue = ((QlmArgument)(qlmArguments.args.GetValue(argCnt))).argValue;
                // argName and argValue are copied as they are, while argType goes through
                // StringConverter to fit the service type.
                arg.argType = StringConverter.Convert(((QlmArgument)(qlmArguments.args.GetValue(argCnt))).argType);
                qlmAspArguments.args[argCnt] = arg;
            }

            return qlmAspArguments;
        }

        /// <summary>
        /// Mirrors ConvertQlmOrganizationInfo field for field, building a local organization from
        /// the service object; Name is copied as received, with no decryption.
        /// </summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            IQlmOrganizationInfo organizationInfo;

            organizationInfo = OrganizationInfoFactory.Create();
            OrganizationField1Setter.Set(organizationInfo, AspOrganizationField1Getter.Get(oi));
            OrganizationField2Setter.Set(organizationInfo, AspOrganizationField2Getter.Get(oi));
            organizationInfo.Name = oi.Name;
            OrganizationIdSetter.Set(organizationInfo, oi.OrgID);
            OrganizationField3Setter.Set(organizationInfo, AspOrganizationField3Getter.Get(oi));
            OrganizationField4Setter.Set(organizationInfo, AspOrganizationField4Getter.Get(oi));
            OrganizationField5Setter.Set(organizationInfo, AspOrganizationField5Getter.Get(oi));
            OrganizationField6Setter.Set(organizationInfo, AspOrganizationField6Getter.Get(oi));

            return organizationInfo;
        }
    }
}
