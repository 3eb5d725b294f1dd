using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.XPath;
using System.Net;

namespace QlmLicenseLib
{
	/// <summary>
	/// The primary class for interacting, activating and working with QLM licenses.
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Downloads the license file from the License Server and stores it locally.
		/// </summary>
		public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
		{
			bool success = false;
			errorMessage = String.Empty;

			string results;
			// The license file is saved only if the server call succeeded. If it failed,
			// errorMessage stays empty and the method returns false.
			if (GetLicenseFile(webServiceUrl, ak, "", computerID, out results))
			{
				try
				{
					// With no LicenseFilePath set, the license is stored under the "LF" key
					// through StoreCookie instead of on disk. Its key-exists and cookie-hack flags
					// are not used.
					if (String.IsNullOrEmpty(LicenseFilePath))
					{
						bool bKeyExists, bCookieHack;
						success = StoreCookie(results, "LF", 0, out bKeyExists, out bCookieHack, out errorMessage);
					}
					else
					{
						// ResolveFolderPath is called with true before the write.
						// File.WriteAllText creates or overwrites the file, and
						// UTF8Encoding(false) writes it without a byte order mark.
						string licenseFile = ResolveFolderPath(LicenseFilePath, true);
						try
						{
							File.WriteAllText(licenseFile, results, new System.Text.UTF8Encoding(false));
							success = true;
						}
						catch (Exception ex)
						{
							errorMessage = String.Format("Failed to store the license file to {0}. Error: {1}", licenseFile, ex.Message);
						}
					}
				}
				catch { }
			}
			return success;
		}

		/// <summary>
		/// Download latest product properties from the License Server.
		/// </summary>
		/// <param name="webServiceUrl">The webservice url you want to communicate to. If this value is null or empty string the default license server is used.</param>
		/// <param name="ak"></param>
		/// <param name="errorMessage">If the method returns false, this parameter will contain information detailing the error.</param>
		public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
		{

			bool success = false;
			errorMessage = String.Empty;

			string response;
			string results = GetProductProperties(webServiceUrl, ak, out response);
			ILicenseInfo info = new LicenseInfo();
			string err = String.Empty;
			// The raw response is parsed only to check that the call succeeded. The value actually
			// stored is the separate results string returned by GetProductProperties.
			if (ParseResults(response, ref info, ref err))
			{
				try
				{
					// This follows the same storage rule as the license file. An empty
					// ProductPropertiesFilePath stores the properties under the "PP" key;
					// otherwise they are written to disk as UTF-8 without a BOM.
					if (String.IsNullOrEmpty(ProductPropertiesFilePath))
					{
						bool bKeyExists, bCookieHack;
						success = StoreCookie(results, "PP", 0, out bKeyExists, out bCookieHack, out errorMessage);
					}
					else
					{
						string licenseFile = ResolveFolderPath(ProductPropertiesFilePath, true);
						try
						{
							File.WriteAllText(licenseFile, results, new System.Text.UTF8Encoding(false));
							success = true;
						}
						catch (Exception ex)
						{
							errorMessage = String.Format("Failed to store the product properties file to {0}. Error: {1}", licenseFile, ex.Message);
						}
					}
				}
				catch { }
			}
			return success;
		}


