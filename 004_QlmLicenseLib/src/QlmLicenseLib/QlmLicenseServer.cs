using System;
using System.Diagnostics;
using System.Text;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region public methods

		/// <summary>
		/// Same as Ex8 but with an empty order ID.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features,
			int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
			string qlmVersion, string vendor,
			string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties,
			out string response)
		{
			CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor,
			userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, string.Empty,
			out response);
		}

		/// <summary>
		/// True only when the URL returned by GetWebServiceUrl contains QlmUtils.QlmNetCoreService;
		/// every other address is sent to the old SOAP service.
		/// </summary>
		public bool UseNetCoreServer(string webServiceUrl)
		{
			return GetWebServiceUrl(webServiceUrl).Contains(QlmUtils.QlmNetCoreService) ? true : false;
		}

		/// <summary>
		/// Sends the request either to the newer server interface or to the old SOAP service,
		/// chosen by whether the resolved URL contains the .NET Core service marker. Only
		/// System.Net.WebException is caught and turned into an error response; other exceptions,
		/// including an AggregateException from waiting on the SOAP task, reach the caller.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features,
			int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
			string qlmVersion, string vendor,
			string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID,
			out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			SetupWebService(webServiceUrl);

			try
			{
				// The email is encrypted with the admin key, not the communication key used by the
				// trial and feature requests, so this call needs admin access on the server.
				string emailEncrypt = wsUtils.EncryptForTransport(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx4(this, GetWebServiceUrl(webServiceUrl), emailEncrypt, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
						useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
				}
				else
				{
					// old ASMX web service
					QlmLicenseLib.QlmWebService.QlmService svc = ConstructServiceForProduct(webServiceUrl, GUID, enableSoapExtension);
					// Blocks on the asynchronous SOAP call through .Result, so this method stays
					// synchronous for callers.
					response = svc.IssueActivationKeyEx4Async(QlmWebServiceUtils.soapExtension, emailEncrypt, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
						qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Same flow as Ex8, but the maintenance plan is given as an expiry date instead of a flag,
		/// and the request goes to the Ex5 endpoint on both paths.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features,
			int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
			string qlmVersion, string vendor,
			string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID,
			out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			SetupWebService(webServiceUrl);

			try
			{
				string emailEncrypt = wsUtils.EncryptForTransport(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx5(this, GetWebServiceUrl(webServiceUrl), emailEncrypt, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense,
						useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
				}
				else
				{
					// old ASMX web service
					QlmLicenseLib.QlmWebService.QlmService svc = ConstructServiceForProduct(webServiceUrl, GUID, enableSoapExtension);
					response = svc.IssueActivationKeyEx5Async(QlmWebServiceUtils.soapExtension, emailEncrypt, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey,
						qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}
		/// <summary>
		/// The old SOAP service cannot take QlmArguments directly, so the arguments are converted
		/// first on that path only; the newer interface receives the object as it is.
		/// </summary>
		public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			SetupWebService(webServiceUrl);

			try
			{
				string emailEncrypt = wsUtils.EncryptForTransport(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.CreateActivationKeyFromArgs(this, GetWebServiceUrl(webServiceUrl), emailEncrypt, arguments);
				}
				else
				{
					// old ASMX web service
					var args = ConvertQlmArguments(arguments);
					QlmLicenseLib.QlmWebService.QlmService svc = ConstructServiceForProduct(webServiceUrl, GUID, enableSoapExtension);
					response = svc.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension, emailEncrypt, args).Result.response;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Same flow as the activation key methods: the email is encrypted with the admin key and
		/// the request goes to one of the two services.
		/// </summary>
		public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats,
			bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
			string orderID, int orderStatus, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			SetupWebService(webServiceUrl);

			try
			{
				string emailEncrypt = wsUtils.EncryptForTransport(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.CreateOrder(this, GetWebServiceUrl(webServiceUrl), emailEncrypt, ProductID, MajorVersion, MinorVersion, features, numSeats,
						useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
				}
				else
				{
					// old ASMX web service
					QlmLicenseLib.QlmWebService.QlmService svc = ConstructServiceForProduct(webServiceUrl, GUID, enableSoapExtension);
					response = svc.CreateOrderAsync(QlmWebServiceUtils.soapExtension, emailEncrypt, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey,
					qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).Result.response;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Create a computer bound license that is valid for only 30 days - use this method for easy evaluations
		/// This method is supported in Server to Server mode
		/// </summary>
		/// <param name="webServiceUrl">The QLM web service URL</param>
		/// <param name="computerID">This is an encrypted string that contains the ComputerKey from the HardwareID and the IPAddress from the customer</param>
		/// <param name="computerName">The name of the computer, could be the same as the computerKey</param>
		/// <param name="email">The user</param>
		/// <param name="features">The features to embed in the trial license, usually this is zero</param>
		/// <param name="affiliateID">The affiliate ID can come from an EGalleries or other partnering site to track the source of the license</param>
		/// <param name="userData1">Freeform data that can also link a license with a customer</param>
		/// <param name="response">The license string that is an encrypted representation of the license.
		/// This string should be loaded into the Product using:
		/// QlmValidator.ProcessActivationKey(QlmValidator.DecodeActivationKeyEx(response));</param>
		/// <returns>The computer bound license key that is used to make sure the license can not be shared across computers.</returns>
		public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email,
			string features, string affiliateID, string userData1, out string response)
		{
			string key = string.Empty;
			response = string.Empty;
			DisplayNagDialog();
			SetupWebService(webServiceUrl);

			try
			{
				// The computer ID is encrypted with the communication key, not the admin key,
				// which fits calls that come from end-user machines.
				String computerIDEncrypt = wsUtils.EncryptForTransport(computerID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.CreateComputerBoundTrialKeyEx(this, GetWebServiceUrl(webServiceUrl), computerIDEncrypt, computerName, ProductID, MajorVersion, MinorVersion, email,
						features, affiliateID, userData1, Version);
				}
				else
				{
					// old ASMX web service
					QlmLicenseLib.QlmWebService.QlmService svc = ConstructServiceForProduct(webServiceUrl, GUID, enableSoapExtension);
					response = svc.CreateComputerBoundTrialKeyExAsync(QlmWebServiceUtils.soapExtension, computerIDEncrypt, computerName, ProductID, MajorVersion, MinorVersion, email,
						features, affiliateID, userData1, Version).Result.response;
				}
			}
			catch(System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			// Parse the response.
			try
			{
				ILicenseInfo licenseInfo = new LicenseInfo();
				String errorMessage = string.Empty;
				// ParseResults returns false for an error response, and the method then returns
				// the empty key while the error text stays in response.
				if(ParseResults(response, ref licenseInfo, ref errorMessage))
				{
					key = licenseInfo.ComputerKey;
				}
			}
			catch(System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			return key;
		}

		/// <summary>
		/// Makes a request to the License Server to retrieve the RsaPublicKey and Features for the product.
		/// Currently, this method supports Server-to-server and QLM Store modes.
		/// </summary>
		/// <param name="webServiceUrl">License Server Service URL.</param>
		/// <param name="productName">The name of the product being validated.</param>
		/// <param name="productID">The numeric service in the license server that identifies the product.</param>
		/// <param name="majorVersion">The license server must match the version number of the product being used.</param>
		/// <param name="minorVersion">See majorVersion description.</param>
		/// <param name="errorMessage">If anything goes wrong this parameter will be set to the error message</param>
		/// <returns>Product Features as string.</returns>
		public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
		{
			string rsaKey = string.Empty;
			errorMessage = string.Empty;
			DisplayNagDialog();
			SetupWebService(webServiceUrl);

			string response = string.Empty;

			try
			{
				string productNameEncrypt = wsUtils.EncryptForTransport(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetProductFeatures(this, GetWebServiceUrl(webServiceUrl), productNameEncrypt, productID, majorVersion, minorVersion);
				}
				else
				{
					// old ASMX web service
					var svc = ConstructServiceForProduct(webServiceUrl, GUID, enableSoapExtension);
					response = svc.GetProductFeaturesAsync(QlmWebServiceUtils.soapExtension, productNameEncrypt, productID, majorVersion, minorVersion).Result.result;
				}
			}
			catch (System.Net.WebException ex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			try
			{
				ILicenseInfo licenseInfo = new LicenseInfo();
				// Reset here because the catch above writes its error into response, not into
				// errorMessage; the parse then fills errorMessage from that response.
				errorMessage = string.Empty;
				if (ParseResults(response, ref licenseInfo, ref errorMessage))
				{
					rsaKey = licenseInfo.Features;
				}
			}
			catch (System.Net.WebException ex)
			{
				errorMessage = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			return rsaKey;
		}

		/// <summary>
		/// This method will ask the license server for a single activation key. All activation keys are free but must be specifically requested.
		/// There is never any charge for these activation keys.
		/// There are a number of parameters that are key and will require input from the developer.
		/// These are:
		/// webServiceUrl -> http://[yourdomain].com/QlmWebService/QlmService.asmx
		/// email -> The end users email address - this is used as the first permanent registration link with the customer service department.
		/// features -> This is a number that is interpreted by the product to lock and unlock certain features
		/// numSeats -> You probably want to create a license that has limited seats sales so that they can not share this license.
		/// Set this to one.
		/// </summary>
		/// <param name="webServiceUrl">This is the website that hosts the license server</param>
		/// <param name="email">The end users email address</param>
		/// <param name="features">A number (32-bit) integer that can be used to lock certain features</param>
		/// <param name="numSeats">The number of seats to allow. Note that there a number of severs that can be used a floating licensing severs. QLM currently can not enforce this.</param>
		/// <param name="useMultipleActivationsKey">If you only want to use this license once then this should be set to false.</param>
		/// <param name="qlmVersion">This parameter specifies a specific version of QLM to be embedded in the license. This make it possible to upgrade the product to a later version of QLM.</param>
		/// <param name="vendor">This is an ID specifically assigned to a vendor that resells a product or products.</param>
		/// <param name="userData1">This field is not employed and so is available for customer use.</param>
		/// <param name="affiliateID">This is an ID specifically assigned to a vendor that resells a product or products.</param>
		/// <param name="response">Errors and success</param>
		public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
			string qlmVersion, string vendor, string userData1, string affiliateID,
			out string response)
		{
			// The server expects four feature sets, so the single value goes into set 0 and the
			// other three are zero. For example, features = 5 is sent as {5, 0, 0, 0}.
			int[] featureArray = new int[4];
			featureArray[0] = features;
			featureArray[1] = 0;
			featureArray[2] = 0;
			featureArray[3] = 0;
			CreateActivationKeyEx(webServiceUrl, email, featureArray,
				numSeats, useMultipleActivationsKey, qlmVersion, vendor,
				userData1, affiliateID, out response);
		}

		/// <summary>
		/// This method will ask the license server for a single activation key. All activation keys are free but must be specifically requested.
		/// There is never any charge for these activation keys.
		/// There are a number of parameters that are key and will require input from the developer.
		/// These are:
		/// webServiceUrl -> http://[yourdomain].com/QlmWebService/QlmService.asmx
		/// email -> The end users email address - this is used as the first permanent registration link with the customer service department.
		/// features -> This is a number that is interpreted by the product to lock and unlock certain features
		/// numSeats -> You probably want to create a license that has limited seats sales so that they can not share this license.
		/// Set this to one.
		/// </summary>
		/// <param name="webServiceUrl">This is the website that hosts the license server</param>
		/// <param name="email">The end users email address</param>
		/// <param name="features">A number (32-bit) integer that can be used to lock certain features</param>
		/// <param name="numSeats">The number of seats to allow. Note that there a number of severs that can be used a floating licensing severs. QLM currently can not enforce this.</param>
		/// <param name="useMultipleActivationsKey">If you only want to use this license once then this should be set to false.</param>
		/// <param name="qlmVersion">This parameter specifies a specific version of QLM to be embedded in the license. This make it possible to upgrade the product to a later version of QLM.</param>
		/// <param name="vendor">This is an ID specifically assigned to a vendor that resells a product or products.</param>
		/// <param name="userData1">This field is not employed and so is available for customer use.</param>
		/// <param name="affiliateID">This is an ID specifically assigned to a vendor that resells a product or products.</param>
		/// <param name="expiryDate">When to expire this license this date should be large to allow for the perpetual usage of this license.</param>
		/// <param name="expiryDuration">This is the number of days from when the license is validated when the license will stop working.</param>
		/// <param name="response">Errors and success</param>
		public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
			string qlmVersion, string vendor, string userData1, string affiliateID,
			DateTime expiryDate, int expiryDuration, out string response)
		{
			// The feature value is widened into four sets the same way, with only set 0 filled.
			int[] featureArray = new int[4];
			featureArray[0] = features;
			featureArray[1] = 0;
			featureArray[2] = 0;
			featureArray[3] = 0;
			CreateActivationKeyWithExpiryDateEx(webServiceUrl, email, featureArray,
				numSeats, useMultipleActivationsKey, qlmVersion, vendor,
				userData1, affiliateID, expiryDate, expiryDuration, out response);
		}

		/// <summary>
		/// Creates new license order. Some arguments are ignored if license template is used.
		/// </summary>
		/// <param name="webServiceUrl">This is the website that hosts the license server</param>
		/// <param name="email">The end users email address</param>
		/// <param name="features">A number (32-bit) integer that can be used to lock certain features</param>
		/// <param name="numSeats">The number of seats to allow. Note that there a number of severs that can be used a floating licensing severs. QLM currently can not enforce this.</param>
		/// <param name="useMultipleActivationsKey">If you only want to use this license once then this should be set to false.</param>
		/// <param name="qlmVersion">This parameter specifies a specific version of QLM to be embedded in the license. This make it possible to upgrade the product to a later version of QLM.</param>
		/// <param name="vendor">This is an ID specifically assigned to a vendor that resells a product or products.</param>
		/// <param name="userData1">This field is not employed and so is available for customer use.</param>
		/// <param name="affiliateID">This is an ID specifically assigned to a vendor that resells a product or products.</param>
		/// <param name="expiryDate">When to expire this license this date should be large to allow for the perpetual usage of this license.</param>
		/// <param name="expiryDuration">This is the number of days from when the license is validated when the license will stop working.</param>
		/// <param name="orderID">Customer order ID from the QLM Store order.</param>
		/// <param name="orderStatus">Should be set to EOrderStatus.Active.</param>
		/// <param name="response">Errors and success.</param>
		public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
			string qlmVersion, string vendor, string userData1, string affiliateID,
			DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
		{

			// The feature value is widened into four sets the same way, with only set 0 filled.
			int[] featureArray = new int[4];
			featureArray[0] = features;
			featureArray[1] = 0;
			featureArray[2] = 0;
			featureArray[3] = 0;
			CreateOrderEx(webServiceUrl, email, featureArray,numSeats, useMultipleActivationsKey, qlmVersion, vendor,
				userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
		}

		/// <summary>
		/// Gets the signed product properties from the server for this activation key, writes them
		/// to licenseFile, and then checks the signature against RsaPublicKey. The file is written
		/// before the check, so content with a bad signature still ends up on disk while the method
		/// returns false.
		/// </summary>
		public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
		{
			bool successful = false;
			errorMessage = string.Empty;

			try
			{
				// Fetch the license content from the product properties file.
				string errText = string.Empty;
				// An empty URL is passed here, so GetProductProperties decides which server to
				// use.
				string licenseFileContent = GetProductProperties(string.Empty, activationKey, out errText);

				// Nothing was returned, so the method stops before creating or overwriting the
				// file.
				if (string.IsNullOrEmpty(licenseFileContent))
				{
					errorMessage = Resources.Res_NoProductProperties;
					return false;
				}


				QlmProductProperties newInstance = new QlmProductProperties();

				// Writes the license file contents to disk.
				System.IO.File.WriteAllText(licenseFile, licenseFileContent, new System.Text.UTF8Encoding(false));

				// Validate the signature of the product properties file.
				if (newInstance.ValidateSignature(licenseFileContent, RsaPublicKey, out errorMessage))
				{
					successful = true;
				}
				else
				{
					// On a failed signature, the key and the full content are logged to help
					// diagnose a key mismatch. The detailed message is then replaced by the
					// generic invalid-signature text.
					LogEvent((uint)EventLogEntryType.Information, (uint)QlmEvents.QlmProduct_ValidateActivationKeyRequest, "Customer", String.Format("RSA Key Used For Activation: {0}", RsaPublicKey));
					LogEvent((uint)EventLogEntryType.Information, (uint)QlmEvents.QlmProduct_ValidateActivationKeyResponse, "Customer", String.Format("{0}", licenseFileContent));
					LogEvent((uint)EventLogEntryType.Error, (uint)QlmEvents.QlmProduct_TryExceptionCaughtError, "Customer", String.Format("Exception in WriteProductPropertiesFile: {0}", errorMessage));
					errorMessage = Resources.Res_InvalidSignature;
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}

			return successful;
		}

		/// <summary>
		/// Returns an empty properties object, not null, when the file is missing or cannot be
		/// read; check errorMessage to tell these cases apart. ParseProductProperties can still
		/// return null when the signature is invalid.
		/// </summary>
		public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
		{
			errorMessage = string.Empty;
			IQlmProductProperties productProperties = new QlmProductProperties();
			try
			{
				if (!System.IO.File.Exists(productPropertiesFileName))
				{
					errorMessage = string.Format(Resources.Res_FileDoesNotExist, productPropertiesFileName);
				}
				else
				{
					// The true argument lets a byte order mark in the file decide the encoding,
					// with UTF-8 used otherwise.
					using (System.IO.StreamReader sr = new System.IO.StreamReader(productPropertiesFileName, System.Text.Encoding.UTF8, true))
					{
						var fileContents = sr.ReadToEnd();
						productProperties = ParseProductProperties(fileContents, out errorMessage);
					}
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}

			return productProperties;
		}

		/// <summary>
		/// The signature is checked before deserializing, so unsigned or tampered XML is never
		/// loaded and null is returned. If an exception is thrown, the returned object may be only
		/// partly filled and errorMessage holds the exception text.
		/// </summary>
		public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
		{
			errorMessage = string.Empty;
			IQlmProductProperties productProperties = new QlmProductProperties();
			try
			{
				if (!productProperties.ValidateSignature(productPropertiesXml, RsaPublicKey, out errorMessage)) { return null; }
				productProperties.Deserialize(productPropertiesXml);
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}

			return productProperties;
		}

		/// <summary>
		/// Validate a signature using a specific public key and return any error message.
		/// </summary>
		/// <param name="xmlValue">Valid xml string.</param>
		/// <param name="publicKey">Public key.</param>
		/// <param name="errorMessage">If an error occurs the error message will be stored here.</param>
		/// <returns>True if the signature is valid, false otherwise.</returns>
		public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
		{
			bool bValid = false;
			errorMessage = string.Empty;

			if (!string.IsNullOrEmpty(publicKey))
			{
				if (!string.IsNullOrEmpty(xmlValue))
				{
					try
					{
						// The crypt object is built from the key string, and the key is also
						// assigned to PublicKey before VerifySign is called.
						using (QlmRsaCrypt productRsaCrypt = new QlmRsaCrypt(QlmRsaCrypt.FromPublicKeyString(publicKey)))
						{
							productRsaCrypt.PublicKey = publicKey;
							bValid = productRsaCrypt.VerifySign(xmlValue);
							if (!bValid)
							{
								errorMessage = Resources.Res_InvalidSignature;
							}
						}
					}
					catch (Exception ex)
					{
						errorMessage = ex.Message;
					}
				}
			}

			return bValid;
		}

		/// <summary>
		/// Reads a license file and validates its content.
		/// </summary>
		/// <param name="webServiceUrl">This is required for a server to check if a QLM product is valid</param>
		/// <param name="licenseFileName">This is the name of the generated license file from QLM.</param>
		/// <param name="activationKey">This is used by activated key based license files to look up the feature locks.</param>
		/// <param name="computerID">Required for computer locked license files.</param>
		public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
		{
			licenseInfo = new LicenseInfo();
			if (System.IO.File.Exists(licenseFileName))
			{
				// The file is read as UTF-8 to match the encoding used when product properties
				// files are written.
				string fileContent = System.IO.File.ReadAllText(licenseFileName, System.Text.Encoding.UTF8);
				return ValidateLicenseFileContent(webServiceUrl, fileContent, activationKey, computerID, licenseBinding, out licenseInfo);

			}
			licenseInfo.ErrorMessage = string.Format(Resources.Res_FileDoesNotExist, licenseFileName);
			licenseInfo.LicenseStatus = (int)ELicenseStatus.LicenseNotFound;
			return false;
		}

		#endregion
	}
}
