/*
 * Client calls to a license web service for downloading vendor and user-account data sets, looking
 * up products and vendor IDs, and getting activation keys from an order ID, user data or a legacy
 * key. Each method first calls LicenseSessionStarter.Start and ServiceUrlBinder.Bind, and most of
 * them encrypt their input with a key taken from wsUtils. When ServiceAvailabilityChecker.Check
 * passes, the call goes to a REST helper at the endpoint from ServiceEndpointResolver. Otherwise a
 * SOAP request is sent through a QlmService client built with the program data folder and the
 * enableSoapExtension flag. Raw responses are then parsed or validated into the values returned.
 */
using System;
using QlmLicenseLib.QlmWebService;
using QlmAspService;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Net;
using System.IO;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Sends the VendorID string from StringDef, encrypted with the KeyEncodingProvider key,
		/// together with lastVendorUpdate, and receives an encoded data set in the local str. The
		/// REST helper fills str and lastVendorUpdate through its ref parameters, while the SOAP
		/// branch copies them from the response fields. A WebException puts the ErrorMessageBuilder
		/// text in response and leaves str empty.
		/// </summary>
		public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
		{
			string str = string.Empty;
			response = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				// The vendor and user-account downloads use the KeyEncodingProvider key, while the
				// product and activation-key lookups use the ComputerKeyProvider key.
				string str2 = ActivationKeyEncryptor.Encrypt(this.wsUtils, StringDef.VendorID, KeyEncodingProvider.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					response = this.downloadVendorsRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str2, ref lastVendorUpdate, ref str);
				}
				else
				{
					// str is still empty at this point, so the SOAP request carries only the
					// encrypted ID and lastVendorUpdate.
					QlmAspService.DownloadVendorsRequest param = QlmWebServices.DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, str2, lastVendorUpdate, str);
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					DownloadVendorsResponse downloadVendors = qlmAspService_asmx.DownloadVendors(service, param);
					lastVendorUpdate = downloadVendors.lastVendorUpdate;
					str = downloadVendors.eDataSet;
					response = downloadVendors.result;
				}
			}
			catch (WebException exception)
			{
				response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), exception, webServiceUrl);
			}
			string message = string.Empty;
			// Runs after the try block, so it also runs when a WebException left str empty. The
			// validated result reaches the caller only through the ref dataSet, and message is not
			// returned.
			WebServiceCaller.ValidateDataSet(this.wsUtils, str, KeyEncodingProvider.GetKey(this.wsUtils), this.encryptionEncoding, ref dataSet, ref message);
		}

		/// <summary>
		/// Any WebException is swallowed, so the caller can detect a failed lookup only through the
		/// -1 defaults set below.
		/// </summary>
		public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
		{
			string eproductEntry = string.Empty;
			string dataSet = null;
			// These -1 values are what the caller gets if the service cannot be reached. In the
			// REST branch they change only if ParseProductByVendorProductID writes them.
			productID = -1;
			major = -1;
			minor = -1;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				string str2 = ActivationKeyEncryptor.Encrypt(this.wsUtils, vendorProductID, KeyEncodingProvider.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					eproductEntry = this.getProductByVendorProductIDRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str2);
					QlmWebServices.ParseProductByVendorProductID(eproductEntry, ref productID, ref major, ref minor, ref dataSet);
				}
				else
				{
					QlmAspService.GetProductByVendorProductIDRequest param = QlmWebServices.GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					GetProductByVendorProductIDResponse productByVendorProductID = qlmAspService_asmx.GetProductByVendorProductID(service, param);
					eproductEntry = productByVendorProductID.result;
					productID = productByVendorProductID.productID;
					major = productByVendorProductID.major;
					minor = productByVendorProductID.minor;
				}
			}
			catch (WebException)
			{
			}
		}

		/// <summary>
		/// Encrypts productName with the computer key and then checks the raw product text against
		/// an IQlmProductInfo built from the arguments. A swallowed WebException leaves eproduct
		/// empty, and validateProductResponse alone decides whether that gives null.
		/// </summary>
		public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
		{
			string eproduct = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				string str2 = ActivationKeyEncryptor.Encrypt(this.wsUtils, productName, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					eproduct = this.getProductRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str2, productID, major, minor);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					eproduct = qlmAspService_asmx.GetProduct(service, QlmWebServices.GetProductRequest(QlmWebServiceUtils.soapExtension, str2, productID, major, minor)).result;
				}
			}
			catch (WebException)
			{
			}
			ILicenseInfo info = LicenseInfoFactory.Create();
			string message = string.Empty;
			// Pre-filled with the requested name, ID and version, so the validator gets these
			// values as a starting point and can update them through the ref argument.
			IQlmProductInfo productInfo = QlmWebServices.GetProductResponse(productName, productID, major, minor);
			// Returns the product info only when validation succeeds, and otherwise returns null.
			if (this.validateProductResponse(eproduct, ref productInfo, ref message))
			{
				return productInfo;
			}
			return null;
		}

		/// <summary>
		/// dataSet is both input and output. On success it is replaced by the service's eDataSet,
		/// or by what the REST helper writes through ref.
		/// </summary>
		public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
		{
			string stringToEncrypt = StringDef.UserID;
			response = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			// Runs outside the try block, so an exception thrown here reaches the caller and is
			// not turned into a response string.
			string str3 = ActivationKeyEncryptor.Encrypt(this.wsUtils, stringToEncrypt, KeyEncodingProvider.GetKey(this.wsUtils), this.encryptionEncoding);
			try
			{
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					response = this.downloadUserAccountsRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str3, ref dataSet);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					QlmAspService.DownloadUserAccountsRequest param = QlmWebServices.DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);
					QlmAspService.DownloadUserAccountsResponse response2 = qlmAspService_asmx.DownloadUserAccounts(service, param);
					dataSet = response2.eDataSet;
					response = response2.result;
				}
			}
			catch (WebException exception)
			{
				response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), exception, webServiceUrl);
			}
		}

		/// <summary>
		/// user is sent unencrypted. The response, or the built error text after a WebException,
		/// goes through LicenseResponseParser, and VendorID is returned only when parsing succeeds.
		/// Otherwise the result is an empty string.
		/// </summary>
		public string GetVendorID(string webServiceUrl, string user, out string response)
		{
			string message = string.Empty;
			response = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					response = this.getVendorIDRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), user);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					response = qlmAspService_asmx.GetVendorIDEx(service, QlmWebServices.GetVendorIDRequest(QlmWebServiceUtils.soapExtension, user)).result;
				}
			}
			catch (WebException exception)
			{
				response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), exception, webServiceUrl);
			}
			ILicenseInfo info = LicenseInfoFactory.Create();
			if (LicenseResponseParser.Parse(this, response, ref info, ref message))
			{
				return info.VendorID;
			}
			return string.Empty;
		}

		/// <summary>
		/// Encrypts orderID with the computer key and sends it by REST or SOAP. The response is
		/// parsed into a fresh ILicenseInfo, and KeyDecoder.GetActivationKey then extracts the key
		/// from it. The raw or error text stays in response, so callers can show it when the return
		/// value is empty.
		/// </summary>
		public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
		{
			string str = string.Empty;
			response = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				string str2 = ActivationKeyEncryptor.Encrypt(this.wsUtils, orderID, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					response = this.getActivationKeyFromOrderIDRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str2);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					response = qlmAspService_asmx.GetActivationKeyFromOrderID(service, QlmWebServices.GetActivationKeyFromOrderIDRequest(QlmWebServiceUtils.soapExtension, str2)).response;
				}
			}
			catch (WebException exception)
			{
				// The error text is still fed to the parser below, so an unreachable server
				// usually ends in the empty-string return. What actually happens depends on how
				// LicenseResponseParser treats that text.
				response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), exception, webServiceUrl);
			}
			ILicenseInfo info = LicenseInfoFactory.Create();
			string message = string.Empty;
			// A failed parse gives an empty string, which is the only failure signal in the return
			// value.
			if (!LicenseResponseParser.Parse(this, response, ref info, ref message))
			{
				return string.Empty;
			}
			return KeyDecoder.GetActivationKey(info);
		}

		/// <summary>
		/// Same flow as GetActivationKeyFromOrderID, with the userData string encrypted and sent in
		/// place of an order ID.
		/// </summary>
		public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
		{
			string str = string.Empty;
			response = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				string str2 = ActivationKeyEncryptor.Encrypt(this.wsUtils, userData, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					response = this.getActivationKeyFromUserDataRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str2);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					response = qlmAspService_asmx.GetActivationKeyFromUserData(service, QlmWebServices.GetActivationKeyFromUserDataRequest(QlmWebServiceUtils.soapExtension, str2)).response;
				}
			}
			catch (WebException exception)
			{
				response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), exception, webServiceUrl);
			}
			ILicenseInfo info = LicenseInfoFactory.Create();
			string message = string.Empty;
			if (!LicenseResponseParser.Parse(this, response, ref info, ref message))
			{
				return string.Empty;
			}
			return KeyDecoder.GetActivationKey(info);
		}

		/// <summary>
		/// Same flow as the other activation-key lookups. The legacy key is encrypted with the
		/// computer key, and the activation key is taken from the parsed response, or an empty
		/// string is returned when parsing fails.
		/// </summary>
		public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
		{
			string str = string.Empty;
			response = string.Empty;
			LicenseSessionStarter.Start(this);
			ServiceUrlBinder.Bind(this, webServiceUrl);
			try
			{
				string str2 = ActivationKeyEncryptor.Encrypt(this.wsUtils, legacyKey, ComputerKeyProvider.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
				{
					response = this.getActivationKeyFromLegacyKeyRest(ServiceEndpointResolver.Resolve(this, webServiceUrl), str2);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetProgramDataFolder(this), this.enableSoapExtension);
					response = qlmAspService_asmx.GetActivationKeyFromLegacyKey(service, QlmWebServices.GetActivationKeyFromLegacyKeyRequest(QlmWebServiceUtils.soapExtension, str2)).response;
				}
			}
			catch (WebException exception)
			{
				response = ErrorMessageBuilder.Build(this, ErrorContextProvider.Get(), exception, webServiceUrl);
			}
			ILicenseInfo info = LicenseInfoFactory.Create();
			string message = string.Empty;
			if (!LicenseResponseParser.Parse(this, response, ref info, ref message))
			{
				return string.Empty;
			}
			// The parsed ILicenseInfo is passed to KeyDecoder, which returns the activation key
			// the caller receives.
			return KeyDecoder.GetActivationKey(info);
		}
	}
}
