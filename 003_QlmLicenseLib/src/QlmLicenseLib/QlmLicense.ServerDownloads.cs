/*
 * Most of the public operations here follow one sequence: reset the service session, configure the
 * URL, encrypt the outgoing argument with the salt from wsUtils, then either send a direct HTTP
 * request or call the generated SOAP client, depending on an availability check. In those methods
 * a WebException on either path becomes response text rather than propagating. Upload and version
 * calls report success only when the response parses as license info, while download calls decrypt
 * the returned encrypted data set into the caller's ref string. The two FromServer methods save
 * what they fetch either through the license data store or to an encrypted file when a path is
 * configured.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Reflection;
using System.Management;
using System.Security.Principal;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using System.Text.Json;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{


		#region IQlmLicense Members

		public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
		{
			bool retVal = false;
			response = string.Empty;
			// Session reset and URL configuration run before anything else, so each call starts
			// from the given URL rather than state left by a previous call.
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				// The key sent to the server is a string derived from the executing assembly
				// through these three helpers, not a caller argument; it is then encrypted like
				// every other outgoing value.
				string encryptionKey = StringBuilderText.GetText(ModuleInfoReader.GetName(AssemblyLocationReader.GetName(Assembly.GetExecutingAssembly())));

				string ek = ValueEncryptor.Encrypt(wsUtils, encryptionKey, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding);

				// True selects the hand-built HTTP request with an endpoint resolved from the URL;
				// false falls back to the SOAP client built with the configured binding.
				bool useHttpRequest = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);

				if (useHttpRequest)
				{
					response = UploadProductsRequest.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), ek, productsXml, updatedUtcDate, overwrite);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
					try
					{
						// The async SOAP call is waited on synchronously, so failures surface as
						// AggregateException rather than the inner exception type.
						response = UploadProductsResult.Wait(UploadProductsInvoker.Invoke(service, QlmWebServiceUtils.soapExtension, ek, productsXml, updatedUtcDate, overwrite)).result;
					}
					catch (AggregateException e)
					{
						int result = ExceptionHelper.GetHResult(e);
						// Only this HResult triggers the legacy call, which omits the overwrite
						// flag. Any other HResult leaves response empty, so the parse below
						// returns false.
						bool flag = result == -2146233088;
						if (flag)
						{
							response = LegacyUploadProductsResult.Wait(LegacyUploadProductsInvoker.Invoke(service, QlmWebServiceUtils.soapExtension, ek, productsXml, updatedUtcDate)).result;
						}
					}
				}
			}
			catch (WebException e)
			{
				// Turning the WebException into response text lets the shared parse step decide
				// the return value for network failures too.
				response = WebExceptionHandler.GetResponse(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}

			ILicenseInfo li = LicenseInfoFactory.Create();
			string messageText = string.Empty;
			string errorMessage = string.Empty;
			// Success means only that the response parses as license info; li and the error text
			// are discarded, so callers must read the raw response for details.
			if (LicenseInfoParser.Parse(this, response, ref li, ref errorMessage))
			{
				retVal = true;
			}
			return retVal;
		}


		public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
		{
			bool retVal = false;
			errorMessage = string.Empty;


			string result = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				// Here the version XML itself is the encrypted payload, unlike the upload path,
				// where a derived key is encrypted.
				string ek = ValueEncryptor.Encrypt(wsUtils, xmlVersionInformation, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding);

				bool useHttpRequest = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);

				if (useHttpRequest)
				{
					result = VersionInformationRequest.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), ek, productID, majorVersion, minorVersion);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
					UpdateProductLatestVersionInformationResponse versionResponse = VersionInformationResult.Wait(VersionInformationInvoker.Invoke(service, QlmWebServiceUtils.soapExtension, ek, productID, majorVersion, minorVersion));
					result = versionResponse.result;
				}
			}
			catch (WebException ee)
			{
				result = WebExceptionHandler.GetResponse(this, ErrorContextProvider.GetContext(), ee, webServiceUrl);
			}

			ILicenseInfo li = LicenseInfoFactory.Create();
			string messageText = string.Empty;
			string errorMessageString = string.Empty;
			// errorMessage is passed straight to the parser, so any parse failure text reaches the
			// caller through the out parameter.
			if (LicenseInfoParser.Parse(this, result, ref li, ref errorMessage))
			{
				retVal = true;
			}
			return retVal;
		}



		public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string lastAffiliateUpdateXml = string.Empty;

			try
			{
				// The request carries a fixed encrypted resource string rather than a caller
				// value; the changing input is lastAffiliateUpdate.
				string encryptedUpdate = ValueEncryptor.Encrypt(wsUtils, ResourceStringLookup.GetString(65239), EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding);

				bool useHttpRequest = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);


				if (useHttpRequest)
				{
					// lastAffiliateUpdate is in/out: the caller passes its previous timestamp and
					// receives the server's new one, and the encrypted data set comes back through
					// lastAffiliateUpdateXml.
					response = AffiliatesRequest.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedUpdate, ref lastAffiliateUpdate, ref lastAffiliateUpdateXml);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);

					DownloadAffiliatesRequest request = AffiliatesRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedUpdate, lastAffiliateUpdate, lastAffiliateUpdateXml);
					DownloadAffiliatesResponse downloadAffiliateResposne = AffiliatesResult.Wait(AffiliatesInvoker.Invoke(service, request));
					response = downloadAffiliateResposne.result;
					// The SOAP path copies the timestamp and encrypted data set from the response,
					// matching what the HTTP path fills through its ref parameters.
					lastAffiliateUpdate = downloadAffiliateResposne.lastAffiliateUpdate;
					lastAffiliateUpdateXml = downloadAffiliateResposne.eDataSet;
				}
			}
			catch (WebException e)
			{
				response = WebExceptionHandler.GetResponse(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}

			string messageText = string.Empty;
			// Decryption runs even after a WebException; lastAffiliateUpdateXml then remains
			// empty, and what dataSet receives depends on PayloadDecryptor. Decryption messages go
			// to a local and are not returned.
			PayloadDecryptor.Decrypt(wsUtils, lastAffiliateUpdateXml, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding, ref dataSet, ref messageText);
		}

		public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
		{
			response = string.Empty; 
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string userGroupXml = string.Empty;

			try
			{
				// The user group name is encrypted as the only request value; the server's reply
				// carries both a result string and an encrypted data set.
				string encryptedUserGroup = ValueEncryptor.Encrypt(wsUtils, userGroup, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding);

				bool useHttpRequest = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);


				if (useHttpRequest)
				{
					response = UserGroupRequest.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedUserGroup, ref userGroupXml);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);

					GetUserGroupRequest request = UserGroupRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedUserGroup, userGroupXml);
					GetUserGroupResponse getUserGroupResponse = UserGroupResult.Wait(UserGroupInvoker.Invoke(service, request));
					response = getUserGroupResponse.result;
					userGroupXml = getUserGroupResponse.eDataSet;
				}
			}
			catch (WebException e)
			{
				response = WebExceptionHandler.GetResponse(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}

			string messageText = string.Empty;
			// As with affiliates, dataSet is written only through decryption of userGroupXml, and
			// the HTTP and SOAP paths both feed that one variable.
			PayloadDecryptor.Decrypt(wsUtils, userGroupXml, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding, ref dataSet, ref messageText);
		}


		public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			string UserGroupXml = string.Empty;

			try
			{
				// The activation key is what gets encrypted and sent; the returned encrypted data
				// set lands in UserGroupXml despite the name.
				string encryptedUserGroup = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding);

				bool useHttpRequest = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);


				if (useHttpRequest)
				{
					response = ComputerPropertiesRequest.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedUserGroup, ref UserGroupXml);
				}
				else
				{
					QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
					DownloadComputerPropertiesRequest request = ComputerPropertiesRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedUserGroup, UserGroupXml);
					try
					{
						DownloadComputerPropertiesResponse downloadComputerPropertiesResponse = ComputerPropertiesResult.Wait(ComputerPropertiesInvoker.Invoke(service, request));
						response = downloadComputerPropertiesResponse.result;
						UserGroupXml = downloadComputerPropertiesResponse.eDataSet;
					}
					catch (AggregateException e)
					{
						int result = ExceptionHelper.GetHResult(e);
						bool flag = result == -2146233088;
						if (flag)
						{
							// For this HResult the exception is wrapped into response text,
							// leaving UserGroupXml empty.
							response = ExceptionWrapper.Wrap("", e);
						}
						else
						{
							// Other AggregateExceptions are rethrown; since they are not
							// WebException, the outer catch skips them and they reach the caller
							// without the final decryption.
							throw e;
						}
					}
				}
			}
			catch (WebException e)
			{
				response = WebExceptionHandler.GetResponse(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
			}

			string messageText = string.Empty;
			PayloadDecryptor.Decrypt(wsUtils, UserGroupXml, EncryptionKeyProvider2.GetSalt(wsUtils), this.encryptionEncoding, ref dataSet, ref messageText);
		}



		/// <summary>
		/// Returns a full path for fileName. A name without a directory part is placed beside the
		/// executing assembly, so "key.xml" becomes the assembly folder combined with "key.xml".
		/// When createDirectory is set, a missing folder is created, and a creation failure is only
		/// reported, so the path is still returned.
		/// </summary>
		private string ResolveSecretKey(string fileName, bool createDirectory)
		{
			string filePath = PathNormalizer.Normalize(fileName);
			string directory = PathBuilder2.GetDirectoryName(filePath);
			if (StringChecks.IsNullOrEmpty(directory))
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				directory = PathBuilder2.GetDirectoryName(VersionReader.GetLocation(assembly));
				filePath = ValueCombiner.Combine(directory, filePath);
			}

			if (createDirectory)
			{
				if (!DirectoryChecker.Exists(directory))
				{
					try
					{
						DirectoryCreator.Create(directory);
					}
					catch (Exception ex)
					{
						string message = MessageFormatter.Format(ResourceStringLookup.GetString(65136), directory, ExceptionDescriber.Describe(ex));
						// The report uses error code 0x2DA with a resource caption; execution
						// continues, so a later write to the returned path may fail instead.
						ErrorReporter.Report(1, 0x2DA, ResourceStringLookup.GetString(65107), message);
					}
				}
			}
			return filePath;
		}

		public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
		{
			bool retVal = false;
			errorMessage = string.Empty;
			string xmlResponse = null;
			bool storeFlag = false;
			bool statusFlag = false;

			// A failed download returns false with errorMessage still empty, so callers cannot
			// tell this case from a storage failure by message.
			if (!LicenseFileDownloader.Download(this, webServiceUrl, ak, "", computerID, ref xmlResponse))
			{
				return retVal;
			}

			EStoreKeysTo storeKeysTo = StoreKeysToReader.Get(this);
			QlmEncryptionAlgorigthm encryptionAlgorithm = EncryptionAlgorithmReader.Get(this);
			try
			{
				// With no license file path configured, the XML goes to the license data store
				// under a resource-named key; otherwise it is written as an encrypted file at the
				// resolved path, with directory creation requested.
				if (StringChecks.IsNullOrEmpty(Holder429.GetLicenseFilePath(this)))
				{
					retVal = LicenseDataStore.Store(this, xmlResponse, ResourceStringLookup.GetString(65419), 0, ref storeFlag, ref statusFlag, ref errorMessage);
				}
				else
				{
					string qmlFileName = Holder431.ResolvePath(this, Holder429.GetLicenseFilePath(this), true);
					try
					{
						EncryptedFileWriter.Write(qmlFileName, xmlResponse, FileWriteOptionsFactory.Create(false));
						retVal = true;
					}
					catch (Exception ex)
					{
						// Write failures set errorMessage and leave retVal false. Any exception
						// outside this inner try, such as from path resolution or the data store,
						// is swallowed, so false returns with no message.
						errorMessage = MessageFormatter.Format(ResourceStringLookup.GetString(65430), qmlFileName, ExceptionDescriber.Describe(ex));
					}
				}
			}
			catch
			{
			}

			return retVal;
		}

		public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
		{
			bool success = false;
			errorMessage = string.Empty;
			string response = null;
			bool storeFlag = false;
			bool statusFlag = false;

			// The helper returns the properties payload and fills response separately; the payload
			// is kept only if response parses as license info.
			string productProperties = Holder368.DownloadProductProperties(this, webServiceUrl, ak, ref response);
			ILicenseInfo li = LicenseInfoFactory.Create();
			string messageText = string.Empty;

			// Parse messages go to messageText, not errorMessage, so a rejected response returns
			// false with errorMessage empty.
			if (LicenseInfoParser.Parse(this, response, ref li, ref messageText))
			{
				try
				{
					// The storage choice mirrors the license file download: data store when no
					// properties path is set, otherwise an encrypted file at the resolved path.
					if (StringChecks.IsNullOrEmpty(ProductPropertiesPathReader.Get(this)))
					{
						success = LicenseDataStore.Store(this, productProperties, ResourceStringLookup.GetString(65316), 0, ref storeFlag, ref statusFlag, ref errorMessage);
					}
					else
					{
						string qmlFile = Holder431.ResolvePath(this, ProductPropertiesPathReader.Get(this), true);
						try
						{
							EncryptedFileWriter.Write(qmlFile, productProperties, FileWriteOptionsFactory.Create(false));
							success = true;
						}
						catch (Exception ex)
						{
							errorMessage = MessageFormatter.Format(ResourceStringLookup.GetString(64750), qmlFile, ExceptionDescriber.Describe(ex));
						}
					}
				}
				catch
				{
				}
			}

			return success;
		}
		#endregion
	}
}