		/// <summary>
		/// Builds a copy of the value with characters that XML 1.0 does not allow removed, along
		/// with every ampersand.
		/// </summary>
		internal static string StripInvalidXmlCharacters(string value)
		{
			var builder = new StringBuilder();
			try
			{
				// Null and empty input both give an empty string. The try around the loop means
				// this method returns whatever was built so far rather than throwing.
				if (value == null || value == string.Empty) return string.Empty;
				char ch;

				for (int i = 0; i < value.Length; i++)
				{
					ch = value[i];

					// Ampersands are removed rather than escaped, so "A&B" comes back as "AB".
					if (ch == '&') continue;
					// Keeps only tab, line feed, carriage return and the XML 1.0 character ranges.
					// A C# char is a single UTF-16 unit, so it can never be 0x10000 or above. That
					// last range therefore never matches, and surrogate halves (0xD800 to 0xDFFF)
					// are dropped. For example, "a&b\x01c" becomes "abc".
					if (ch != '\x09' &&
						  ch != '\x0A' &&
						  ch != '\x0D' &&
						  !((ch >= '\x20' && ch <= '\xD7FF') ||
							(ch >= '\xE000' && ch <= '\xFFFD') ||
							(ch >= 0x10000 && ch <= 0x10FFFF)))
					{
						continue;
					}
					builder.Append(ch);
				}
			}
			catch { }
			return builder.ToString();
		}

		private string SanitizeXmlArgument(string xmlToSanitize)
		{
			return IsXmlArgument.SanitizeInvalidXmlCharacters(xmlToSanitize);
		}

