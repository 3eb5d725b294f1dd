/*
 * Sends license-server web service calls from the partial license class: updating and deleting a
 * user account, uploading vendor and e-commerce provider XML, and fetching data sets by features,
 * filter or table. Each call resets session state, sets up the target URL and encrypts its main
 * string argument with the key taken from the shared wsUtils helper. It then either sends through
 * a builder on the resolved endpoint, when the availability check passes, or through a SOAP client
 * built with a fresh binding. A WebException is turned into a result string by a shared handler.
 * The boolean methods parse that result to decide success, while the data-set methods return the
 * raw response and data set.
 */
namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, global::System.IDisposable
	{
		public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
		{
			// Must be assigned here because it is later passed by ref to the parser, which needs a
			// definitely assigned value.
			message = string.Empty;
			string result = string.Empty;
			// Session reset and URL setup run before the try, so any exception they throw is not
			// handled below and reaches the caller.
			ServiceSessionReset.Reset(this);
			Holder320.Initialize(this, webServiceUrl);
			try
			{
				// Only the account name is encrypted; the ua object is sent unchanged on both
				// paths.
				string encryptedName = ValueEncryptor.Encrypt(this.wsUtils, userAccountName, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				// When the check passes, the request goes through the builder on the resolved
				// endpoint; otherwise a SOAP client is created with a new binding and the soap
				// extension flag.
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					result = UpdateUserAccountBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedName, ua);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					// The reader unwraps the caller's reply, and only its result string is kept.
					result = UpdateUserAccountResultReader.Read(UpdateUserAccountCaller2.Call(service, QlmWebServiceUtils.soapExtension, encryptedName, ua)).result;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				// Only WebException is caught, and the handler's string becomes the result so that
				// parsing still runs; any other exception type, including one from encryption,
				// leaves the method.
				result = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			// A fresh license info is filled by the parser and then dropped; only the boolean and
			// the message reach the caller.
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			return LicenseInfoParser.Parse(this, result, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Follows the same flow as the update call, but only the encrypted account name is sent.
		/// </summary>
		public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
		{
			message = string.Empty;
			string result = string.Empty;
			ServiceSessionReset.Reset(this);
			Holder320.Initialize(this, webServiceUrl);
			try
			{
				string encryptedName = ValueEncryptor.Encrypt(this.wsUtils, userAccountName, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					result = DeleteUserAccountBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedName);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					result = DeleteUserAccountResultReader.Read(DeleteUserAccountCaller2.Call(service, QlmWebServiceUtils.soapExtension, encryptedName)).result;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				result = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			return LicenseInfoParser.Parse(this, result, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Uses ServiceUrlConfigurator instead of the Holder320 setup used by the account calls;
		/// lastVendorUpdate is sent without encryption.
		/// </summary>
		public bool UploadVendors(string webServiceUrl, string vendorsXml, global::System.DateTime lastVendorUpdate, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string encryptedXml = ValueEncryptor.Encrypt(this.wsUtils, vendorsXml, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					// This raw reply is handed back through the out parameter and is also parsed
					// below to produce the return value.
					response = UploadVendorsBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedXml, lastVendorUpdate);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					response = UploadVendorsResultReader.Read(UploadVendorsCaller2.Call(service, QlmWebServiceUtils.soapExtension, encryptedXml, lastVendorUpdate)).result;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			// This local only satisfies the parser's ref parameter, and its text is never passed
			// back to the caller.
			string message = string.Empty;
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			return LicenseInfoParser.Parse(this, response, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Matches the vendor upload except that no timestamp is sent and the provider builder and
		/// caller are used.
		/// </summary>
		public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string encryptedXml = ValueEncryptor.Encrypt(this.wsUtils, providersXml, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					response = UploadProvidersBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedXml);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					response = UploadProvidersResultReader.Read(UploadProvidersCaller.Call(service, QlmWebServiceUtils.soapExtension, encryptedXml)).result;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
			string message = string.Empty;
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			return LicenseInfoParser.Parse(this, response, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Unlike the other data-set calls, dataSet is not cleared first, so the caller's incoming
		/// value is sent on the client path and passed to the builder.
		/// </summary>
		public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
		{
			response = string.Empty;
			ServiceSessionReset.Reset(this);
			Holder320.Initialize(this, webServiceUrl);
			try
			{
				string encryptedFeatures = ValueEncryptor.Encrypt(this.wsUtils, features, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				string licenseFilter = string.Empty;
				// With a null filter object the server receives an empty filter string.
				if (licenseInfoFilter != null)
				{
					licenseFilter = FeatureFilterSerializer.Serialize(licenseInfoFilter);
				}
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					// licenseFilter and featureOperator go out as given; only the features string
					// is encrypted.
					response = GetDataSetFromFeaturesBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedFeatures, licenseFilter, featureOperator, ref dataSet);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					QlmAspService.GetDataSetFromFeaturesRequest request = GetDataSetFeaturesRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedFeatures, licenseFilter, featureOperator, dataSet);
					QlmAspService.GetDataSetFromFeaturesResponse result = GetDataSetFeaturesResultReader.Read(GetDataSetFeaturesCaller.Call(service, request));
					response = result.result;
					// On the client path dataSet is replaced by the server's data set; after a
					// WebException it keeps whatever value it had before.
					dataSet = result.dataSet;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
		}

		public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			// Clearing dataSet up front means a failed call returns an empty data set rather than
			// the caller's old value, and the client request always carries an empty one.
			dataSet = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				// A null or empty filter is sent as is. Otherwise it is trimmed and, unless it
				// already begins with the expected prefix, a resource string is put in front. For
				// example, a trimmed filter that lacks the prefix is sent as that resource string
				// followed by the filter.
				if (!StringChecks.IsNullOrEmpty(filter))
				{
					filter = FilterTrimmer.Trim(filter);
					// The test runs on the normalized copy, but the prefix is joined onto the
					// trimmed, unnormalized filter.
					if (!StringComparer.StartsWith(ServerUrlResolver.Normalize(filter), ResourceStringLookup.GetString(63551)))
					{
						filter = StringJoiner.Concat(ResourceStringLookup.GetString(63981), filter);
					}
				}
				// The table name here is a fixed resource string rather than a parameter,
				// encrypted the same way as the caller-supplied table in GetDataSetEx.
				string encryptedTable = ValueEncryptor.Encrypt(this.wsUtils, ResourceStringLookup.GetString(63973), EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					response = GetDataSetBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedTable, filter, ref dataSet);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					QlmAspService.GetDataSetRequest request = GetDataSetRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedTable, filter, dataSet);
					QlmAspService.GetDataSetResponse result = GetDataSetResultReader.Read(GetDataSetCaller.Call(service, request));
					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Behaves like GetDataSet but takes the table from the caller; the prefix check uses its
		/// own pair of resource strings.
		/// </summary>
		public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
		{
			response = string.Empty;
			dataSet = string.Empty;
			ServiceSessionReset.Reset(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				if (!StringChecks.IsNullOrEmpty(filter))
				{
					filter = FilterTrimmer.Trim(filter);
					if (!StringComparer.StartsWith(ServerUrlResolver.Normalize(filter), ResourceStringLookup.GetString(63852)))
					{
						filter = StringJoiner.Concat(ResourceStringLookup.GetString(63751), filter);
					}
				}
				string encryptedTable = ValueEncryptor.Encrypt(this.wsUtils, table, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					response = GetDataSetBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedTable, filter, ref dataSet);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					QlmAspService.GetDataSetRequest request = GetDataSetRequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedTable, filter, dataSet);
					QlmAspService.GetDataSetResponse result = GetDataSetResultReader.Read(GetDataSetCaller.Call(service, request));
					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Adds maxRecords, distinctFieldValue and uniqueIDField, which are passed through without
		/// encryption; URL setup uses Holder320 as the account calls do.
		/// </summary>
		public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
		{
			response = string.Empty;
			dataSet = string.Empty;
			ServiceSessionReset.Reset(this);
			Holder320.Initialize(this, webServiceUrl);
			try
			{
				if (!StringChecks.IsNullOrEmpty(filter))
				{
					filter = FilterTrimmer.Trim(filter);
					if (!StringComparer.StartsWith(ServerUrlResolver.Normalize(filter), ResourceStringLookup.GetString(63441)))
					{
						filter = StringJoiner.Concat(ResourceStringLookup.GetString(63484), filter);
					}
				}
				string encryptedTable = ValueEncryptor.Encrypt(this.wsUtils, table, EncryptionKeyProvider2.GetKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					// Uses the extended builder; GetDataSet and GetDataSetEx share the plain one.
					response = GetDataSetExBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
				}
				else
				{
					global::QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.CreateClient(this, webServiceUrl, BindingFactory.CreateBinding(this), this.enableSoapExtension);
					QlmAspService.GetDataSetEx2Request request = GetDataSetEx2RequestFactory.Create(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
					QlmAspService.GetDataSetEx2Response result = GetDataSetEx2ResultReader.Read(GetDataSetEx2Caller.Call(service, request));
					response = result.result;
					dataSet = result.dataSet;
				}
			}
			catch (global::System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}
		}
	}
}
