/*
 * Sends organization delete and lookup requests to a license web service, and converts license,
 * customer, organization and argument data between this library's types and the service's types.
 * Both service calls first initialize the instance, configure the organization endpoint and
 * encrypt an organization key with a key read from wsUtils. The result of
 * ConnectionChecker.CheckConnection then picks the path: if it is true, a helper posts to the
 * resolved service URL; if it is false, a SOAP client is built and invoked. Only WebException is
 * caught, and its text is written into the response. The static converters copy fields one by one
 * into freshly created objects.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only when the final response text parses through LicenseResponseParser. The
        /// out response is always assigned: it holds the server reply, or error text from
        /// ErrorReporter after a WebException.
        /// </summary>
        public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            bool result = false;
            response = string.Empty;
            bool connected = false;
            QlmOrganizationInfo oi = null;
            QlmWebService.QlmService service = null;
            ILicenseInfo licenseInfo = null;

            // Initialization and endpoint setup run outside the try, so any exception they throw
            // reaches the caller rather than becoming response text.
            ServiceInitializer.Initialize(this);
            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                // The converted copy is built before the connection check because only the
                // fallback client path sends it, and its key is overwritten with the encrypted key
                // computed on the next line.
                QlmAspService.QlmOrganizationInfo aspOrgInfo = OrganizationInfoConverter.Convert(orgInfo);
                // The key is encrypted once and reused on both paths: it is set on aspOrgInfo here
                // and written as the code of oi when connected.
                string encryptedKey = InstanceHolder381.Encrypt(wsUtils, OrganizationKeyMapper.GetKey(orgInfo), AdminKeyReader.Read(wsUtils), encryptionEncoding);
                OrganizationLicenseRegistrar.SetKey(aspOrgInfo, encryptedKey);

                connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    oi = OrganizationInfoMapper.Map(orgInfo);
                    OrganizationCodeSetter.SetCode(oi, encryptedKey);
                    // The remover receives the URL from EndpointResolver rather than the raw
                    // webServiceUrl passed by the caller.
                    response = OrganizationRemover.Remove(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), oi);
                }
                else
                {
                    service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // Only the response string is kept from the invoke result; any other data the
                    // reply carries is not used.
                    response = DeleteOrganizationResultReader.Read(DeleteOrganizationInvoker.Invoke(service, QlmWebServiceUtils.soapExtension, aspOrgInfo)).response;
                }
            }
            catch (WebException e)
            {
                // Other exception types are not caught and propagate. After this, the second block
                // still parses the error text, so the result depends on whether that text parses.
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), e, webServiceUrl);
            }

            // Parsing runs on every path that reaches it, including after a caught WebException or
            // an empty response.
            try
            {
                string errorMessage = string.Empty;
                // A fresh licenseInfo and errorMessage are passed by ref, but both are discarded
                // once parsing ends; only the boolean outcome sets result.
                licenseInfo = LicenseInfoFactory.Create();
                if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref errorMessage))
                    result = true;
            }
            catch (WebException e)
            {
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), e, webServiceUrl);
            }
            return result;
        }
        /// <summary>
        /// Returns null when the fallback path gets no organization, or when a WebException is
        /// caught. On the connected path it returns whatever OrganizationResponseReader makes of
        /// the server text.
        /// </summary>
        public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
        {
            IQlmOrganizationInfo result = null;
            string response = string.Empty;
            QlmAspService.QlmOrganizationInfo orgInfo = null;

            ServiceInitializer.Initialize(this);
            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                // This temporary object carries orgID and orgName only so that
                // OrganizationKeyMapper can supply a key to encrypt. It is not returned: the
                // connected path returns early, and otherwise result is replaced below.
                result = OrganizationInfoFactory.Create();
                OrganizationIdSetter.SetId(result, orgID);
                CustomerNameSetter.SetName(result, orgName);
                string encryptedKey = InstanceHolder381.Encrypt(wsUtils, OrganizationKeyMapper.GetKey(result), AdminKeyReader.Read(wsUtils), encryptionEncoding);

                bool connected = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (connected)
                {
                    string serverResponse = OrganizationFetcher.Fetch(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), orgID, encryptedKey);
                    // The early return skips the conversion below. A WebException from Fetch still
                    // lands in the catch, after which orgInfo is null and null is returned.
                    return OrganizationResponseReader.Read(serverResponse);
                }

                QlmWebService.QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                QlmAspService.GetOrganizationRequest request = GetOrganizationRequestBuilder.Build(QlmWebServiceUtils.soapExtension, orgID, encryptedKey);
                QlmAspService.GetOrganizationResponse cor = GetOrganizationResultReader.Read(GetOrganizationInvoker.Invoke(service, request));
                orgInfo = cor.organizationInfo;
                response = cor.response;
            }
            catch (WebException e)
            {
                response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), e, webServiceUrl);
            }

            // On the fallback path the service's organization object decides the outcome:
            // converted if present, null if the service sent none.
            if (orgInfo != null)
                result = AspOrganizationInfoConverter.Convert(orgInfo);
            else
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// A null input gives null. Otherwise fields are copied in order, and the bare catch stops
        /// at the first failing read, parse or write. For example, if field 03 fails to parse,
        /// field 01 and the activation value are set, and every later field keeps its default from
        /// LicenseInfoFactory.Create.
        /// </summary>
        internal static LicenseInfo ConvertAspLicenseInfo(QlmAspService.LicenseInfo li)
        {
            if (li == null)
                return null;

            LicenseInfo licenseInfo = LicenseInfoFactory.Create();

            try
            {
                // Fields 01, 11 and 33 are parsed with the same resolved message key and culture,
                // and field 03 uses a different key. A parse failure aborts the rest of the copy
                // through the catch.
                LicenseField01Writer.Write(licenseInfo, DateParser.Parse(AspLicenseField01Reader.Read(li), MessageKeys.Resolve(123564), CultureProvider.GetCulture()));
                LicenseActivationWriter.Write(licenseInfo, LicenseActivationReader.Read(li));
                LicenseField03Writer.Write(licenseInfo, DateParser.Parse(AspLicenseField03Reader.Read(li), MessageKeys.Resolve(130428), CultureProvider.GetCulture()));
                LicenseField04Writer.Write(licenseInfo, AspLicenseField04Reader.Read(li));
                LicenseField05Writer.Write(licenseInfo, AspLicenseField05Reader.Read(li));
                LicenseExpiryWriter.Write(licenseInfo, LicenseExpiryReader.Read(li));
                LicenseProductWriter.Write(licenseInfo, LicenseProductReader.Read(li));
                LicenseOwnerWriter.Write(licenseInfo, LicenseOwnerReader.Read(li));
                LicenseField09Writer.Write(licenseInfo, AspLicenseField09Reader.Read(li));
                LicenseField10Writer.Write(licenseInfo, AspLicenseField10Reader.Read(li));
                LicenseField11Writer.Write(licenseInfo, DateParser.Parse(AspLicenseField11Reader.Read(li), MessageKeys.Resolve(123564), CultureProvider.GetCulture()));
                LicenseField12Writer.Write(licenseInfo, AspLicenseField12Reader.Read(li));
                LicenseField13Writer.Write(licenseInfo, AspLicenseField13Reader.Read(li));
                LicenseField14Writer.Write(licenseInfo, AspLicenseField14Reader.Read(li));
                // An explicit enum cast does not check that the value is a defined member, so an
                // unknown model number is stored as is. The same holds for the computer type and
                // order status casts below.
                LicenseModelWriter.Write(licenseInfo, (ELicenseModel)LicenseModelReader.Read(li));
                LicenseField16Writer.Write(licenseInfo, AspLicenseField16Reader.Read(li));
                LicenseField17Writer.Write(licenseInfo, AspLicenseField17Reader.Read(li));
                LicenseField18Writer.Write(licenseInfo, AspLicenseField18Reader.Read(li));
                LicenseField19Writer.Write(licenseInfo, AspLicenseField19Reader.Read(li));
                LicenseField20Writer.Write(licenseInfo, AspLicenseField20Reader.Read(li));
                LicenseField21Writer.Write(licenseInfo, AspLicenseField21Reader.Read(li));
                LicenseField22Writer.Write(licenseInfo, AspLicenseField22Reader.Read(li));
                LicenseField23Writer.Write(licenseInfo, AspLicenseField23Reader.Read(li));
                LicenseField24Writer.Write(licenseInfo, AspLicenseField24Reader.Read(li));
                LicenseField25Writer.Write(licenseInfo, AspLicenseField25Reader.Read(li));
                ComputerTypeWriter.Write(licenseInfo, (EComputerType)ComputerTypeReader.Read(li));
                OrderStatusWriter.Write(licenseInfo, (EOrderStatus)OrderStatusReader.Read(li));
                LicenseField28Writer.Write(licenseInfo, AspLicenseField28Reader.Read(li));
                LicenseField29Writer.Write(licenseInfo, AspLicenseField29Reader.Read(li));
                LicenseField30Writer.Write(licenseInfo, AspLicenseField30Reader.Read(li));
                LicenseField31Writer.Write(licenseInfo, AspLicenseField31Reader.Read(li));
                LicenseField32Writer.Write(licenseInfo, AspLicenseField32Reader.Read(li));
                LicenseField33Writer.Write(licenseInfo, DateParser.Parse(AspLicenseField33Reader.Read(li), MessageKeys.Resolve(123564), CultureProvider.GetCulture()));
                LicenseField34Writer.Write(licenseInfo, AspLicenseField34Reader.Read(li));
                LicenseField35Writer.Write(licenseInfo, AspLicenseField35Reader.Read(li));
                LicenseField36Writer.Write(licenseInfo, AspLicenseField36Reader.Read(li));
                LicenseField37Writer.Write(licenseInfo, AspLicenseField37Reader.Read(li));
                LicenseField38Writer.Write(licenseInfo, AspLicenseField38Reader.Read(li));
                LicenseField39Writer.Write(licenseInfo, AspLicenseField39Reader.Read(li));
                LicenseField40Writer.Write(licenseInfo, AspLicenseField40Reader.Read(li));
            }
            catch
            {
            }
            return licenseInfo;
        }
        /// <summary>
        /// Builds a new service-side customer object from the library's customer data by reading
        /// each value from cloneFromCI and writing it into ci; the order of the writes has no
        /// dependency between them.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ConvertQlmCustomerInfo(IQlmCustomerInfo cloneFromCI)
        {
            QlmAspService.QlmCustomerInfo ci = CustomerInfoFactory2.Create();
            AspCustomerCompanyWriter.Write(ci, CustomerCompanyMapper.Map(cloneFromCI));
            AspCustomerAddress1Writer.Write(ci, CustomerAddress1Mapper.Map(cloneFromCI));
            AspCustomerAddress2Writer.Write(ci, CustomerAddress2Mapper.Map(cloneFromCI));
            AspCustomerMobileWriter.Write(ci, CustomerMobileMapper.Map(cloneFromCI));
            AspCustomerZipWriter.Write(ci, CustomerZipMapper.Map(cloneFromCI));
            AspCustomerAffiliateWriter.Write(ci, CustomerAffiliateMapper.Map(cloneFromCI));
            AspCustomerField1Writer.Write(ci, CustomerField1Reader.Read(cloneFromCI));
            AspCustomerField2Writer.Write(ci, CustomerField2Reader.Read(cloneFromCI));
            // The customer id read from cloneFromCI is written into ci through LicenseSaver.Save.
            LicenseSaver.Save(ci, CustomerIdReader.Read(cloneFromCI));
            AspCustomerPhoneWriter.Write(ci, CustomerPhoneMapper.Map(cloneFromCI));
            AspCustomerNameWriter.Write(ci, CustomerNameMapper.Map(cloneFromCI));
            AspCustomerNotesWriter.Write(ci, CustomerNotesMapper.Map(cloneFromCI));
            AspCustomerCountryWriter.Write(ci, CustomerCountryMapper.Map(cloneFromCI));
            AspCustomerField3Writer.Write(ci, CustomerField3Reader.Read(cloneFromCI));
            AspCustomerFaxWriter.Write(ci, CustomerFaxMapper.Map(cloneFromCI));
            AspCustomerField4Writer.Write(ci, CustomerField4Reader.Read(cloneFromCI));
            AspCustomerIpWriter.Write(ci, CustomerIpMapper.Map(cloneFromCI));
            // Unlike the other fields, options are first unwrapped by CustomerOptionsReader and
            // then mapped.
            AspCustomerOptionsWriter.Write(ci, CustomerOptionsMapper.Map(CustomerOptionsReader.Unwrap(cloneFromCI)));
            AspCustomerEmailWriter.Write(ci, CustomerEmailMapper.Map(cloneFromCI));
            AspCustomerField5Writer.Write(ci, InstanceHolder361.Get(cloneFromCI));
            AspCustomerField6Writer.Write(ci, CustomerField6Reader.Read(cloneFromCI));
            AspCustomerCityWriter.Write(ci, CustomerCityMapper.Map(cloneFromCI));
            AspCustomerField7Writer.Write(ci, CustomerField7Reader.Read(cloneFromCI));
            AspCustomerStateWriter.Write(ci, CustomerStateMapper.Map(cloneFromCI));
            AspCustomerField8Writer.Write(ci, CustomerField8Reader.Read(cloneFromCI));
            AspCustomerField9Writer.Write(ci, CustomerField9Reader.Read(cloneFromCI));
            AspCustomerField10Writer.Write(ci, CustomerField10Reader.Read(cloneFromCI));
            return ci;
        }
        /// <summary>
        /// Static, so it can be used without an instance. The key is copied exactly as
        /// OrganizationKeyMapper returns it, without the encryption DeleteOrganization applies.
        /// </summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            QlmAspService.QlmOrganizationInfo orgInfo = QlmOrganizationInfoFactory.Create();
            AspOrganizationField1Writer.Write(orgInfo, OrganizationField1Reader.Read(oi));
            AspOrganizationField2Writer.Write(orgInfo, OrganizationField2Reader.Read(oi));
            OrganizationLicenseRegistrar.SetKey(orgInfo, OrganizationKeyMapper.GetKey(oi));
            // Organization options go through the same CustomerOptionsMapper used for customer
            // options, but here without the Unwrap step.
            AspOrganizationOptionsWriter.Write(orgInfo, CustomerOptionsMapper.Map(oi));
            AspOrganizationField3Writer.Write(orgInfo, OrganizationField3Reader.Read(oi));
            AspOrganizationField4Writer.Write(orgInfo, OrganizationField4Reader.Read(oi));
            AspOrganizationField5Writer.Write(orgInfo, OrganizationField5Reader.Read(oi));
            AspOrganizationField6Writer.Write(orgInfo, OrganizationField6Reader.Read(oi));
            return orgInfo;
        }
        /// <summary>
        /// Allocates an array sized to the argument count, then fills each slot with a new service
        /// argument. For example, three arguments give an array of length 3, filled at indices 0, 1
        /// and 2; an empty list gives a zero-length array and no loop passes.
        /// </summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            QlmAspService.QlmArguments a = QlmArgumentsFactory.Create();
            AspArgumentArrayWriter.Write(a, new QlmAspService.QlmArgument[CollectionCounter.Count(QlmArgumentListReader.GetList(qlmArguments))]);
            // The count is evaluated again on each pass, and slots are indexed into the array
            // allocated above, so the list must not grow while the loop runs or the index would
            // exceed that array.
            for (int i = 0; i < CollectionCounter.Count(QlmArgumentListReader.GetList(qlmArguments)); i++)
            {
                // Each element is stored into the array read back from a, and a is what is
                // returned.
                QlmAspService.QlmArgument[] arguments = AspArgumentArrayReader.Read(a);
                QlmAspService.QlmArgument arg = QlmArgumentFactory.Create();
                AspArgumentNameWriter.Write(arg, ArgumentNameReader.Read(QlmArgumentItemReader.GetAt(QlmArgumentListReader.GetList(qlmArguments), i)));
                AspArgumentDescriptionWriter.Write(arg, ArgumentDescriptionReader.Read(QlmArgumentItemReader.GetAt(QlmArgumentListReader.GetList(qlmArguments), i)));
                // The argument value is turned into text by SelfHolder0302.ToText before it is
                // stored, so the service-side argument holds a string form.
                AspArgumentValueWriter.Write(arg, SelfHolder0302.ToText(ArgumentValueReader.Read(QlmArgumentItemReader.GetAt(QlmArgumentListReader.GetList(qlmArguments), i))));
                arguments[i] = arg;
            }
            return a;
        }
        /// <summary>
        /// Reverse of ConvertQlmOrganizationInfo: builds a library organization object from the
        /// service's type, copying fields 1 to 5 plus the name, id and email through the same
        /// setters GetOrganization uses.
        /// </summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            IQlmOrganizationInfo orgInfo = OrganizationInfoFactory.Create();
            OrganizationField1Writer.Write(orgInfo, AspOrganizationField1Reader.Read(oi));
            OrganizationField2Writer.Write(orgInfo, AspOrganizationField2Reader.Read(oi));
            CustomerNameSetter.SetName(orgInfo, AspOrganizationNameReader.Read(oi));
            OrganizationIdSetter.SetId(orgInfo, AspOrganizationIdReader.Read(oi));
            CustomerEmailSetter.SetEmail(orgInfo, AspOrganizationEmailReader.Read(oi));
            OrganizationField3Writer.Write(orgInfo, AspOrganizationField3Reader.Read(oi));
            OrganizationField4Writer.Write(orgInfo, AspOrganizationField4Reader.Read(oi));
            OrganizationField5Writer.Write(orgInfo, AspOrganizationField5Reader.Read(oi));
            return orgInfo;
        }
    }
}
