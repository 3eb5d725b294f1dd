/*
 * Exposes configuration properties backed by private fields, plus a family of methods that ask a
 * license web service to create activation keys, orders or computer-bound trial keys. The methods
 * that build requests themselves share one sequence: ensure the license is loaded, reset the
 * connection for the URL, encrypt the email or computer ID with a key taken from wsUtils and the
 * instance's encryptionEncoding, then either post directly to a resolved endpoint or call the
 * service through a QlmService SOAP client. The reply string comes back through an out parameter,
 * and a WebException is turned into an error-response string rather than propagated.
 * CreateFloatingLicenseKey and CreateActivationKeyWithExpiryDateEx7 only fill in defaults and
 * forward to a newer overload.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using MelleVio;
using Microsoft.Win32;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		public bool ReadPreviousVersionKeys
		{
			get
			{
				return this.readPreviousVersionKeys;
			}
			set
			{
				this.readPreviousVersionKeys = value;
			}
		}

		public bool ReadIsLicensePathFromRegistry
		{
			get
			{
				return this.readIsLicensePathFromRegistry;
			}
			set
			{
				this.readIsLicensePathFromRegistry = value;
			}
		}

		public EStoreKeysTo StoreKeysLocation
		{
			get
			{
				return this.storeKeysTo;
			}
			set
			{
				this.storeKeysTo = value;
			}
		}

		public EStoreKeysOptions StoreKeysOptions
		{
			get
			{
				return this.storeKeysOption;
			}
			set
			{
				this.storeKeysOption = value;
			}
		}

		public bool DebugMode
		{
			get
			{
				return this.debugMode;
			}
			set
			{
				this.debugMode = value;
			}
		}

		/// <summary>
		/// Internal so that only this assembly can swap the utilities object. The wsUtils field
		/// behind it is what every encryption call below reads its key from, so replacing it
		/// changes how outgoing emails and computer IDs are encrypted.
		/// </summary>
		internal QlmWebServiceUtils WebServiceUtils
		{
			get
			{
				return this.wsUtils;
			}
			set
			{
				this.wsUtils = value;
			}
		}

		public bool Write32bitRegistryEntries
		{
			get
			{
				return this.write32bitRegistryEntries;
			}
			set
			{
				this.write32bitRegistryEntries = value;
			}
		}

		public string PingDateFormat
		{
			get
			{
				return this.pingDateFormat;
			}
			set
			{
				this.pingDateFormat = value;
			}
		}

		public string OverrideKeyStoreRegistry
		{
			get
			{
				return this.overrideKeyStoreRegistry;
			}
			set
			{
				this.overrideKeyStoreRegistry = value;
			}
		}

		public QlmEncryptionAlgorigthm EncryptionAlgorithm
		{
			get
			{
				return this.encryptionAlgorithm;
			}
			set
			{
				this.encryptionAlgorithm = value;
			}
		}

		public int ExeWrapperShowWizardBeforeExpiry
		{
			get
			{
				return this.exeWrapperShowWizardBeforeExpiry;
			}
			set
			{
				this.exeWrapperShowWizardBeforeExpiry = value;
			}
		}

		/// <summary>
		/// The flag is passed to ServiceClientFactory.CreateService on every SOAP path in this
		/// class. It has no effect on the direct-post path.
		/// </summary>
		public bool EnableSoapExtension
		{
			get
			{
				return this.enableSoapExtension;
			}
			set
			{
				this.enableSoapExtension = value;
			}
		}

		public bool LoadDllFromMemory
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool RegistrationFreeAssembly
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool FavorLoadDllFromMemory
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool EnableFastPing
		{
			get
			{
				return this.enableFastPing;
			}
			set
			{
				this.enableFastPing = value;
			}
		}

		/// <summary>
		/// Stored on netLicenseMgr rather than in a field of this class, so the getter reflects
		/// whatever that manager currently holds.
		/// </summary>
		public DateTime SimulatedDateTime
		{
			get
			{
				return this.netLicenseMgr.SimulatedDateTime;
			}
			set
			{
				// Assigning any real date resets the connection, with an empty URL, before the new
				// value is stored. Assigning DateTime.MinValue stores the value without the reset.
				if (value != DateTime.MinValue)
				{
					ServiceAuthenticator.ResetConnection(this, string.Empty);
				}
				this.netLicenseMgr.SimulatedDateTime = value;
			}
		}

		/// <summary>
		/// Forwards to CreateActivationKeyWithExpiryDateEx3 with numKeysToCreate 1,
		/// numFloatingSeats 0, useMultipleActivationsKey true, empty vendor and affiliateID, and
		/// both maintenance and genericLicense false. The load and reset done here run again inside
		/// Ex3, and this reset goes through InstanceHolder224 rather than ServiceAuthenticator.
		/// </summary>
		public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
		{
			SessionHelper.EnsureLicenseLoaded(this);
			InstanceHolder224.ResetConnection(this, webServiceUrl);
			this.CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
		}

		/// <summary>
		/// Takes features as an int array. The email encryption and the direct-post call sit
		/// outside the try block, so a WebException from either reaches the caller; only the SOAP
		/// call's WebException becomes an error string.
		/// </summary>
		public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
		{
			// Initialised to empty before the encryption below assigns the real value.
			string eemailStr = string.Empty;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			// Only the email is encrypted, using the key that EncryptionKeyProvider2 derives from
			// wsUtils. Every other argument travels as given.
			eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
			// Chooses between the two transports for this URL. Each branch passes the same values
			// in the same order, so a new argument must be added to both branches.
			if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
			{
				// The three InstanceHolder226, 227 and 228 values read from this instance follow
				// the encrypted email here and in every overload below except
				// CreateActivationKeyFromArgs.
				response = InstanceHolder229.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
				// Returning here keeps the SOAP branch from also running after a direct post.
				return;
			}
			try
			{
				// A new client is built on every call, with credentials from ProxyFactoryHelper
				// and the current enableSoapExtension setting.
				QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
				// The inner Invoke performs the service call with the shared soapExtension. The
				// object the outer Invoke returns carries the reply in its response member.
				response = InstanceHolder231.Invoke(InstanceHolder230.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID)).response;
			}
			catch (WebException webEx)
			{
				// The error context and the URL are handed to HandleWebException, so the caller
				// still receives a string, not an exception.
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Same request as CreateActivationKeyEx with expiryDate and expiryDuration appended. Here
		/// the encryption and both transports are inside the try block, so a WebException from any
		/// of them becomes the response string.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder232.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder234.Invoke(InstanceHolder233.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Identical to CreateActivationKeyWithExpiryDateEx except that features is a string, which
		/// is handed to the InstanceHolder235 to 237 calls unchanged.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder235.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder237.Invoke(InstanceHolder236.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Adds numKeysToCreate, numFloatingSeats, maintenance and genericLicense to the request.
		/// These appear in that order around the existing arguments on both transports.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder238.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder240.Invoke(InstanceHolder239.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense)).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Extends Ex3 with a license model, which is appended last on both paths.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					// The enum travels as its underlying int, so the two sides must agree on its
					// numeric values.
					response = InstanceHolder241.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder243.Invoke(InstanceHolder242.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel)).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// The argument order differs from Ex4: counts and flags come before qlmVersion and
		/// features. An empty string and -1 fill the two slots where Ex6 places an empty string and
		/// the order status. The SOAP reply is read from the results member rather than response.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder244.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder246.Invoke(InstanceHolder245.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel)).results;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Uses the same InstanceHolder244, 245 and 246 calls as Ex5. The only difference is that
		/// (int)orderStatus replaces the -1 Ex5 sends in that slot.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder244.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder246.Invoke(InstanceHolder245.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel)).results;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Forwards to Ex8 with an empty orderID. The out parameter is passed straight through, so
		/// whatever Ex8 sets is what the caller sees.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, out string response)
		{
			this.CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
		}

		/// <summary>
		/// Returns true only when the endpoint ResolveEndpoint derives from the URL equals,
		/// ignoring case, the string StringDecoder returns for the given code. It calls no service.
		/// </summary>
		public bool UseNetCoreServer(string webServiceUrl)
		{
			return EqualsIgnoreCase.Matches(ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), StringDecoder.GetMessage(477820));
		}

		/// <summary>
		/// Adds productProperties, appended last, and a caller-supplied orderID in the slot where
		/// Ex6 sends an empty string. Uses the InstanceHolder248, 249 and 250 calls.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder248.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder250.Invoke(InstanceHolder249.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties)).results;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Same layout as Ex8, except that a maintenancePlanExpiryDate DateTime takes the position
		/// Ex8 gives the maintenance flag. The request goes through InstanceHolder251 to 253.
		/// </summary>
		public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder251.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder253.Invoke(InstanceHolder252.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties)).results;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Sends only the encrypted email and the arguments object. None of the InstanceHolder226
		/// to 228 values are included.
		/// </summary>
		public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string str = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					// The direct post receives the caller's QlmArguments unchanged.
					response = InstanceHolder254.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), str, arguments);
				}
				else
				{
					// The SOAP call needs a QlmAspService.QlmArguments, so the caller's object is
					// converted by InstanceHolder255 before the client is created.
					QlmAspService.QlmArguments qlmArgument = InstanceHolder255.Invoke(arguments);
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder257.Invoke(InstanceHolder256.Invoke(qlmService, QlmWebServiceUtils.soapExtension, str, qlmArgument)).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Creates an order rather than a bare key: orderID and orderStatus are appended after the
		/// expiry fields. orderStatus is a plain int here, unlike the enum the Ex6 and later
		/// overloads take.
		/// </summary>
		public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string eemailStr = LicenseKeyEncryptor.EncryptXml(this.wsUtils, email, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder258.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder260.Invoke(InstanceHolder259.Invoke(qlmService, QlmWebServiceUtils.soapExtension, eemailStr, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus)).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
		}

		/// <summary>
		/// Returns the activation key taken from the service reply and also exposes the raw reply
		/// through response. When the reply cannot be parsed, it returns an empty string while
		/// response still holds the reply or error text.
		/// </summary>
		public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
		{
			// Stays empty unless the parse below succeeds.
			string activationKey = string.Empty;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				// The computer ID is the encrypted value here, using EncryptionKeyProvider rather
				// than EncryptionKeyProvider2. The email is sent as given, as a later argument.
				string encryptedComputerID = LicenseKeyEncryptor.EncryptXml(this.wsUtils, computerID, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					// The value from InstanceHolder261 is appended last on both paths, after
					// userData1.
					response = InstanceHolder262.Invoke(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), encryptedComputerID, computerName, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), email, features, affiliateID, userData1, InstanceHolder261.Get(this));
				}
				else
				{
					QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder264.Invoke(InstanceHolder263.Invoke(qlmService, QlmWebServiceUtils.soapExtension, encryptedComputerID, computerName, InstanceHolder226.Get(this), InstanceHolder227.Get(this), InstanceHolder228.Get(this), email, features, affiliateID, userData1, InstanceHolder261.Get(this))).response;
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
			// Parsing runs even when the request step stored an error string. A reply that does
			// not parse simply leaves activationKey empty.
			try
			{
				// A fresh info object is created on each call and filled by reference, so no
				// parsed state carries over from a previous call.
				ILicenseInfo nativeLicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
				string errorMessage = string.Empty;
				// Only the success flag is used; the error message TryParseResponse writes is not
				// returned to the caller.
				if (LicenseValidator2.TryParseResponse(this, response, ref nativeLicenseInfo, ref errorMessage))
				{
					activationKey = SingletonHolder047.GetActivationKey(nativeLicenseInfo);
				}
			}
			catch (WebException webEx)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), webEx, webServiceUrl);
			}
			return activationKey;
		}
	}
}
