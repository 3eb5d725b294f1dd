/*
 * Wraps license-server calls for products, version information, affiliates, user groups and
 * computer properties, and every public method follows the same path. Each one first makes two
 * calls on this instance with the URL, then encrypts its outgoing argument with wsUtils. When
 * IsActivated(webServiceUrl) is true it calls the provider; otherwise it builds a SOAP request and
 * waits on the QlmService call. A WebException becomes the response text through
 * FormatWebException. Download methods decrypt the returned data set into the caller's dataSet,
 * while upload and update methods pass the response to LicenseResponseParser.axac for a boolean
 * result.
 */
using System;
using QlmServerUtils;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Public Methods
		#region Download Products
		/// <summary>
		/// Fetches product data into dataSet and the server's last product update time into
		/// serverDate. The incoming serverDate is reset to DateTime.MinValue before any call, so
		/// the SOAP path always sends MinValue and the caller's value is ignored.
		/// </summary>
		public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
		{
			// Starts empty and is sent as the request's data-set argument. After a successful call
			// it holds the encrypted data returned by the server, which the second try block
			// decrypts.
			string encryptedActivationKey = string.Empty;

			response = string.Empty;
			StaticHolder552.awxq(this);
			StaticHolder553.awxs(this, webServiceUrl);
			serverDate = DateTime.MinValue;

			try
			{
				// The machine type GUID is hex-encrypted with the shared hash string and encoding
				// before it goes out on either path.
				string xmlMachineTypeGuid = wsUtils.EncryptHexadecimalString(QlmLicensePluginInformation.MachineTypeGuid, 
					wsUtils.HashString, encryptionEncoding);

				// This choice decides whether the request goes through the provider returned by
				// GetProvider or through a SOAP service client.
				if (IsActivated(webServiceUrl))
				{
					response = DownloadProducts(GetProvider(webServiceUrl), xmlMachineTypeGuid, ref serverDate, ref encryptedActivationKey);
				}
				else
				{
					DownloadProductsRequest request = new DownloadProductsRequest(QlmWebServiceUtils.soapExtension, xmlMachineTypeGuid, 
						serverDate, encryptedActivationKey);

					QlmService service = GetQlmService(webServiceUrl, StaticHolder557.awya(this), enableSoapExtension);

					// .Result blocks the calling thread until the asynchronous SOAP call
					// completes.
					DownloadProductsResponse downloadProductsResponse = service.DownloadProductsAsync(request).Result;

					// Update reference parameters
					response = downloadProductsResponse.result;
					serverDate = downloadProductsResponse.lastProductUpdate;
					encryptedActivationKey = downloadProductsResponse.eDataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				// The formatted error replaces response, but encryptedActivationKey keeps its
				// current value, so the decryption step below still runs.
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}
			try
			{
				string activationKey = string.Empty;
				// Decrypts the returned data into dataSet. The separate activationKey output is
				// discarded here.
				wsUtils.UpdateDataSetFromDecryption(encryptedActivationKey, wsUtils.HashString, encryptionEncoding, ref dataSet, ref activationKey);
				// When StringChecks.aelr reports true for the decrypted dataSet, the caller gets
				// the raw encrypted text instead.
				if (StringChecks.aelr(dataSet))
				{
					dataSet = encryptedActivationKey;
				}
			}
			catch (System.Net.WebException e)
			{
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}
		}

		/// <summary>
		/// Imports a version information file in a database, typically installed on a web server.
		/// </summary>
		/// <param name="webServiceUrl">The URL of the web service.</param>
		/// <param name="updatedUtcDate">The UTC date of the last products update.</param>
		/// <param name="productsXml">The compressed Products<span class="productsOptional">.G4Lic</span> file content.</param>
		public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
		{
			// Same upload with overwrite set to true.
			return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
		}

		/// <summary>
		/// Imports a version information file in a database, typically installed on a web server.
		/// </summary>
		/// <param name="webServiceUrl">The URL of the web service.</param>
		/// <param name="productsXml">The compressed Products<span class="productsOptional">.G4Lic</span> file content.</param>
		/// <param name="updatedUtcDate">The UTC date of the last products update.</param>
		/// <param name="overwrite"><strong>True</strong> to overwrite existing information, otherwise <strong>False</strong>.</param>
		public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
		{
			string errorMessage = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            response = string.Empty;
			StaticHolder552.awxq(this);
			StaticHolder553.awxs(this, webServiceUrl);

		    // Unlike the download methods, the machine-type value sent here comes from the
		    // executing assembly's folder, converted by ValueConverter3.aeet. It is encrypted
		    // outside the try block.
		    string assemblyPath = AppFile.DirName(AppAssembly.GetLocation(System.Reflection.Assembly.GetExecutingAssembly()));

            string xmlMachineTypeGuid = wsUtils.EncryptHexadecimalString(ValueConverter3.aeet(assemblyPath),
                wsUtils.HashString, encryptionEncoding);

			try
			{
				if (IsActivated(webServiceUrl))
				{
					response = UploadProducts(GetProvider(webServiceUrl), xmlMachineTypeGuid, productsXml, updatedUtcDate, overwrite);
				}
				else
				{
					QlmService service = GetQlmService(webServiceUrl, StaticHolder557.awya(this), enableSoapExtension);

					try
					{
                        UploadProductsRequest request = new UploadProductsRequest(QlmWebServiceUtils.soapExtension, xmlMachineTypeGuid, productsXml, updatedUtcDate, overwrite);

						UploadProductsResponse uploadProductsResponse = service.UploadProductsAsync(request).Result;

						response = uploadProductsResponse.result;
					}
                    catch (AggregateException ae)
					{
                        // When the AggregateException carries this HResult, the upload is retried
                        // with a request from UploadProductsNoOverwriteRequestFactory that takes
                        // no overwrite flag, and that result becomes the response. Any other
                        // AggregateException is swallowed and response stays empty.
                        if (ae.HResult == unchecked((int)0x80131500))
                        {
						    response = UploadProductsNoOverwriteResponseReader.bazr(UploadProductsNoOverwriteRequestFactory.bazp(service,
                                QlmWebServiceUtils.soapExtension, xmlMachineTypeGuid, productsXml, updatedUtcDate)).result;
					    }
					}
				}
            }
			catch (System.Net.WebException e)
			{
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}
            // The response may come from the server, from the retry or from a formatted
            // WebException, and axac parses it in every case. The parser also fills licenseInfo
            // and errorMessage, but only the boolean leaves this method.
            return LicenseResponseParser.axac(this, response, ref licenseInfo, ref errorMessage);
		}
		#endregion Download Products

		#region Upload Products
		/// <summary>
		/// Sends encrypted version-information XML together with the product ID and major and minor
		/// version numbers. The boolean result and errorMessage both come from parsing the server's
		/// response.
		/// </summary>
		public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion,
			int minorVersion, out string errorMessage)
		{
			string response = string.Empty;
			ILicenseInfo licenseInfo = new LicenseInfo();
            errorMessage = string.Empty;
			StaticHolder552.awxq(this);
			StaticHolder553.awxs(this, webServiceUrl);

			try
			{
				// The XML is encrypted inside the try block, before the route is chosen.
				string encryptedVersionInformation = wsUtils.EncryptHexadecimalString(xmlVersionInformation, wsUtils.HashString, encryptionEncoding);

				if (IsActivated(webServiceUrl))
				{
					response = UpdateProductLatestVersionInformation(GetProvider(webServiceUrl), encryptedVersionInformation, productID, majorVersion, minorVersion);
				}
				else
				{
					QlmService service = GetQlmService(webServiceUrl, StaticHolder557.awya(this), enableSoapExtension);

					UpdateProductLatestVersionInformationRequest request = new UpdateProductLatestVersionInformationRequest(QlmWebServiceUtils.soapExtension, 
						encryptedVersionInformation, productID, majorVersion, minorVersion);

					UpdateProductLatestVersionInformationResponse updateProductLatestVersionInformationResponse = service.UpdateProductLatestVersionInformationAsync(request).Result;

					response = updateProductLatestVersionInformationResponse.result;
				}
            }
			catch (System.Net.WebException e)
			{
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}
            // errorMessage is the only detail passed out to the caller, and licenseInfo is
            // discarded.
            return LicenseResponseParser.axac(this, response, ref licenseInfo, ref errorMessage);
		}
		#endregion Upload Products

		#region Download Affiliates
		/// <summary>
		/// Unlike DownloadProducts, lastAffiliateUpdate is sent unchanged. On the SOAP path it is
		/// replaced by the server's lastAffiliateUpdate, and the provider path receives it by ref.
		/// </summary>
		public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			StaticHolder552.awxq(this);
			StaticHolder553.awxs(this, webServiceUrl);

			string encryptedDataSet = string.Empty;

			try
			{
				string xmlMachineTypeGuid = wsUtils.EncryptHexadecimalString(QlmLicensePluginInformation.MachineTypeGuid, 
					wsUtils.HashString, this.encryptionEncoding);

				if (IsActivated(webServiceUrl))
				{
					response = DownloadAffiliates(GetProvider(webServiceUrl), xmlMachineTypeGuid, ref lastAffiliateUpdate, ref encryptedDataSet);
				}
				else
				{
					QlmService service = GetQlmService(webServiceUrl, StaticHolder557.awya(this), enableSoapExtension);

					DownloadAffiliatesRequest request = new DownloadAffiliatesRequest(QlmWebServiceUtils.soapExtension, 
						xmlMachineTypeGuid, lastAffiliateUpdate, encryptedDataSet);

					DownloadAffiliatesResponse downloadAffiliatesResponse = service.DownloadAffiliatesAsync(request).Result;

					// Update reference parameters
					response = downloadAffiliatesResponse.result;
					lastAffiliateUpdate = downloadAffiliatesResponse.lastAffiliateUpdate;
					// This is the encrypted data that is decrypted into dataSet after the try
					// block.
					encryptedDataSet = downloadAffiliatesResponse.eDataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}

			string decryptionResult = string.Empty;
			
			// Runs even after a WebException, in which case encryptedDataSet is still empty.
			// decryptionResult is discarded.
			wsUtils.UpdateDataSetFromDecryption(encryptedDataSet, wsUtils.HashString, encryptionEncoding, ref dataSet, ref decryptionResult);
		}
		#endregion Download Affiliates

		#region Download User Group
		/// <summary>
		/// Looks up a user group by its encrypted name and decrypts the data set the server returns
		/// into dataSet. Unlike the product calls, it sends no date.
		/// </summary>
		public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
		{
			response = string.Empty;
			StaticHolder552.awxq(this);
			StaticHolder553.awxs(this, webServiceUrl);

			string encryptedDataSet = string.Empty;

			try
			{
				string xmlUserGroup = wsUtils.EncryptHexadecimalString(userGroup, wsUtils.HashString, this.encryptionEncoding);

				if (IsActivated(webServiceUrl))
				{
					response = GetUserGroup(GetProvider(webServiceUrl), xmlUserGroup, ref encryptedDataSet);
				}
				else
				{
					QlmService service = GetQlmService(webServiceUrl, StaticHolder557.awya(this), enableSoapExtension);

					GetUserGroupRequest request = new GetUserGroupRequest(QlmWebServiceUtils.soapExtension, xmlUserGroup, encryptedDataSet);

					GetUserGroupResponse getUserGroupResponse = service.GetUserGroupAsync(request).Result;

					// Update reference parameters
					response = getUserGroupResponse.result;
					// The SOAP response carries both the result text and the encrypted data set.
					encryptedDataSet = getUserGroupResponse.eDataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}

			string decryptionResult = string.Empty;
			
			wsUtils.UpdateDataSetFromDecryption(encryptedDataSet, wsUtils.HashString, encryptionEncoding, ref dataSet, ref decryptionResult);
		}
		#endregion Download User Group

		#region Computer Properties
		/// <summary>
		/// Downloads properties for one activation key: the key is hex-encrypted, sent, and the
		/// encrypted data set that comes back is decrypted into dataSet.
		/// </summary>
		public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
		{
			response = string.Empty;
			StaticHolder552.awxq(this);
			StaticHolder553.awxs(this, webServiceUrl);

			string encryptedDataSet = string.Empty;

			try
			{
				string encryptedActivationKey = wsUtils.EncryptHexadecimalString(activationKey, wsUtils.HashString, this.encryptionEncoding);

				if (IsActivated(webServiceUrl))
				{
					response = DownloadComputerProperties(GetProvider(webServiceUrl), encryptedActivationKey, ref encryptedDataSet);
				}
				else
				{
					QlmService service = GetQlmService(webServiceUrl, StaticHolder557.awya(this), enableSoapExtension);

					DownloadComputerPropertiesRequest request = new DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedDataSet);

					try
					{
						DownloadComputerPropertiesResponse downloadComputerPropertiesResponse = service.DownloadComputerPropertiesAsync(request).Result;

						response = downloadComputerPropertiesResponse.result;
						encryptedDataSet = downloadComputerPropertiesResponse.eDataSet;
					}
					catch (AggregateException ae)
					{
						if (ae.HResult == unchecked((int)0x80131500))
						{
							// With the same HResult checked in UploadProducts, the exception's
							// message built by ExceptionMessageBuilder.baut becomes the response.
							// encryptedDataSet stays empty in that case.
							response = ExceptionMessageBuilder.baut(string.Empty, ae);
						}
						else
						{
							// Any other AggregateException propagates to the caller, because the
							// outer handler catches only WebException.
							throw ae;
						}
					}
				}
			}
			catch (System.Net.WebException e)
			{
				response = FormatWebException(ErrorContextProvider.axae(), e, webServiceUrl);
			}

			string decryptionResult = string.Empty;
			
			// If an error occurred, encryptedDataSet is empty when it is passed in here.
			wsUtils.UpdateDataSetFromDecryption(encryptedDataSet, wsUtils.HashString, encryptionEncoding, ref dataSet, ref decryptionResult);
		}
		#endregion Computer Properties
		#endregion Public Methods

		#region Private Methods
        /// <summary>
        /// Resolves a license file path and can create its folder. Both the folder and the returned
        /// path come from the helpers below, and the path is returned whether or not folder
        /// creation succeeds.
        /// </summary>
        private string ResolveLicenseFile(string licenseFile, bool createFolder)
        {
            string filePath = PathResolver.amzp(licenseFile);
            string folder = PathNormalizer2.aedz(filePath);

            // When the folder part is judged empty, the folder is taken from the executing
            // assembly's location via AssemblyInfoReader.amxz, and the file path is combined with
            // it. A bare file name is therefore resolved next to the assembly.
            if (StringChecks.aelr(folder))
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                folder = PathNormalizer2.aedz(AssemblyInfoReader.amxz(assembly));
                filePath = PathCombiner.aeeb(folder, filePath);
            }

            if (createFolder)
            {
                // The folder is created only when Holder247.afnz returns false for it.
                if (!Holder247.afnz(folder))
                {
                    try
                    {
                        Holder406.agaf(folder);
                    }
                    catch (Exception e)
                    {
                        // A failure to create the folder is reported with the folder name and the
                        // exception text and is not rethrown, so the caller still receives
                        // filePath.
                        StaticHolder118.avqg(1, 730, StringTable.Lookup(179232), ErrorFormatter.aent(StringTable.Lookup(179335), folder, Holder108.afdh(e)));
                    }
                }
            }
            return filePath;
        }
    #endregion Private Methods
    }
}