		/// <summary>
		/// Work with the cloud to download a copy of your Organizations information.
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="lastUpdate"></param>
		/// <param name="dataSet"></param>
		/// <param name="response"></param>
		public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet,
			out string response)
		{
			response = String.Empty;
			// Every cloud call in this class follows the same order. It shows the nag dialog, then
			// runs the edition check, and only then encrypts and sends the request. A failed check
			// therefore stops the call before anything is sent.
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			string eDataSet = String.Empty;
			try
			{
				// The request body is the method name itself, encrypted with the admin key. The
				// server reply is encrypted with the same key.
				var encryptedQuery = wsUtils.EncryptString("DownloadOrganizations", wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				// The NET Core server is reached through the extension helpers. Otherwise a WCF
				// client is used and its async call is blocked on with .Result, so failures arrive
				// wrapped in an AggregateException.
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadOrganizations(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery, ref lastUpdate, ref eDataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.DownloadOrganizationsRequest request = new QlmAspService.DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, encryptedQuery, lastUpdate, eDataSet);
					QlmAspService.DownloadOrganizationsResponse qdResults = ws.DownloadOrganizationsAsync(request).Result;
					// lastUpdate is passed by ref, so the caller gets back the server's timestamp
					// to send on the next incremental download.
					lastUpdate = qdResults.lastUpdate;
					eDataSet = qdResults.eDataSet;
					response = qdResults.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}
			catch (Exception ex)
			{
				// In this method only, any other exception is also turned into a connection-error
				// response instead of propagating.
				response = ConstructConnectionErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			// Decryption runs even after an error. In that case eDataSet is still empty, and what
			// dataSet then holds depends on DecryptXmlString.
			string eOrgDataSet = String.Empty;
			wsUtils.DecryptXmlString(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, 
				ref dataSet, ref eOrgDataSet);
		}

		/// <summary>
		/// Work with the cloud to download a copy of your Organizations information.
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="filter"></param>
		/// <param name="dataSet"></param>
		/// <param name="response"></param>
		public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			string eDataSet = String.Empty;
			try
			{
				// The filter is encrypted with the admin key before it is sent. On the legacy path
				// the caller's current dataSet is passed along as well.
				string encFilter = wsUtils.EncryptString(filter, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetOrganizations(this,
						GetWebServiceUrl(webServiceUrl), encFilter, ref eDataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetOrganizationsRequest request = new QlmAspService.GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, encFilter, dataSet);
					QlmAspService.GetOrganizationsResponse qdResults = ws.GetOrganizationsAsync(request).Result;
					response = qdResults.result;
					eDataSet = qdResults.eDataSet;
				}
			}
			catch (WebException ex)
			{
				// Only WebException is handled here. Any other failure, including the
				// AggregateException from .Result, reaches the caller.
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string eOrgDataSet = String.Empty;
			wsUtils.DecryptXmlString(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, 
				ref dataSet, ref eOrgDataSet);
		}

		/// <summary>
		/// Utilize the cloud to change the organization of any user based on the domain for the email address they used at registration.
		/// </summary>
		/// <returns>True if the organization was successfully changed.</returns>
		/// <param name="output">If this method returns false, use this value to determine what caused the error.</param>
		/// <param name="webServiceUrl"></param>
		/// <param name="organization"></param>
		public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
		{
			bool hasError = false;
			string results = string.Empty;
			output = string.Empty;

			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedOrganization = wsUtils.EncryptString(organization, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.UpdateCustomersOrganizationByDomain(this,
					GetWebServiceUrl(webServiceUrl), encryptedOrganization);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					var response = ws.UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension, encryptedOrganization).Result;
					results = response.result;
				}

				ILicenseInfo info = new LicenseInfo();
				// The name hasError is misleading: it holds ParseResults' result, so true means
				// the server reported success. When the request fails to connect, output carries
				// the error and the method returns false.
				hasError = ParseResults(results, ref info, ref output);
			}
			catch (WebException ex)
			{
				output = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			return hasError;
		}

		/// <summary>
		/// Utilize the cloud to change the organization of a specific user identified by an email address.
		/// </summary>
		/// <returns>True if the organization was successfully changed.</returns>
		/// <param name="output">If this method returns false, use this value to determine what caused the error.</param>
		/// <param name="webServiceUrl"></param>
		/// <param name="organization"></param>
		/// <param name="customerEmail"></param>
		public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
		{
			bool hasError = false;
			string results = string.Empty;
			output = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);


			try
			{
				var encryptedOrganization = wsUtils.EncryptString(organization, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.UpdateCustomerOrganization(this,
						GetWebServiceUrl(webServiceUrl), encryptedOrganization, customerEmail);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					var response =
					ws.UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension, encryptedOrganization, customerEmail).Result;
					results = response.result;
				}


				//Parse results to ensure there were no errors
				ILicenseInfo info = new LicenseInfo();
				// ParseResults returning true means success, and on failure output holds the
				// reason.
				hasError = ParseResults(results, ref info, ref output);
			}
			catch (WebException ex)
			{
				output = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			return hasError;
		}

		/// <summary>
		/// Utilize the cloud to update the primary and secondary contact of a given organization.
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="organization"></param>
		/// <param name="primaryContactID"></param>
		/// <param name="secondaryContactID"></param>
		/// <param name="output">If this method returns false, use this value to determine what caused the error.</param>
		public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID,
			out string output)
		{
			bool hasError = false;
			string results = string.Empty;
			output = string.Empty;

			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedOrganization = wsUtils.EncryptString(organization, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.UpdateOrganizationContacts(this,
					GetWebServiceUrl(webServiceUrl), encryptedOrganization, primaryContactID, secondaryContactID);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					var response =
						ws.UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension, encryptedOrganization, primaryContactID, secondaryContactID).Result;
					results = response.result;
				}

				//Parse results to ensure there were no errors
				ILicenseInfo info = new LicenseInfo();
				// A true result means success. primaryContactID and secondaryContactID are sent as
				// given, with no range check made here.
				hasError = ParseResults(results, ref info, ref output);
			}
			catch (WebException ex)
			{
				output = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			return hasError;
		}

		/// <summary>
		/// Uploads query definitions to the License Server.
		/// </summary>
		/// <param name="webServiceUrl">The webservice url you want to communicate to. If this value is null or empty string the default license server is used.</param>
		/// <param name="queriesXml"></param>
		/// <param name="response">If the method returns false, this parameter will contain information detailing the error.</param>
		public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
		{
			response = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedQueriesXml = wsUtils.EncryptString(queriesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadQueries(this,
						GetWebServiceUrl(webServiceUrl), encryptedQueriesXml);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = ws.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, encryptedQueriesXml).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			// The return value reflects only the parsed response, so a connection error produces
			// false with response holding the error text.
			if (ParseResults(response, ref info, ref output))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Download all the available query definitions when using cloud to host data.
		/// </summary>
		/// <param name="dataSet"></param>
		public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
		{
			response = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			// dataSet is cleared before the request, so the caller never sees its previous
			// contents, even when the call fails.
			dataSet = String.Empty;
			string eDataSet = String.Empty;
			try
			{
				var encryptedQuery = wsUtils.EncryptString("DownloadQueries", wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadQueries(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery, ref lastQueriesUpdate, ref eDataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						QlmAspService.DownloadQueriesExRequest request = new QlmAspService.DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, encryptedQuery, lastQueriesUpdate, eDataSet);
						QlmAspService.DownloadQueriesExResponse qdResults = ws.DownloadQueriesExAsync(request).Result;
						response = qdResults.result;
						eDataSet = qdResults.eDataSet;
						lastQueriesUpdate = qdResults.lastQueriesUpdate;
					}
					catch (AggregateException ax)
					{
						// When the extended call fails with this exact HRESULT, the older
						// DownloadQueries call is tried instead. It sends no timestamp and returns
						// none, so lastQueriesUpdate keeps its incoming value on this path. Any
						// other AggregateException is caught here without being rethrown, which
						// leaves response and eDataSet empty.
						if (Marshal.GetHRForException(ax) == unchecked((int)0x80131500))
						{
							QlmAspService.DownloadQueriesRequest request = new QlmAspService.DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, encryptedQuery, eDataSet);
							QlmAspService.DownloadQueriesResponse qdResults = ws.DownloadQueriesAsync(request).Result;
							response = qdResults.result;
							eDataSet = qdResults.eDataSet;
						}
					}
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string eQueriesDataSet = String.Empty;
			wsUtils.DecryptXmlString(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, 
				ref dataSet, ref eQueriesDataSet);
		}

		/// <summary>
		/// Downloads the vendors.
		/// </summary>
		/// <param name="lastVendorUpdate">Last vendor update.</param>
		/// <param name="dataSet">Data set.</param>
		/// <param name="response">Response.</param>
		/// <param name="webServiceUrl"></param>
		public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
		{
			response = String.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string eDataSet = String.Empty;
			try
			{
				var encryptedQuery = wsUtils.EncryptString("DownloadVendors", wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadVendors(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery, ref lastVendorUpdate, ref eDataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);

					QlmAspService.DownloadVendorsRequest request = new QlmAspService.DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, encryptedQuery, lastVendorUpdate, eDataSet);
					QlmAspService.DownloadVendorsResponse qdResults = ws.DownloadVendorsAsync(request).Result;
					response = qdResults.result;
					eDataSet = qdResults.eDataSet;
					lastVendorUpdate = qdResults.lastVendorUpdate;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string eVdataSet = String.Empty;
			wsUtils.DecryptXmlString(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, 
				ref dataSet, ref eVdataSet);
		}

		/// <summary>
		/// Gets the product by vendor product ID.
		/// </summary>
		/// <param name="vendorProductID">Vendor product ID.</param>
		/// <param name="productID">Product ID.</param>
		/// <param name="major">Major.</param>
		/// <param name="minor">Minor.</param>
		/// <param name="webServiceUrl"></param>
		public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
		{
			string response = String.Empty;
			// All three outputs start at -1 and remain -1 when the call fails with a WebException.
			// On the NET Core path, the parse step sets them from the response.
			productID = -1;
			major = -1;
			minor = -1;

			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedQuery = wsUtils.EncryptString("DownloadVendors", wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					string errorMessage;
					QlmLicenseWebServiceExtensions.ParseGetProductByVendorProductIDResponse(
						QlmLicenseWebServiceExtensions.GetProductByVendorProductID(this, GetWebServiceUrl(webServiceUrl), encryptedQuery),
							out productID, out major, out minor, out errorMessage);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetProductByVendorProductIDRequest request = new QlmAspService.GetProductByVendorProductIDRequest(QlmWebServiceUtils.soapExtension, vendorProductID);
					QlmAspService.GetProductByVendorProductIDResponse resp = ws.GetProductByVendorProductIDAsync(request).Result;
					productID = resp.productID;
					major = resp.major;
					minor = resp.minor;
					response = resp.result;
				}
			}
			catch (WebException) { }
		}

		/// <summary>
		/// Download the product properties for a given product based on the name, id and major/minor revision of your product.
		/// </summary>
		/// <returns>The product info.</returns>
		/// <param name="productName">Product name.</param>
		/// <param name="productID">Product ID.</param>
		/// <param name="major">Major.</param>
		/// <param name="minor">Minor.</param>
		/// <param name="webServiceUrl"></param>
		public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
		{
			string results = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			// Call the service method with the inputs
			try
			{
				// The product name is encrypted with the communication key rather than the admin
				// key.
				var encryptedQuery = wsUtils.EncryptString(productName, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.GetProductInfo(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery, productID, major, minor);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					var prodInfoResponse = ws.GetProductInfoAsync(QlmWebServiceUtils.soapExtension, encryptedQuery, productID, major, minor).Result;
					results = prodInfoResponse.result;
				}
			}
			catch (WebException) { }

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			IQlmProductInfo product = new QlmProductInfo(productName, productID, major, minor);
			// Returns null when the results cannot be parsed, and that includes an empty result
			// after a swallowed WebException.
			if (ParseProductResults(results, ref product, ref output))
				return product;
			else
				return null;
		}

		/// <summary>
		/// Works with the cloud to download a copy of your user accounts.
		/// </summary>
		/// <param name="dataSet"></param>
		/// <param name="response"></param>
		public void DownloadUserAccounts(string webServiceUrl, ref string dataSet, out string response)
		{
			response = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			string query = "DownloadUserAccounts";
			// The encrypted query is built outside the try, so a failure while encrypting reaches
			// the caller and is not turned into an error response.
			var encryptedQuery = wsUtils.EncryptString(query, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

			try
			{
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadUserAccounts(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery, ref dataSet);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.DownloadUserAccountsRequest request = new QlmAspService.DownloadUserAccountsRequest(QlmWebServiceUtils.soapExtension, dataSet);
					QlmAspService.DownloadUserAccountsResponse qdResults = ws.DownloadUserAccountsAsync(request).Result;
					response = qdResults.result;
					// On the legacy path, dataSet receives the eDataSet field exactly as returned,
					// with no decryption step after it, unlike the other download methods.
					dataSet = qdResults.eDataSet;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
				return;
			}
		}

		/// <summary>
		/// Works with the cloud (based on the user email provided) to determine if the email belongs to any of your vendor accounts. If found results should include a VendorID XML node with 
		/// the VendorID your unique GUID.
		/// </summary>
		/// <returns>Vendor ID</returns>
		/// <param name="user">Email to check</param>
		/// <param name="response">Errors if any</param>
		public string GetVendorID(string webServiceUrl, string user, out string response)
		{
			string vendorID = string.Empty;
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetVendorID(this,
						GetWebServiceUrl(webServiceUrl), user);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = ws.GetVendorIDAsync(QlmWebServiceUtils.soapExtension, user).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			// Returns VendorID from the parsed response, or an empty string if the response
			// reports an error.
			if (ParseResults(response, ref info, ref output))
				return info.VendorID;
			else
				return String.Empty;
		}

		/// <summary>
		/// Gets the activation key associated with an order ID.
		/// </summary>
		/// <returns>The activation key.</returns>
		/// <param name="orderID">Order ID</param>
		/// <param name="response">Response.</param>
		/// <param name="webServiceUrl"></param>
		public string GetActivationKeyFromOrderID(string webServiceUrl, string orderID, out string response)
		{
			string vendorID = string.Empty;
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				// The order ID is encrypted with the communication key. The key comes from the
				// ActivationKey field of the parsed response, and an empty string is returned on
				// error.
				var encryptedQuery = wsUtils.EncryptString(orderID, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationKeyFromOrder(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = ws.GetActivationKeyFromOrderAsync(QlmWebServiceUtils.soapExtension, encryptedQuery).Result.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			if (ParseResults(response, ref info, ref output))
				return info.ActivationKey;
			else
				return String.Empty;
		}

		/// <summary>
		/// Gets an activation key for a specific user based on the UserData property they passed in at registration.
		/// </summary>
		/// <returns>The activation key.</returns>
		/// <param name="userData">User data.</param>
		/// <param name="response">Response.</param>
		/// <param name="webServiceUrl"></param>
		public string GetActivationKeyFromUserData(string webServiceUrl, string userData, out string response)
		{
			string vendorID = string.Empty;
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				// The user data is encrypted with the communication key, and the result comes from
				// the ActivationKey field of the response.
				var encryptedQuery = wsUtils.EncryptString(userData, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationKeyFromUserData(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = ws.GetActivationKeyFromUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedQuery).Result.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			if (ParseResults(response, ref info, ref output))
				return info.ActivationKey;
			else
				return String.Empty;
		}

		/// <summary>
		/// Gets the activation key associated with a legacy key.
		/// </summary>
		/// <returns>The activation key from legacy key.</returns>
		/// <param name="response">Response.</param>
		/// <param name="webServiceUrl"></param>
		public string GetActivationKeyFromLegacyKey(string webServiceUrl, string legacyKey, out string response)
		{
			string vendorID = string.Empty;
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				// The legacy key is encrypted with the communication key, and an empty string is
				// returned when the response cannot be parsed.
				var encryptedQuery = wsUtils.EncryptString(legacyKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.GetActivationKeyFromLegacyKey(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = ws.GetActivationKeyFromLegacyKeyAsync(QlmWebServiceUtils.soapExtension, encryptedQuery).Result.response;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			if (ParseResults(response, ref info, ref output))
				return info.ActivationKey;
			else
				return String.Empty;
		}

		/// <summary>
		/// Determines whether the License Server uses the admin encryption key for the given method.
		/// </summary>
		/// <returns>True of false.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="methodName"></param>
		/// <param name="response"></param>
		public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedQuery = wsUtils.EncryptString(methodName, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UsesAdminEncryption(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = ws.UsesAdminEncryptionAsync(QlmWebServiceUtils.soapExtension, encryptedQuery).Result.results;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			if (ParseResults(response, ref info, ref output))
			{
				return info.UsesAdminEncryption;
			}

			// If the response cannot be parsed, or the request fails to connect, the method
			// assumes admin encryption is used and returns true.
			return true;
		}

		/// <summary>
		/// Downloads the ecommerce providers that the currently logged in vendor uses.
		/// </summary>
		/// <param name="webServiceUrl"></param>
		/// <param name="dataSet"></param>
		/// <param name="response"></param>
		public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			// The provider list comes back in eProvidersXml and is decrypted with the admin key
			// into dataSet once the call completes.
			string eProvidersXml = String.Empty;
			try
			{
				var encryptedQuery = wsUtils.EncryptString("DownloadECommerceProviders", wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.DownloadECommerceProviders(this,
						GetWebServiceUrl(webServiceUrl), encryptedQuery, ref eProvidersXml);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.DownloadECommerceProvidersRequest request = new QlmAspService.DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, encryptedQuery, eProvidersXml);
					QlmAspService.DownloadECommerceProvidersResponse qdResults = ws.DownloadECommerceProvidersAsync(request).Result;
					response = qdResults.result;
					eProvidersXml = qdResults.eProvidersXml;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string eProviderDataSet = String.Empty;
			wsUtils.DecryptXmlString(eProvidersXml, wsUtils.AdminEncryptionKey, encryptionEncoding, 
				ref dataSet, ref eProviderDataSet);
		}

		/// <summary>
		/// Uploads the affiliates information to the cloud.
		/// </summary>
		/// <returns><c>true</c>, if affiliates was uploaded, <c>false</c> otherwise.</returns>
		/// <param name="affiliatesXml">Affiliates xml.</param>
		/// <param name="lastAffiliateUpdate">Last affiliate update.</param>
		/// <param name="output">Output.</param>
		/// <param name="webServiceUrl"></param>
		public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
		{
			output = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			string sResults = string.Empty;
			try
			{
				var encryptedAffiliatesXml = wsUtils.EncryptString(affiliatesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					sResults = QlmLicenseWebServiceExtensions.UploadAffiliates(this,
						GetWebServiceUrl(webServiceUrl), encryptedAffiliatesXml, lastAffiliateUpdate);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					sResults = ws.UploadAffiliatesAsync(QlmWebServiceUtils.soapExtension, encryptedAffiliatesXml, lastAffiliateUpdate).Result.result;
				}
			}
			catch (WebException ex)
			{
				sResults = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string sOutput = String.Empty;
			// A parse error is written to output, and sOutput is not used.
			if (ParseResults(sResults, ref info, ref output))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Uploads the computer properties.
		/// </summary>
		/// <returns><c>true</c>, if computer properties was uploaded, <c>false</c> otherwise.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="propertiesXml">Properties xml.</param>
		/// <param name="message">Message.</param>
		public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
		{
			message = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			string sResults = string.Empty;
			try
			{
				// The properties XML is encrypted with the admin key before it is sent on either
				// path.
				var encryptedPropertiesXml = wsUtils.EncryptString(propertiesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					sResults = QlmLicenseWebServiceExtensions.UploadComputerProperties(this,
						GetWebServiceUrl(webServiceUrl), encryptedPropertiesXml);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						sResults = ws.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
					}
					catch (AggregateException ex)
					{
						// With this HRESULT the failure becomes a result XML built from the
						// exception, so ParseResults below reports it through message instead of
						// throwing. Any other AggregateException is rethrown and leaves this
						// method, because only WebException is caught further out.
						if (Marshal.GetHRForException(ex) == unchecked((int)0x80131500))
						{
							sResults = ConstructResultXml(String.Empty, ex);
						}
						else
							throw ex;
					}
				}
			}
			catch (WebException ex)
			{
				sResults = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			if (ParseResults(sResults, ref info, ref message))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Uploads an org that you updated locally to the cloud.
		/// </summary>
		/// <returns><c>true</c>, if organizations was uploaded, <c>false</c> otherwise.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="orgXml">Org xml.</param>
		/// <param name="lastUpdate">Last update.</param>
		/// <param name="output">Output.</param>
		public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
		{
			output = String.Empty;

			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			string sResults = string.Empty;
			try
			{
				var encryptedOrgXml = wsUtils.EncryptString(orgXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					sResults = QlmLicenseWebServiceExtensions.UploadOrganizations(this,
						GetWebServiceUrl(webServiceUrl), encryptedOrgXml, lastUpdate);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					sResults = ws.UploadOrganizationsAsync(QlmWebServiceUtils.soapExtension, encryptedOrgXml, lastUpdate).Result.result;
				}
			}
			catch (WebException ex)
			{
				sResults = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			string sOutput = String.Empty;
			// The result reflects only whether the server reply parsed as success, and any error
			// text is placed in output.
			if (ParseResults(sResults, ref info, ref output))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Uploads user accounts to the License Server.
		/// </summary>
		/// <returns><c>true</c>, if user accounts was uploaded, <c>false</c> otherwise.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="userAccountsXml">User accounts xml.</param>
		/// <param name="response">Response.</param>
		public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
		{
			response = String.Empty;
			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedUserAccountsXml = wsUtils.EncryptString(userAccountsXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UploadUserAccounts(this,
						GetWebServiceUrl(webServiceUrl), encryptedUserAccountsXml);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					// Unlike the NET Core path, which sends encryptedUserAccountsXml, the legacy
					// call is given userAccountsXml.
					response = ws.UploadUserAccountsAsync(QlmWebServiceUtils.soapExtension, userAccountsXml).Result.result;
				}
			}
			catch (WebException ex)
			{
				response = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string message = String.Empty;
			ILicenseInfo info = new LicenseInfo();
			string output = String.Empty;
			// Parse errors go to message. The response out value keeps the raw server or error
			// text.
			if (ParseResults(response, ref info, ref message))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Unlocks the user account.
		/// </summary>
		/// <returns><c>true</c>, if user account was unlocked, <c>false</c> otherwise.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="userAccount">User account.</param>
		/// <param name="message">Message.</param>
		public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
		{
			message = String.Empty;

			string results = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			try
			{
				var encryptedUserAccount = wsUtils.EncryptString(userAccount, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.UnlockUserAccount(this, GetWebServiceUrl(webServiceUrl), encryptedUserAccount);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					results = ws.UnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccount).Result.result;
				}
			}
			catch (WebException ex) 
			{
				results = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string sOutput = String.Empty;
			ILicenseInfo info = new LicenseInfo();
			if (ParseResults(results, ref info, ref message))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Creates the user account.
		/// </summary>
		/// <returns><c>true</c>, if user account was created, <c>false</c> otherwise.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="userAccountName">User account name.</param>
		/// <param name="ua">UA.</param>
		/// <param name="message">Message.</param>
		public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			message = String.Empty;

			string results = string.Empty;

			DisplayNagDialog();

			// Creating and updating user accounts goes through the Enterprise check, while the
			// other calls in this class use the Professional check.
			EnsureEnterpriseApiAllowed(webServiceUrl);

			try
			{
				var encryptedUserAccountName = wsUtils.EncryptString(userAccountName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					results = QlmLicenseWebServiceExtensions.CreateUserAccount(this, GetWebServiceUrl(webServiceUrl), encryptedUserAccountName, ua);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					results = ws.CreateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccountName, ua).Result.result;
				}
			}
			catch (WebException ex) 
			{
				results = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			string sOutput = String.Empty;
			ILicenseInfo info = new LicenseInfo();
			if (ParseResults(results, ref info, ref message))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Updates the user account.
		/// </summary>
		/// <returns><c>true</c>, if user account was updated, <c>false</c> otherwise.</returns>
		/// <param name="webServiceUrl"></param>
		/// <param name="userAccountName">User account name.</param>
		/// <param name="ua">UA.</param>
		/// <param name="message">Message.</param>
		public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			message = String.Empty;

			string sResult = string.Empty;

			DisplayNagDialog();
			// This uses the same Enterprise check as CreateUserAccount. ua is passed as given, and
			// only the account name is encrypted.
			EnsureEnterpriseApiAllowed(webServiceUrl);

			try
			{
				var encryptedUserAccountName = wsUtils.EncryptString(userAccountName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					sResult = QlmLicenseWebServiceExtensions.UpdateUserAccount(this, GetWebServiceUrl(webServiceUrl), encryptedUserAccountName, ua);
				}
				else
				{
					QlmWebService.QlmService ws = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					sResult = ws.UpdateUserAccountAsync(QlmWebServiceUtils.soapExtension, encryptedUserAccountName, ua).Result.result;
				}
			}
			catch (WebException ex)
			{
				sResult = ConstructErrorResponse(Resources.ErrorConnectingToLicenseServer, ex, webServiceUrl);
			}

			ILicenseInfo info = new LicenseInfo();
			if (ParseResults(sResult, ref info, ref message))
				return true;
			else
				return false;
		}

	}
}
