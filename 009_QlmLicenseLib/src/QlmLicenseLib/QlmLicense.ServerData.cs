namespace QlmLicenseLib
{
	using System;
	using System.IO;
	using System.Net;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Threading.Tasks;
	using QlmLicenseLib.QlmAspService;

	public partial class QlmLicense
	{
		/*
		Downloads the license file from server.
		<param name="computerID">The computer ID.</param>
		<returns></returns>
		*/
		public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
		{
			bool ret = false;
			errorMessage = string.Empty;
			string resultsXml = string.Empty;

			// The activation key is passed with an empty third argument. The download result XML
			// is stored unchanged, either as the "LF" cookie or as a file.
			if (GetLicenseFile(webServiceUrl, ak, "", computerID, out resultsXml))
			{
				// These two locals are read but not used in this method.
				var storeKeysLocation = StoreKeysLocation;
				var encryptionAlgorithm = EncryptionAlgorithm;
				try
				{
					// An empty LicenseFilePath stores the license in the cookie store instead of
					// on disk.
					if (String.IsNullOrEmpty(LicenseFilePath))
					{
						// The hasChanged and created flags are discarded. Only the store result
						// and its error message reach the caller.
						ret = StoreCookie(resultsXml, "LF", 0, out bool hasChanged, out bool created, out errorMessage);
					}
					else
					{
						string fullLicenseFilePath = ResolveFolderPath(LicenseFilePath, true);

						try
						{
							// The file is written as UTF-8 without a byte order mark and replaces
							// any existing file at that path.
							File.WriteAllText(fullLicenseFilePath, resultsXml, new UTF8Encoding(false));
							ret = true;
						}
						catch (Exception ex)
						{
							errorMessage = string.Format("Failed to store the license file to {0}. Error: {1}", fullLicenseFilePath, ex.Message);
						}
					}
				}
				catch
				{
					//Continue...
				}
			}

			return ret;
		}

		/*
		<Summary>Downloads the product information from server.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="ak">The Cloak.</param>
		<param Name="errorMessage">The error message.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
		{
			bool ret = false;
			errorMessage = string.Empty;
			string resultsXml;
			// The product properties XML is returned through the out argument, while the returned
			// string is what gets stored below.
			string productName = GetProductProperties(webServiceUrl, ak, out resultsXml);
			ILicenseInfo licInfo = new LicenseInfo();
			string parseMessage = string.Empty;
			// Nothing is stored unless the server response parses as a success. In that case the
			// method returns false with an empty errorMessage.
			if (ParseResults(resultsXml, ref licInfo, ref parseMessage))
			{
				try
				{
					if (string.IsNullOrEmpty(ProductPropertiesFilePath))
					{
						// An empty ProductPropertiesFilePath stores the data as the "PP" cookie
						// instead of a file.
						ret = StoreCookie(productName, "PP", 0, out bool hasChanged, out bool created, out errorMessage);
					}
					else
					{
						string fullProductPropertiesFilePath = ResolveFolderPath(ProductPropertiesFilePath, true);

						try
						{
							// The file is written as UTF-8 without a byte order mark, replacing
							// any existing file.
							File.WriteAllText(fullProductPropertiesFilePath, productName, new UTF8Encoding(false));
							ret = true;
						}
						catch (Exception ex)
						{
							errorMessage = string.Format("Failed to store the product properties file to {0}. Error: {1}", fullProductPropertiesFilePath, ex.Message);
						}
					}
				}
				catch
				{
					//Continue...
				}
			}
			return ret;
		}
		
		/*
		<Summary>Strips the invalid XML characters.</Summary>
		<param Name="sXML">The s XML.</param>
		<returns>
		*/
		internal static string StripInvalidXmlCharacters(string sXML)
		{
			StringBuilder sb = new StringBuilder();
			try
			{
				//Prevent errors when object is null
				if (sXML == null || sXML == String.Empty)
				{
					return String.Empty;
				}
				char ch;

				for (int ctr = 0; ctr < sXML.Length; ctr++)
				{
					ch = sXML[ctr];
					// An ampersand is dropped entirely rather than escaped, so "a&b" becomes "ab".
					// Callers must not rely on entity text surviving this pass.
					if (ch == '&')
					{
						continue;
					}
					//Remove illegal XML characters
					if ((ch == 0x9) || (ch == 0xA) || (ch == 0xD) || ((ch >= 0x20) && (ch <= 0xD7FF)) || ((ch >= 0xE000) && (ch <= 0xFFFD)) || ((ch >= 0x10000) && (ch <= 0x10FFFF)))
						sb.Append(ch);
				}
			}
			catch
			{
				//Continue...
			}
			// If the loop throws, the characters appended so far are still returned.
			string s = sb.ToString();
			return s;
		}

		private string SanitizeXmlArgument(string argument)
		{
			return IsXmlArgument.SanitizeInvalidXmlCharacters(argument);
		}
		
		/*
		<Summary>Downloads the organizations in the web service specified</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="lastUpdate">The last update.</param>
		<param Name="dataSet">The data set.</param>
		<param Name="response">The response.</param>
		*/
		public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string output = string.Empty;
			try
			{
				// The method name itself is encrypted with the admin key and sent as the request
				// argument.
				string results = this.wsUtils.ProtectArgument("DownloadOrganizations", this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				// The newer server is called through the extension helpers with the resolved URL.
				// Otherwise a SOAP proxy is created for the given URL.
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadOrganizations(this, GetWebServiceUrl(webServiceUrl), results, ref lastUpdate, ref output);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					DownloadOrganizationsRequest request = new DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, results, lastUpdate, output);
					Task<DownloadOrganizationsResponse> t = ws.DownloadOrganizationsAsync(request);
					// Reading Result blocks until the SOAP call completes. A failure surfaces as
					// an AggregateException, not a WebException.
					DownloadOrganizationsResponse info = t.Result;
					// The server returns the new last-update timestamp so the next call can pass
					// it back.
					lastUpdate = info.lastUpdate;
					output = info.eDataSet;
					response = info.result;
				}

			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			catch (Exception ex)
			{
				// Unlike the other methods, any exception here is turned into an error XML
				// response instead of propagating.
				response = BuildErrorXml(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			string decryptionKey = string.Empty;
			// The data set is decrypted with the admin key even after a failure. An empty output
			// leaves the decrypted value to TryUnprotectArgument.
			this.wsUtils.TryUnprotectArgument(output, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref decryptionKey);
		}

		/*
		<Summary>
		Gets the organizations.
		</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="filter">The filter.</param>
		<param Name="dataSet">The unfiltered data set.</param>
		<param Name="response">The filtered result string.</param>
		*/
		public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string output = string.Empty;
			try
			{
				// The filter is encrypted with the admin key before it is sent.
				string results = this.wsUtils.ProtectArgument(filter, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetOrganizations(this, GetWebServiceUrl(webServiceUrl), results, ref output);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					// The SOAP request sends the caller's current data set, and the reply
					// overwrites it through the decryption step below.
					GetOrganizationsRequest request = new GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, results, dataSet);
					Task<GetOrganizationsResponse> t = ws.GetOrganizationsAsync(request);
					GetOrganizationsResponse info = t.Result;
					response = info.result;
					output = info.eDataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);

			}
			string decryptionKey = String.Empty;
			// dataSet is replaced only if decryption of the returned set succeeds inside
			// TryUnprotectArgument.
			this.wsUtils.TryUnprotectArgument(output, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref decryptionKey);
		}

		/*
		<Summary>Updates the customers organization by domain.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="organization">The organization.</param>
		<param name="output">The response message.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
		{
			bool ret = false;
			string resultsXml = string.Empty;
			output = string.Empty;

			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The organization is encrypted with the admin key before it is sent.
				string eResult = this.wsUtils.ProtectArgument(organization, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					resultsXml = QlmLicenseWebServiceExtensions.UpdateCustomersOrganizationByDomain(this, GetWebServiceUrl(webServiceUrl), eResult);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<UpdateCustomersOrganizationByDomainResponse> request = ws.UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension, eResult);
					UpdateCustomersOrganizationByDomainResponse response = request.Result;
					resultsXml = response.result;
				}
				ILicenseInfo acct = new LicenseInfo();
				// The return value reflects the parsed server result, not just whether the HTTP
				// call completed.
				ret = ParseResults(resultsXml, ref acct, ref output);
			}
			catch (WebException ex)
			{
				output = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			return ret;
		}


		/*
		<Summary>Updates the customer's organization.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="organization">The unencrypted organization. Stored within the license manager. To query the organization use GetOrganization method.</param>
		<param Name="customerEmail">The customer email.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
		{
			bool ret = false;
			string resultsXml = string.Empty;
			output = string.Empty;

			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The organization is encrypted with the admin key. The customer email is sent as
				// plain text.
				string eOrganization = this.wsUtils.ProtectArgument(organization, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					resultsXml = QlmLicenseWebServiceExtensions.UpdateCustomerOrganization(this, GetWebServiceUrl(webServiceUrl), eOrganization, customerEmail);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<UpdateCustomerOrganizationResponse> request = ws.UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension, eOrganization, customerEmail);
					UpdateCustomerOrganizationResponse response = request.Result;
					resultsXml = response.result;
				}
				ILicenseInfo acct = new LicenseInfo();
				ret = ParseResults(resultsXml, ref acct, ref output);
			}
			catch (WebException ex)
			{
				output = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			return ret;
		}

		/*
		<Summary>Updates the organization contact information</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="organization">The organization object with primary and secondary contacts.</param>
		<param Name="primaryContactID">Primary contact Id.</param>
		<param Name="secondaryContactID">Secondary contact Id.</param>
		<param Name="output">The output.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
		{
			bool ret = false;
			string resultsXml = string.Empty;
			output = string.Empty;

			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The organization is encrypted with the admin key. The contact IDs are sent as
				// plain integers.
				string eOrganization = this.wsUtils.ProtectArgument(organization, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					resultsXml = QlmLicenseWebServiceExtensions.UpdateOrganizationContacts(this, GetWebServiceUrl(webServiceUrl), eOrganization, primaryContactID, secondaryContactID);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);

					Task<UpdateOrganizationContactsResponse> request = ws.UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension, eOrganization, primaryContactID, secondaryContactID);

					UpdateOrganizationContactsResponse response = request.Result;
					resultsXml = response.result;
				}
				ILicenseInfo license = new LicenseInfo();
				ret = ParseResults(resultsXml, ref license, ref output);
			}
			catch (WebException ex)
			{
				output = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			return ret;
		}

		/*
		<Summary>
		/// Uploads the queries.
		</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="queriesXml">The encrypted queries XML.</param>
		<param name="response">Contains the raw response. To be handled by the user's application</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The queries XML is encrypted again with the admin key before upload.
				string eResult = this.wsUtils.ProtectArgument(queriesXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadQueries(this, GetWebServiceUrl(webServiceUrl), eResult);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<UploadQueriesResponse> t = ws.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, eResult);
					UploadQueriesResponse info = t.Result;
					response = info.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			// The return value comes only from parsing the response, so a connection error
			// produces false through the error XML.
			ILicenseInfo license = new LicenseInfo();
			string toReturnStr = String.Empty;
			if (ParseResults(response, ref license, ref toReturnStr))
			{
				return true;
			}
			
			return false;
		}

		/*
		<Summary>
		Downloads the queries.
		</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="lastQueriesUpdate">The last queries update.</param>
		<param Name="response">The dataset.</param>
		*/
		public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			// dataSet is cleared up front, so the caller's value is not kept when decryption
			// yields nothing.
			dataSet = string.Empty;

			string eDataSet = string.Empty;
			try
			{
				// The method name is encrypted with the admin key and used as the request
				// argument.
				string results = this.wsUtils.ProtectArgument("DownloadQueries", this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadQueries(this, GetWebServiceUrl(webServiceUrl), results, ref lastQueriesUpdate, ref eDataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);

					try
					{
						DownloadQueriesExRequest request = new DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, results, lastQueriesUpdate, eDataSet);
						Task<DownloadQueriesExResponse> t = ws.DownloadQueriesExAsync(request);
						DownloadQueriesExResponse info = t.Result;
						response = info.result;
						eDataSet = info.eDataSet;
						lastQueriesUpdate = info.lastQueriesUpdate;
					}
					catch (AggregateException aEx)
					{
						// The fallback to the older DownloadQueries call runs only when the
						// HRESULT of the aggregate exception equals this value. The older call
						// takes no last-update timestamp and returns none, so lastQueriesUpdate
						// keeps the value the caller passed in.
						if (Marshal.GetHRForException(aEx) == -2146233088)//DownloadQueriesEx isn't available
						{
							DownloadQueriesRequest request = new DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, results, eDataSet);
							Task<DownloadQueriesResponse> t = ws.DownloadQueriesAsync(request);
							DownloadQueriesResponse info = t.Result;
							response = info.result;
							eDataSet = info.eDataSet;
						}
					}
				}

			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}

			string dKey = string.Empty;
			// lastQueriesUpdate changes only when the server returns a new value.
			this.wsUtils.TryUnprotectArgument(eDataSet, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref dKey);
		}

		/*
		<Summary>
		Downloads the vendors.
		</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="lastVendorUpdate">The last vendor update.</param>
		<param Name="dataSet">The data set.</param>
		<param Name="response">The response.</param>
		*/
		public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string eDataSet = String.Empty;
			try
			{
				// The method name is encrypted with the admin key and used as the request
				// argument.
				string results = this.wsUtils.ProtectArgument("DownloadVendors", this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadVendors(this, GetWebServiceUrl(webServiceUrl), results, ref lastVendorUpdate, ref eDataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					DownloadVendorsRequest request = new DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, results, lastVendorUpdate, eDataSet);
					Task<DownloadVendorsResponse> t = ws.DownloadVendorsAsync(request);
					DownloadVendorsResponse info = t.Result;
					response = info.result;
					eDataSet = info.eDataSet;
					lastVendorUpdate = info.lastVendorUpdate;
				}

			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
				
			}
			string iKey = String.Empty;
			// The vendor data set is decrypted with the admin key after both success and failure.
			this.wsUtils.TryUnprotectArgument(eDataSet, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref iKey);
		}

		/*
		<Summary>Gets the product id, major and minor version by a vendors product ID.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="vendorProductID">The vendor product ID</param>
		<param Name="productID">The associated product Id within license manager. Use -1 to</param>
		<param Name="major">The associated major version within license manager. Use -1</param>
		<param Name="minor">The associated minor version within license manager. Use -1</param>
		*/
		public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
		{
			_ = string.Empty;
			// All three outputs default to -1, and that value remains when the call fails or a
			// WebException is swallowed.
			productID = -1;
			major = -1;
			minor = -1;

			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				string results = this.wsUtils.ProtectArgument("DownloadVendors", this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					var webResults = QlmLicenseWebServiceExtensions.GetProductByVendorProductID(this, GetWebServiceUrl(webServiceUrl), results);
					// The decryption key parsed from the response is discarded.
					QlmLicenseWebServiceExtensions.ParseGetProductByVendorProductIDResponse(webResults, out productID, out major, out minor, out string decryptionKey);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					// The SOAP path sends the vendor product ID as plain text.
					GetProductByVendorProductIDRequest request = new GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);
					Task<GetProductByVendorProductIDResponse> t = ws.GetProductByVendorProductIDAsync(request);
					GetProductByVendorProductIDResponse info = t.Result;
					productID = info.productID;
					major = info.major;
					minor = info.minor;
					_ = info.result;
				}
			}
			catch (WebException)
			{
				//Exception handled by user.
			}
		}

		/*
		<Summary>Gets the product info.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="productName">Name of the product.</param>
		<param Name="productID">The product ID.</param>
		<param Name="major">The major.</param>
		<param Name="minor">The minor.</param>
		<returns>
		</returns>
		*/
		public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
		{
			string results = string.Empty;
			
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The product name is encrypted with the communication key, not the admin key.
				string pName = this.wsUtils.ProtectArgument(productName, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.GetProductInfo(this, GetWebServiceUrl(webServiceUrl), pName, productID, major, minor);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<GetProductInfoResponse> t = ws.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, pName, productID, major, minor);
					GetProductInfoResponse info = t.Result;
					results = info.result;
				}
			}
			catch (WebException)
			{
				//Exception handled by user.
			}
			ILicenseInfo pInfo = new LicenseInfo();
			string errorMessage = string.Empty;
			// The product info is seeded with the requested values, and null is returned if the
			// server result does not parse as a success.
			IQlmProductInfo info2 = new QlmProductInfo(productName, productID, major, minor);
			if (ParseProductResults(results, ref info2, ref errorMessage))
			{
				return info2;
			}
			return null;
		}

		/*
		<Summary>Downloads the user accounts in the web service specified</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="dataSet">The data set.</param>
		<param Name="response">The response.</param>
		*/
		public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string methodName = "DownloadUserAccounts";
			// The method name is encrypted with the admin key before the try block, so an
			// exception here propagates to the caller.
			string accountName = this.wsUtils.ProtectArgument(methodName, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
			try
			{
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadUserAccounts(this, GetWebServiceUrl(webServiceUrl), accountName, ref dataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					// The SOAP request sends the current data set, and the reply replaces it with
					// the encrypted set, which is not decrypted here.
					DownloadUserAccountsRequest request = new DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);
					Task<DownloadUserAccountsResponse> t = ws.DownloadUserAccountsAsync(request);
					DownloadUserAccountsResponse info = t.Result;
					response = info.result;
					dataSet = info.eDataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
		}

		/*
		<Summary>Gets the vendor id.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="user">The user.</param>
		<param Name="response">The response.</param>
		<returns>
		</returns>
		*/
		public string GetVendorID(string webServiceUrl, string user, out string response)
		{
			string vendorID = string.Empty;
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The user name is sent as given, with no encryption.
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetVendorID(this, GetWebServiceUrl(webServiceUrl), user);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<GetVendorIDResponse> t = ws.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user);
					GetVendorIDResponse info = t.Result;
					response = info.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			string toReturnStr = String.Empty;
			if (ParseResults(response, ref license, ref toReturnStr))
			{
				// An empty string is returned whenever parsing fails, including after a connection
				// error.
				vendorID = license.VendorID;
			}
			return vendorID;
		}

		/*
		<Summary>Gets the activation key from order ID.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="orderID">The order ID.</param>
		<returns>
		The activation key.
		</returns>
		*/
		public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
		{
			string actKey = string.Empty;
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The order ID is encrypted with the communication key.
				string eOrderID = this.wsUtils.ProtectArgument(orderID, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationKeyFromOrder(this, GetWebServiceUrl(webServiceUrl), eOrderID);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<GetActivationKeyFromOrderResponse> t = ws.GetActivationKeyFromOrderAsync(QlmWebServiceUtils.soapExtension, eOrderID);
					GetActivationKeyFromOrderResponse info = t.Result;
					response = info.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			string toReturnStr = String.Empty;
			if (ParseResults(response, ref license, ref toReturnStr))
			{
				// An empty string is returned when the response does not parse as a success.
				actKey = license.ActivationKey;
			}
			return actKey;
		}

		/*
		<Summary>Gets the activation key from user data.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="userData">The user data.</param>
		<returns>
		</returns>
		*/
		public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
		{
			string actKey = string.Empty;
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The user data is encrypted with the communication key.
				string eUserData = this.wsUtils.ProtectArgument(userData, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationKeyFromUserData(this, GetWebServiceUrl(webServiceUrl), eUserData);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<GetActivationKeyFromUserDataResponse> t = ws.GetActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension, eUserData);
					GetActivationKeyFromUserDataResponse info = t.Result;
					response = info.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			string toReturnStr = String.Empty;
			if (ParseResults(response, ref license, ref toReturnStr))
			{
				actKey = license.ActivationKey;
			}
			return actKey;
		}

		/*
		<Summary>Gets the activation key from legacy key.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="legacyKey">The legacy key.</param>
		<returns>
		</returns>
		*/
		public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
		{
			string actKey = string.Empty;
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The legacy key is encrypted with the communication key.
				string eLegacyKey = this.wsUtils.ProtectArgument(legacyKey, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationKeyFromLegacyKey(this, GetWebServiceUrl(webServiceUrl), eLegacyKey);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<GetActivationKeyFromLegacyKeyResponse> t = ws.GetActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension, eLegacyKey);
					GetActivationKeyFromLegacyKeyResponse info = t.Result;
					response = info.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			string toReturnStr = String.Empty;
			if (ParseResults(response, ref license, ref toReturnStr))
			{
				actKey = license.ActivationKey;
			}
			return actKey;
		}

		/*
		<Summary>Determines whether the web service uses the administrative encryption key for the specified method.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="methodName">Name of the method.</param>
		<returns>
		Returns True when the administrative encryption is used or the response cannot be parsed
		</returns>
		*/
		public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The method name is encrypted with the communication key, since this call is made
				// before the admin key requirement is known.
				string mName = this.wsUtils.ProtectArgument(methodName, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UsesAdminEncryption(this, GetWebServiceUrl(webServiceUrl), mName);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<UsesAdminEncryptionResponse> t = ws.UsesAdminEncryptionAsync(QlmWebServiceUtils.soapExtension, mName);
					UsesAdminEncryptionResponse info = t.Result;
					response = info.results;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			string toReturnStr = String.Empty;
			if (ParseResults(response, ref license, ref toReturnStr))
			{
				return license.UsesAdminEncryption;
			}
			// If the response cannot be parsed, admin encryption is assumed, so callers default to
			// the stricter key.
			return true;
		}

		/*
		<Summary>Downloads the e commerce providers.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="dataSet">The data set.</param>
		<param Name="response">The response.</param>
		*/
		public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string eDataSet = string.Empty;
			try
			{
				// The method name is encrypted with the admin key and used as the request
				// argument.
				string results = this.wsUtils.ProtectArgument("DownloadECommerceProviders", this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadECommerceProviders(this, GetWebServiceUrl(webServiceUrl), results, ref eDataSet);

				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					DownloadECommerceProvidersRequest request = new DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, results, eDataSet);
					Task<DownloadECommerceProvidersResponse> t = ws.DownloadECommerceProvidersAsync(request);
					DownloadECommerceProvidersResponse info = t.Result;
					response = info.result;
					// The SOAP reply carries the provider XML in eProvidersXml, which is decrypted
					// below in the same way as the data set.
					eDataSet = info.eProvidersXml;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			string iKey = string.Empty;
			this.wsUtils.TryUnprotectArgument(eDataSet, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding, ref dataSet, ref iKey);
		}

		/*
		<Summary>Uploads the affiliates.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="affiliatesXml">The affiliates XML.</param>
		<param name="output">Contains the response message</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
		{
			output = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string resultsXml = string.Empty;
			try
			{
				// The affiliates XML is encrypted with the admin key. lastAffiliateUpdate is sent
				// as given.
				string eAffiliatesXml = this.wsUtils.ProtectArgument(affiliatesXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					resultsXml = QlmLicenseWebServiceExtensions.UploadAffiliates(this, GetWebServiceUrl(webServiceUrl), eAffiliatesXml, lastAffiliateUpdate);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<UploadAffiliatesResponse> request = ws.UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, eAffiliatesXml, lastAffiliateUpdate);
					//Send the request and obtain the raw response document as XML 
					UploadAffiliatesResponse info = request.Result;
					resultsXml = info.result;
				}
			}
			catch (WebException ex)
			{
				resultsXml = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			if (ParseResults(resultsXml, ref license, ref output))
			{
				return true;
			}

			return false;
		}

		/*
		<Summary>Uploads the computer properties.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="propertiesXml">The properties XML.</param>
		<param name="message">Contains the error response</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
		{
			message = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string resultsXml = string.Empty;
			try
			{
				// The properties XML is encrypted with the admin key before it is sent.
				string ePropertiesXml = this.wsUtils.ProtectArgument(propertiesXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					resultsXml = QlmLicenseWebServiceExtensions.UploadComputerProperties(this, GetWebServiceUrl(webServiceUrl), ePropertiesXml);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					//Send the request and obtain the raw response document as XML 
					try
					{
						Task<UploadComputerPropertiesResponse> request = ws.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension, ePropertiesXml);
						UploadComputerPropertiesResponse info = request.Result;
						resultsXml = info.result;
					}
					catch (AggregateException aEx)
					{
						// When the HRESULT matches this value, the failure becomes a result
						// document built from the exception, and ParseResults below decides the
						// return value. Any other aggregate exception is rethrown, and a
						// WebException is then handled by the outer catch.
						if (Marshal.GetHRForException(aEx) == -2146233088)//UploadComputerProperties isn't available on the server
						{
							resultsXml = BuildResultXml("", aEx);
						}
						else
						{
							// Rethrowing here leaves the outer catch, which handles only
							// WebException, so this exception reaches the caller.
							throw aEx;
						}
					}
				}

			}
			catch (WebException ex)
			{
				resultsXml = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			if (ParseResults(resultsXml, ref license, ref message))
			{
				return true;
			}
			return false;
		}

		/*
		<Summary>Uploads the organizations.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="orgXml">The org XML.</param>
		<param Name="lastUpdate">The last update.</param>
		<param name="output">Contains the unencrypted response</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
		{
			output = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			string resultsXml = string.Empty;
			try
			{
				// The organization XML is encrypted with the admin key. lastUpdate is sent
				// unchanged.
				string eOrganizationXml = this.wsUtils.ProtectArgument(orgXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					resultsXml = QlmLicenseWebServiceExtensions.UploadOrganizations(this, GetWebServiceUrl(webServiceUrl), eOrganizationXml, lastUpdate);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					//Send the request and obtain the raw response document as XML 
					Task<UploadOrganizationsResponse> request = ws.UploadOrganizationsAsync(QlmWebServiceUtils.soapExtension, eOrganizationXml, lastUpdate);
					UploadOrganizationsResponse info = request.Result;
					resultsXml = info.result;
				}
			}
			catch (WebException ex)
			{
				resultsXml = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			if (ParseResults(resultsXml, ref license, ref output))
			{
				return true;
			}

			return false;
		}

		/*
		<Summary>Uploads the user accounts.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="userAccountsXml">The user accounts XML.</param>
		<param Name="response">The response.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
		{
			response = string.Empty;
			
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);

			try
			{
				// The encrypted XML is passed only on the newer-server path. The SOAP call below
				// receives userAccountsXml as given.
				string eUserAccountsXml = this.wsUtils.ProtectArgument(userAccountsXml, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadUserAccounts(this, GetWebServiceUrl(webServiceUrl), eUserAccountsXml);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					Task<UploadUserAccountsResponse> t = ws.UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension, userAccountsXml);
					UploadUserAccountsResponse info = t.Result;
					response = info.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			string decryptedResponse = string.Empty;
			ILicenseInfo license = new LicenseInfo();
			// The parsed message is discarded. The caller receives the raw response and the
			// success flag.
			if (ParseResults(response, ref license, ref decryptedResponse))
			{
				return true;
			}
			return false;
		}

		/*
		<Summary>Unlocks the user account.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="userAccount">The user account.</param>
		<param Name="message">The message.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
		{
			message = string.Empty;
			string dMessage = string.Empty;
			DisplayNagDialog();
			CheckProfessionalApi(webServiceUrl);
			try
			{
				// The account name is encrypted with the admin key.
				string euserAccount = this.wsUtils.ProtectArgument(userAccount, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					dMessage = QlmLicenseWebServiceExtensions.UnlockUserAccount(this, GetWebServiceUrl(webServiceUrl), euserAccount);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					//Send the request and obtain the raw response document as XML 
					Task<UnlockUserAccountResponse> t = ws.UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, euserAccount);
					UnlockUserAccountResponse response = t.Result;
					dMessage = response.result;
				}
			}
			catch (WebException ex)
			{
				dMessage = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			if (ParseResults(dMessage, ref license, ref message))
			{
				return true;
			}
			return false;
		}

		/*
		<Summary>Creates the user account.</Summary>
		<param Name="webServiceUrl">The web service URL.</param>
		<param Name="userAccountName">Name of the user account.</param>
		<param Name="ua">The ua.</param>
		<returns>
		bool value indicating whether http request was valid.
		</returns>
		*/
		public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			
			message = string.Empty;
			string errorTxt = string.Empty;
			DisplayNagDialog();
			// Account creation checks the enterprise API tier rather than the professional tier
			// used by the other calls.
			CheckEnterpriseApi(webServiceUrl);
			try
			{
				// Only the account name is encrypted. The ua object is passed to both server types
				// as given.
				string userAccount = this.wsUtils.ProtectArgument(userAccountName, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					errorTxt = QlmLicenseWebServiceExtensions.CreateUserAccount(this, GetWebServiceUrl(webServiceUrl), userAccount, ua);
				}
				else
				{
					QlmWebService.QlmService ws = CreateService(webServiceUrl, GUID, enableSoapExtension);
					//Send the request and obtain the raw response document as XML 
					Task<CreateUserAccountResponse> t = ws.CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, userAccount, ua);
					CreateUserAccountResponse info = t.Result;
					errorTxt = info.result;
				}
			}
			catch (WebException ex)
			{
				errorTxt = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
			}
			ILicenseInfo license = new LicenseInfo();
			if (ParseResults(errorTxt, ref license, ref message))
			{
				return true;
			}
			return false;
		}
	}
}
