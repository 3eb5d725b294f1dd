using System;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml.Serialization;
using Microsoft.Win32;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	///<summary>
	///QlmLicense - Implementation of IQlmLicense
	///</summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		///<summary>
		/// GetProductByVendorProductID
		/// Returns a QLM productID for a specified Vendor Product ID.
		///</summary>
		///<param name="webServiceUrl">Urlended by "/api/qlmlicense/GetProductByVendorProductID"</param>
		///<param name="vendorProductID">Vendore Product ID that has been entered for a QLM product. <see cref="T:QlmAdmin.QlmAdminDLL" /></param>
		///<param name="productID">Product ID of a produt that has the specified VendorProductID. <see cref="T:QlmAdmin.QlmAdminDLL" /></param>
		///<param name="major">Major version of a produt that has the specified VendorProductID. -1 if none specified.</param>
		///<param name="minor">Minor version of a produt that has the specified VendorProductID. -1 if none specified.</param>
		public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID,
			out int major, out int minor)
		{
			var result = string.Empty;
			// All outputs start at -1, so a failed call or a WebException returns -1 for the
			// product and both version parts.
			productID = -1;
			major = -1;
			minor = -1;

			// The nag dialog and the license check run before any network work, and they do so on
			// every call.
			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				var encryptedRequest =
					wsUtils.BuildEncryptedArgs(vendorProductID, wsUtils.AdminEncryptionKey, encryptionEncoding);

				// The choice between the web API and the SOAP service is made from the URL on
				// every call, so one instance can reach either kind of server.
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					result = this.GetProductByVendorProductID(GetWebServiceUrl(webServiceUrl), encryptedRequest);

					// The trailing out value from the parser is discarded.
					QlmLicenseWebServiceExtensions.ParseGetProductByVendorProductIDResponse(result, out productID, out major, out minor, out _);
				}
				else
				{
					// A new configured SOAP client is created for each call and is not reused.
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);
					// Blocking on .Result wraps any fault in an AggregateException, which the
					// WebException handler below does not catch.
					var response = service.GetProductByVendorProductIDAsync(request).Result;
					productID = response.productID;
					major = response.major;
					minor = response.minor;
					result = response.result;
				}
			}
			catch (WebException)
			{
				// A WebException is swallowed here, and the caller sees only the -1 defaults.
				;
			}
		}

		/// <summary>
		/// GetProductInfo 
		/// Returns information about a product
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetProductByVendorProductID"</param>
		/// <param name="productName">Name of product</param>
		/// <param name="productID">ProductID of a products specified by productName</param>
		/// <param name="major">Major version of a products specified by productName</param>
		/// <param name="minor">Minor version of a products specified by productName</param>
		/// <returns>An IQlmProductInfo object.</returns>
		public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major,
			int minor)
		{
			var response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				var encryptedRequest = wsUtils.BuildEncryptedArgs(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = QlmLicenseWebServiceExtensions.GetProductInfo(this, GetWebServiceUrl(webServiceUrl), encryptedRequest,
						productID, major, minor);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, encryptedRequest,
						productID, major, minor).Result.result;
				}
			}
			catch (WebException)
			{
				// A connection error leaves response empty, so the parse below fails and null is
				// returned.
				;
			}

			var results = string.Empty;
			// The product info is seeded with the caller's values before parsing. The parse may
			// overwrite them from the response.
			IQlmProductInfo productInfo = new QlmProductInfo(productName, productID, major, minor);

			var bSuccess = ParseProductResults(response, ref productInfo, ref results);

			// Null means the reply could not be parsed as a success, either because of a server
			// error or because there was no reply.
			return bSuccess ? productInfo : null;
		}  //end GetProductInfo


		/// <summary>
		/// DownloadUserAccounts
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/DownloadUserAccounts"</param>
		/// <param name="dataSet">reference a string that will store the results of the call</param>
		/// <param name="response">output parameter displays the status of the call</param>
		public void DownloadUserAccounts(string webServiceUrl, ref string dataSet,
			out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			var validRequest = "DownloadUserAccounts";
			// The request is built outside the try, so an exception thrown while encrypting is not
			// turned into an error response.
			var encryptedRequest = wsUtils.BuildEncryptedArgs(validRequest, wsUtils.AdminEncryptionKey, encryptionEncoding);

			try
			{
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.DownloadUserAccounts(GetWebServiceUrl(webServiceUrl), encryptedRequest,
						ref dataSet);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);
					var result = service.DownloadUserAccountsAsync(request).Result;
					response = result.result;
					// The SOAP reply returns the data through eDataSet, and the value sent in is
					// replaced.
					dataSet = result.eDataSet;
				}
			}
			catch (WebException webEx)
			{
				// The caller receives a formatted error text in response, and dataSet keeps
				// whatever value it had before.
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// GetVendorID
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetVendorID"</param>
		/// <param name="user">eMail user of an online store account</param>
		/// <param name="response">An out parameter that displays the status of the call</param>
		/// <returns>return parameter is the vendor ID that the user's account is assigned to</returns>
		public string GetVendorID(string webServiceUrl, string user, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					// The user e-mail is passed as it is, with no encryption, on both paths.
					response = this.GetVendorID(GetWebServiceUrl(webServiceUrl), user);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result.result;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			// The vendor ID is read from the parsed reply. Any failure, including connection
			// errors, returns an empty string.
			ILicenseInfo licenseInfo = new LicenseInfo();

			var results = string.Empty;
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);
			// A failure yields an empty string, never null, and the reason is left in response.
			return bSuccess ? licenseInfo.VendorID : string.Empty;
		} //end GetVendorID

		/// <summary>
		/// Return a new activation key from an online store order number.
		/// Your web service should be able to recreate the create of the original order number and
		/// match an existing online store order to initiate the order key.
		/// The online store must be setup to automatically deliver an activation
		/// key when a new order is placed.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetActivationKeyFromOrderID"</param>
		/// <param name="orderID">Online store order number</param>
		/// <param name="response">Status message</param>
		/// <returns>returns an activation key string</returns>
		public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The order number is encrypted with the communication key, not the admin key, as
				// are the other activation key lookups.
				var encrOrderID = wsUtils.BuildEncryptedArgs(orderID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.GetActivationKeyFromOrder(GetWebServiceUrl(webServiceUrl), encrOrderID);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.GetActivationKeyFromOrderAsync(QlmWebServiceUtils.soapExtension,
						encrOrderID).Result.response;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			var results = string.Empty;
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);
			// An empty string means no key was obtained. The server message or the connection
			// error stays in response.
			return bSuccess ? licenseInfo.ActivationKey : string.Empty;
		}

		/// <summary>
		/// returns a new QLM activation key from user-identify information you provide  
		/// Your web service should be able to recreate the format of the user identify data and
		/// match an existing online store order to initiate the order.
		/// The online store must be setup to automatically deliver an activation
		/// key when a new order is placed.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetActivationKeyFromUserData"</param>
		/// <param name="userData">The text must be in the format that your web service is able to accept.</param>
		/// <param name="response">Status message</param>
		/// <returns>returns an activation key string</returns>
		public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The user data is encrypted with the communication key, so the server has to
				// decrypt it with the same key.
				var encrUserData = wsUtils.BuildEncryptedArgs(userData, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.GetActivationKeyFromUserData(GetWebServiceUrl(webServiceUrl), encrUserData);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.GetActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension,
						encrUserData).Result.response;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			var results = string.Empty;
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);
			// An empty string means no key was obtained. The details stay in response.
			return bSuccess ? licenseInfo.ActivationKey : string.Empty;
		}

		/// <summary>
		/// Return a new activation key from a legacy activation key.
		/// Your web service should be able to recreate the create of the original legacy ley and match
		/// an existing exchange of the legacy key for a new activation key.
		/// The online store must be setup to automatically deliver an activation
		/// key when a new order is placed.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetActivationKeyFromLegacyKey"</param>
		/// <param name="legacyKey">Legacy activation key used in the licensing implementation of an older product.</param>
		/// <param name="response">Status message</param>
		/// <returns>returns an activation key string</returns>
		public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The legacy key is encrypted with the communication key before it is sent.
				var encrLegacyKey = wsUtils.BuildEncryptedArgs(legacyKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.GetActivationKeyFromLegacyKey(GetWebServiceUrl(webServiceUrl), encrLegacyKey);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.GetActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension,
						encrLegacyKey).Result.response;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			var results = string.Empty;
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);
			// An empty string means no key was obtained. The details stay in response.
			return bSuccess ? licenseInfo.ActivationKey : string.Empty;
		}

		/// <summary>
		/// included as an alternative method to standard methods with encryption for security reasons
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UsesAdminEncryption"</param>
		/// <param name="methodName">the name of the webServiceUrl method</param>
		/// <param name="response">message indicating the function was successful</param>
		/// <returns>true if the method named uses the admin encryption key</returns>
		public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The method name is encrypted with the communication key, since this call is made
				// to learn which key other methods expect.
				var encrMethodName = wsUtils.BuildEncryptedArgs(methodName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UsesAdminEncryption(GetWebServiceUrl(webServiceUrl), encrMethodName);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UsesAdminEncryptionAsync(QlmWebServiceUtils.soapExtension,
						encrMethodName).Result.results;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			var results = string.Empty;
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);
			// If the reply cannot be parsed, or the call failed, the answer defaults to true, so
			// the caller assumes the admin encryption key is needed.
			return bSuccess ? licenseInfo.UsesAdminEncryption : true;
		}

		/// <summary>
		/// included as an alternative method to standard methods with encryption for security reasons
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/DownloadECommerceProviders"</param>
		/// <param name="dataSet">reference a string that will store the results of the call</param>
		/// <param name="response">message indicating the function was successful</param>
		public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			// The providers XML starts empty and is filled only by the server reply.
			var providersXml = string.Empty;
			try
			{
				// The request asks for the providers by name and is encrypted with the admin key.
				// The reply XML comes back encrypted with the same key.
				var encryptedRequest = wsUtils.BuildEncryptedArgs("DownloadECommerceProviders", wsUtils.AdminEncryptionKey,
					encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.DownloadECommerceProviders(GetWebServiceUrl(webServiceUrl), encryptedRequest,
						ref providersXml);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension,
						encryptedRequest, providersXml);
					var result = service.DownloadECommerceProvidersAsync(request).Result;
					response = result.result;
					providersXml = result.eProvidersXml;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			var results = string.Empty;
			// The decrypted provider XML is written to dataSet only when decryption succeeds. Any
			// decryption message goes to a local and is dropped, and response keeps the server
			// status.
			wsUtils.TryDecryptResponse(providersXml, wsUtils.AdminEncryptionKey, encryptionEncoding,
				ref dataSet, ref results);
		}

		/// <summary>
		/// UploadAffiliates
		/// Upload the affiliates to the data source used by the QLM license server
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UploadAffiliates"</param>
		/// <param name="affiliatesXml">QLM Affiliates as XML.</param>
		///<param name="lastAffiliateUpdate">DateTime to filter updates to on the server.</param>
		///<param name="output">Output and error messages</param>
		/// <returns>Returns true if successful</returns>
		public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate,
			out string output)
		{
			output = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			var response = string.Empty;
			try
			{
				// The whole affiliates XML is encrypted with the admin key, so large uploads grow
				// by the encryption overhead.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(affiliatesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UploadAffiliates(GetWebServiceUrl(webServiceUrl), encryptedRequest,
						lastAffiliateUpdate);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, encryptedRequest,
						lastAffiliateUpdate).Result.result;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			// The parse message is returned through output, so callers see the server or
			// connection text there.
			var bSuccess = ParseResults(response, ref licenseInfo, ref output);

			// True only when the reply parses as a success.
			return bSuccess ? true : false;
		} //end UploadAffiliates


		/// <summary>
		/// Uploads computer properties XML encrypted with the admin key. Returns true when the
		/// reply parses as a success, and message carries the parse output.
		/// </summary>
		public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
		{
			message = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			var response = string.Empty;
			try
			{
				// The properties XML is encrypted with the admin key before either path sends it.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UploadComputerProperties(GetWebServiceUrl(webServiceUrl), encryptedRequest);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						response = service.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension,
							encryptedRequest).Result.result;
					}
					catch (AggregateException ex)
					{
						var code = Marshal.GetHRForException(ex);
						// Only an AggregateException whose HRESULT equals this exact value is
						// turned into an error result; any other code is rethrown, so it escapes
						// this method because the outer handler catches WebException only.
						if (code == -2146233088)
						{
							// The error is wrapped as result XML so that ParseResults below can
							// report it through message, the same way as a server reply.
							response = CreateErrorResultXml(string.Empty, ex);
						}
						else
						{
							// Rethrowing with "throw ex" restarts the stack trace at this line.
							throw ex;
						}
					}
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			//parse the results
			ILicenseInfo licenseInfo = new LicenseInfo();
			var bSuccess = ParseResults(response, ref licenseInfo, ref message);

			return bSuccess ? true : false;
		} //end UploadComputerProperties

		/// <summary>
		/// UploadOrganizations
		/// Upload the Organization to the  data source used by the QLM loickenes
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UploadOrganizations"</param>
		/// <param name="orgXml">QLM Organizations as XML file.</param>
		///<param name="lastUpdate">DateTime to filter updates to on the server.</param>
		///<param name="output">Output and error messages</param>
		/// <returns>Returns true if successful</returns>
		public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
		{
			output = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			var response = string.Empty;
			try
			{
				// The organizations XML is encrypted with the admin key. lastUpdate is sent in
				// plain form.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(orgXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UploadOrganizations(GetWebServiceUrl(webServiceUrl), encryptedRequest, lastUpdate);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UploadOrganizationsAsync(QlmWebServiceUtils.soapExtension, encryptedRequest,
						lastUpdate).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			//parse the results
			ILicenseInfo licenseInfo = new LicenseInfo();
			// The parse message goes to output, including connection error text.
			var bSuccess = ParseResults(response, ref licenseInfo, ref output);

			return bSuccess ? true : false;
		} //end UploadOrganiztions


		/// <summary>
		/// Update QLM user accounts using XML serialization of a user account record.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UploadUserAccounts"</param>
		/// <param name="userAccountsXml">User account record as a string in XML format.
		/// The XML format is obtained by the web method qlmadmin/DownloadUserAccounts.
		/// </param>
		/// <param name="response">status message</param>
		/// <returns>Returns true if successful</returns>
		public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// Both the web API and the SOAP path send this encrypted value.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(userAccountsXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UploadUserAccounts(GetWebServiceUrl(webServiceUrl), encryptedRequest);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension,
						encryptedRequest).Result.result;
				}
			}
			catch (WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			var results = string.Empty;
			ILicenseInfo licenseInfo = new LicenseInfo();
			// The parse message is discarded, so response holds only the raw server or error text.
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);

			return bSuccess ? true : false;
		} //end UploadUserAccounts

		/// <summary>
		/// Unlock a user account so it can be logged into.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UnlockUserAccount"</param>
		/// <param name="userAccount">User account record as a string in the format of domain\account or singleaccount.</param>
		/// <param name="message">displays any message that was generated</param>
		/// <returns>return whether the operation was successful</returns>
		public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
		{
			message = string.Empty;


			var response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The account name, in domain\account or single-name form, is encrypted with the
				// admin key.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(userAccount, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UnlockUserAccount(GetWebServiceUrl(webServiceUrl), encryptedRequest);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension,
						encryptedRequest).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			//parse the results
			ILicenseInfo licenseInfo = new LicenseInfo();
			var bSuccess = ParseResults(response, ref licenseInfo, ref message);

			return bSuccess ? true : false;
		}

		/// <summary>
		/// Create a new QLM user account using a QlmUserAccount object.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/CreateUserAccount"</param>
		/// <param name="userAccountName">new User account name</param>
		/// <param name="ua">An existing QlmUserAccount proxy object</param>
		/// <param name="message">displays any message that was generated</param>
		/// <returns>return whether the operation was successful</returns>
		public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua,
			out string message)
		{
			message = string.Empty;

			var response = string.Empty;


			DisplayNagDialog();

			// Account creation, update and delete call the enterprise check, not the standard
			// license check.
			CheckEnterpriseLicenseFromDebugger(webServiceUrl);

			try
			{
				var encryptedRequest =
					wsUtils.BuildEncryptedArgs(userAccountName, wsUtils.AdminEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					// Only the account name is encrypted. The QlmUserAccount object is passed as
					// it is.
					response = this.CreateUserAccount(GetWebServiceUrl(webServiceUrl), encryptedRequest, ua);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.CreateUserAccountAsync(QlmWebServiceUtils.soapExtension,
						encryptedRequest, ua).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			//parse the results
			ILicenseInfo licenseInfo = new LicenseInfo();
			var bSuccess = ParseResults(response, ref licenseInfo, ref message);

			return bSuccess ? true : false;
		}

		/// <summary>
		/// Update the properties of a QLM user account using a QlmUserAccount object.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UpdateUserAccount"</param>
		/// <param name="userAccountName">existing user account name</param>
		/// <param name="ua">An existing QlmUserAccount proxy object</param>
		/// <param name="message">displays any message that was generated</param>
		/// <returns>return whether the operation was successful</returns>
		public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmUserAccount ua,
			out string message)
		{
			message = string.Empty;

			var response = string.Empty;


			DisplayNagDialog();

			CheckEnterpriseLicenseFromDebugger(webServiceUrl);

			try
			{
				var encryptedRequest =
					wsUtils.BuildEncryptedArgs(userAccountName, wsUtils.AdminEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					// Only the account name is encrypted. The QlmUserAccount object is passed as
					// it is.
					response = this.UpdateUserAccount(GetWebServiceUrl(webServiceUrl), encryptedRequest, ua);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension,
						encryptedRequest, ua).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			//parse the results
			ILicenseInfo licenseInfo = new LicenseInfo();
			var bSuccess = ParseResults(response, ref licenseInfo, ref message);

			return bSuccess ? true : false;
		} //end UpdateUserAccount

		/// <summary>
		/// Delete an existing QLM user account.
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/DeleteUserAccount"</param>
		/// <param name="userAccountName">existing user account name</param>
		/// <param name="message">displays any message that was generated</param>
		/// <returns>return whether the operation was successful</returns>
		public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
		{
			message = string.Empty;

			var response = string.Empty;


			DisplayNagDialog();

			CheckEnterpriseLicenseFromDebugger(webServiceUrl);

			try
			{
				var encryptedRequest = wsUtils.BuildEncryptedArgs(userAccountName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					// The encrypted account name is the only argument sent.
					response = this.DeleteUserAccount(GetWebServiceUrl(webServiceUrl), encryptedRequest);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.DeleteUserAccountAsync(QlmWebServiceUtils.soapExtension,
						encryptedRequest).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			//parse the results
			ILicenseInfo licenseInfo = new LicenseInfo();
			var bSuccess = ParseResults(response, ref licenseInfo, ref message);

			return bSuccess ? true : false;
		} //end DeletSerAccount

		/// <summary>
		/// UploadVendors
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UploadVendors"</param>
		/// <param name="vendorsXml">QLM Vendors as XML (see QlmAdmin.dll).</param>
		///<param name="lastVendorUpdate">DateTime to filter updates to on the server.</param>
		///<param name="response">Output and error messages</param>
		/// <returns>Returns true if successful</returns>
		public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate,
			out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The vendors XML is encrypted with the admin key, and lastVendorUpdate is sent as
				// it is.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(vendorsXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UploadVendors(GetWebServiceUrl(webServiceUrl), encryptedRequest,
						lastVendorUpdate);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UploadVendorsAsync(QlmWebServiceUtils.soapExtension, encryptedRequest,
						lastVendorUpdate).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			var results = string.Empty;
			ILicenseInfo licenseInfo = new LicenseInfo();
			// The parse message is discarded, and the raw reply stays in response.
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);

			return bSuccess ? true : false;
		} //end UploadVendors

		/// <summary>
		/// UploadECommerceProviders
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/UploadECommerceProviders"</param>
		/// <param name="providersXml">eCommerce Providers as XML (use download to generate schema).</param>
		///<param name="response">Output and error messages</param>
		/// <returns>Returns true if successful</returns>
		public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The providers XML is encrypted with the admin key, matching the key the download
				// decrypts with.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(providersXml, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.UploadECommerceProviders(GetWebServiceUrl(webServiceUrl), encryptedRequest);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = service.UploadECommerceProvidersAsync(QlmWebServiceUtils.soapExtension,
						encryptedRequest).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}

			var results = string.Empty;
			ILicenseInfo licenseInfo = new LicenseInfo();
			// The parse message is discarded, and the raw reply stays in response.
			var bSuccess = ParseResults(response, ref licenseInfo, ref results);

			return bSuccess ? true : false;
		} //end UploadECommerceProviders

		/// <summary>
		/// Filters license keys based on the features contained in each license key.
		/// Supports CONTAINS, NOT CONTAINS, EMPTY and NOT EMPTY operators.
		/// For example, filter out any license key that has "Standard" or "Professional" as features. specify "Standard;Professional" and "contains"
		/// For example, filter all license key that has no features  specify "" and "empty"
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetDataSetFromFeatures"</param>
		/// <param name="features">A semicolon separated list of case-sensitive features.</param>
		/// <param name="licenseInfoFilter">A LicenseInfo record to use as a where filter.
		/// Use an empty license info to allow all license info records.
		/// Only the Email property of loci is supported as a filter.
		/// </param>
		/// <param name="featureOperator">Operators are (Contains, Does not Contain, Empty, Not empty)</param>
		/// <param name="dataSet">prior dataset to navigate to</param>
		/// <param name="response">message indicating the function was successful</param>
		public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter,
			string featureOperator, ref string dataSet, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			CheckEnterpriseLicenseFromDebugger(webServiceUrl);

			try
			{
				// The feature list is encrypted with the admin key, so the server has to hold the
				// same key to read it.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(features, wsUtils.AdminEncryptionKey, encryptionEncoding);
				var licenseInfoFilterXml = string.Empty;
				// A null filter is sent as an empty string, which lets all license info records
				// through.
				var bValidLicenseInfoXmlFilter = licenseInfoFilter != null;
				if (bValidLicenseInfoXmlFilter)
				{
					// Only the XML form of the filter is sent, and it goes unencrypted. The
					// features list is the encrypted argument.
					licenseInfoFilterXml = licenseInfoFilter.SerializeToXml();
				}

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.GetDataSetFromFeatures(GetWebServiceUrl(webServiceUrl), encryptedRequest,
						licenseInfoFilterXml, featureOperator, ref dataSet);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension, encryptedRequest,
						licenseInfoFilterXml, featureOperator, dataSet);
					var result = service.GetDataSetFromFeaturesAsync(request).Result;
					response = result.result;
					dataSet = result.dataSet;
				}
			} //end try
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			} //end catch
		}

		/// <summary>
		/// GetDataSet
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetDataSet"</param>
		/// <param name="filter">oversight applies a filter to the contents of the data set</param>
		/// <param name="dataSet">prior dataset to navigate to-- if empty will get licenses</param>
		/// <param name="response">message indicating the function was successful</param>
		public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			// The incoming dataSet is cleared before any request is built, so the "prior dataset"
			// value a caller passes in is never sent. The request always carries an empty dataSet.
			dataSet = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				//filter should always start with the word WHERE
				if (!string.IsNullOrEmpty(filter))
				{
					// Leading blanks are dropped first so that "  where x" is seen as already
					// starting with the keyword.
					filter = filter.TrimStart();
					// The match ignores case and needs no following space, so any filter that
					// already begins with "where", "WHERE" or a word such as "whereabouts" is
					// passed through as it is. Otherwise a leading " where " is added, so
					// "Email='a'" becomes " where Email='a'".
					if (!filter.ToLower().StartsWith("where")) filter = " where " + filter;
				}

				// The encrypted argument names the table to read. Here it is always the license
				// keys table.
				var encryptedRequest = wsUtils.BuildEncryptedArgs("LicenseKeys", wsUtils.AdminEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.GetDataSet(GetWebServiceUrl(webServiceUrl), encryptedRequest, filter,
						ref dataSet);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedRequest, filter, dataSet);
					var result = service.GetDataSetAsync(request).Result;

					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}
		} //end getdataset

		/// <summary>
		/// Works like GetDataSet, but reads the named table in place of the license keys table.
		/// </summary>
		public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet,
			out string response)
		{
			response = string.Empty;
			// The incoming dataSet is cleared before the request, so only an empty dataSet is ever
			// sent.
			dataSet = string.Empty;

			DisplayNagDialog();

			CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				//filter should always start with the word WHERE
				if (!string.IsNullOrEmpty(filter))
				{
					// Leading blanks are dropped first so that "  where x" is seen as already
					// starting with the keyword.
					filter = filter.TrimStart();
					// The match ignores case, so "WHERE" or "Where" is passed through unchanged.
					// Otherwise a leading " where " is added.
					if (!filter.ToLower().StartsWith("where")) filter = " where " + filter;
				}

				// The table name is encrypted with the admin key. The server receives it only in
				// this encrypted form.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					// The table name is sent encrypted in place of the fixed "LicenseKeys" name
					// used by GetDataSet, and the same web API call is made.
					response = this.GetDataSet(GetWebServiceUrl(webServiceUrl), encryptedRequest, filter,
						ref dataSet);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedRequest, filter, dataSet);
					var result = service.GetDataSetAsync(request).Result;
					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}
		} //end getdataset		

		/// <summary>
		/// GetDataSetEx2
		/// </summary>
		/// <param name="webServiceUrl">Urlended by "/api/qlmlicense/GetDataSetEx2"</param>
		/// <param name="table">table of database to select data on</param>
		/// <param name="filter">oversight applies a filter to the contents of the data set</param>
		/// <param name="maxRecords">define max records to retrieve.  -1 to retrieved all records</param>
		/// <param name="distinctFieldValue">Reduce data retrieved by filtering on fields that have unique values</param>
		/// <param name="uniqueIDField">the field on the database that has unique values. Can be primary key or unique key. Letters and numbers only.</param>
		/// <param name="dataSet">prior dataset to navigate to-- if empty will get licenses</param>
		/// <param name="response">message indicating the function was successful</param>
		public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords,
			string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
		{
			response = string.Empty;
			// The incoming dataSet is cleared before the request, so only an empty dataSet is ever
			// sent.
			dataSet = string.Empty;

			DisplayNagDialog();

			CheckEnterpriseLicenseFromDebugger(webServiceUrl);

			try
			{
				//filter should always start with the word WHERE
				if (!string.IsNullOrEmpty(filter))
				{
					// Leading blanks are dropped first so that "  where x" is seen as already
					// starting with the keyword.
					filter = filter.TrimStart();
					// The match ignores case, so "WHERE" or "Where" is passed through unchanged.
					// Otherwise a leading " where " is added.
					if (!filter.ToLower().StartsWith("where")) filter = " where " + filter;
				}

				// The table name is encrypted with the admin key, and maxRecords,
				// distinctFieldValue and uniqueIDField are sent as they are.
				var encryptedRequest = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

				var useNetCoreServer = UseNetCoreServer(webServiceUrl);
				if (useNetCoreServer)
				{
					response = this.GetDataSetEx2(GetWebServiceUrl(webServiceUrl), encryptedRequest, filter, maxRecords, distinctFieldValue,
						uniqueIDField, ref dataSet);
				}
				else
				{
					var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, encryptedRequest, filter, maxRecords,
						distinctFieldValue, uniqueIDField, dataSet);
					var result = service.GetDataSetEx2Async(request).Result;

					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException webEx)
			{
				response = ConstructErrorResponse(Resources.error_connecting_with_web_service, webEx, webServiceUrl);
			}
		} //end getdataset		

		/// <summary>
		/// Same as GetCompressedDataSetEx with no record limit.
		/// </summary>
		public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet,
			out string response)
		{
			response = string.Empty;
			// A maxRecords of -1 asks for every record.
			GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
		}

		/// <summary>
		/// Fetches a compressed data set and returns it decompressed as a string. maxRecords of -1
		/// retrieves all records.
		/// </summary>
		public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet,
			out string response)
		{
			response = string.Empty;
			// The output is reset so that it stays empty when no compressed buffer comes back.
			dataSet = string.Empty;


			byte[] binBuffer;
			// The compressed bytes come from GetCompressedDataSetEx2, which also sets response.
			GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out binBuffer, out response);

			//decompress the byte array into a string
			if (binBuffer != null)
			{
				// The buffer is decompressed into the string that is returned.
				dataSet = DecompressBytes(binBuffer);
			}
		}
	} //end qlmlicense
} //end namespace
