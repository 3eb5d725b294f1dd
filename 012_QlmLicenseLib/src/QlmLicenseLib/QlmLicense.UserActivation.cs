//$Version=20.1.26319.7
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using QlmLicenseLib.QlmWebService;
using System.IO.Compression;
using System.Windows.Forms;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Methods
		/// <summary>
		/// Activate a license for a user.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="activationKey">Serial number or activation key</param>
		/// <param name="email">Email address of the registered user. Optional argument</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">ID of the affiliate who generous this license. Optional argument</param>
		/// <param name="response">Response string containing the license file or status message</param>
		public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
			out string response)
		{
			// The computer type is detected here instead of being supplied by the caller. The
			// privacy consent flag is passed as false.
			EComputerType computerType = ComputerTypeDetector.GetComputerType(this);
			ActivationRequestSender.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
		}

		/// <summary>
		/// Activate a license on a specific computer for a user.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="activationKey">Serial number or activation key</param>
		/// <param name="email">Email address of the registered user. Optional argument</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">Your affiliate ID</param>
		/// <param name="computerType">Type of computer</param>
		/// <param name="response">License string, if successfull, or empty string.
		/// On failure an XML string describing the reason for failure is returned.</param>
		public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType,
			out string response)
		{
			// Out parameter is set before delegating so the caller sees an empty string if the
			// sender throws before assigning it.
			response = String.Empty;
			ActivationRequestSender.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
		}

		/// <summary>
		/// Activate a license on a specific computer for a user.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="activationKey">Serial number or activation key</param>
		/// <param name="email">Email address of the registered user. Optional argument</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">Your affiliate ID</param>
		/// <param name="computerType">Type of computer</param>
		/// <param name="privacyConsent">User has accepted the privacy policy</param>
		/// <param name="response">License string, if successfull, or empty string.
		/// On failure an XML string describing the reason for failure is returned.</param>
		public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType,
			bool privacyConsent, out string response)
		{
			response = String.Empty;
			// The trailing true is passed where the non-consent overloads pass false; consent
			// itself is forwarded from the caller.
			PrivacyActivationSender.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, out response);
		}

		/// <summary>
		/// Activate a license on a specific computer for a user.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="activationKey">Serial number or activation key</param>
		/// <param name="email">Email address of the registered user. Optional argument</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">Your affiliate ID</param>
		/// <param name="computerType">Type of computer</param>
		/// <param name="privacyConsent">User has accepted the privacy policy</param>
		/// <param name="incrementActivationCount">If true, the activation count on the license server is incremented.
		/// Setting this to false, can be useful for grace periods or license reservation</param>
		/// <param name="response">License string, if successfull, or empty string.
		/// On failure an XML string describing the reason for failure is returned.</param>
		public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, 
			bool privacyConsent, bool incrementActivationCount,
			out string response)
		{
			response = String.Empty;
			// Passing String.Empty for enforced properties means no property filter is applied,
			// which matches Ex4 with an empty list.
			ExtendedActivationSender.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType,
				privacyConsent, incrementActivationCount, String.Empty, out response);
		}
        
        /// <summary>
        /// Activate a license on a specific computer for a user.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
        /// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
        /// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
        /// having to contact the license authority. This allows synching user activations between locations.</param>
        /// <param name="activationKey">Serial number or activation key</param>
        /// <param name="email">Email address of the registered user. Optional argument</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="computerName">Computer name</param>
        /// <param name="qlmVersion">Release version of your product</param>
        /// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
        /// <param name="affiliateID">Your affiliate ID</param>
        /// <param name="computerType">Type of computer</param>
        /// <param name="privacyConsent">User has accepted the privacy policy</param>
        /// <param name="incrementActivationCount">If true, the activation count on the license server is incremented.
        /// Setting this to false, can be useful for grace periods or license reservation</param>
        /// <param name="enforceProductProperties">Properties to enforce. The platform will ignore serial number properties that are not specified here.
        /// This is useful when implementing single serial number multiple products or magic serial numbers. Specify a semicolon seperated list of properties.
        /// Example "Edition;Qty"</param>
        /// <param name="response">License string, if successfull, or empty string.
        /// On failure an XML string describing the reason for failure is returned.</param>
        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email,
            string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType,
            bool privacyConsent, bool incrementActivationCount,
            String enforceProductProperties,
            out string response)
        {
            // Unlike the other overloads, response is not pre-set here; the sender's out
            // assignment is relied on entirely.
            ExtendedActivationSender.Activate(this, webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType,
                privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        /// <summary>
        /// Shared body for key-based activation: validates the key, picks HTTP POST or SOAP, and
        /// records the activation only when the server response parses as a license.
        /// </summary>
        private void ActivateLicenseInternal(string webServiceUrl, string activationKey, string email,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType,
			bool privacyConsent, bool incrementActivationCount,
			String enforceProductProperties,
			out string response)
		{
			response = String.Empty;
			// A key that fails the format check never reaches the network; the error path is
			// reported with a null exception, so the response carries only the error context for
			// this URL.
			if (KeyFormatValidator.IsInvalid(activationKey))
			{
				response = ErrorReporter.HandleWebException(this, InstanceHolder382.GetErrorContext(), null, webServiceUrl);
			}
			else
			{
				// Service setup must run before the URL is configured and before any encryption,
				// because the encryption below uses wsUtils and encryptionEncoding prepared for
				// this call.
				ServiceInitializer.Initialize(this);
				ServiceUrlConfigurator.Configure(this, webServiceUrl);
				try
				{
					// Only the activation key is encrypted; email, computer ID, name and the other
					// fields are sent as given.
					String encryptedSerialNumber = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
					// The result of this check decides the transport for the whole call: true
					// sends a plain HTTP POST, false builds a SOAP client.
					bool isWebBasic = ConnectionChecker.CheckConnection(this, webServiceUrl);
					if (isWebBasic)
					{
						/* HTTP POST */
						string clientData = ClientDataProvider.GetClientData(this);
						// The HTTP path replaces a null client data value with an empty string
						// before sending. The SOAP paths below pass GetClientData unchanged, so
						// they may receive null.
						if (clientData == null)
							clientData = String.Empty;
						response = ActivationResponseBuilder.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl),
							encryptedSerialNumber,
							email, computerID, computerName,
							ClientIdentityProvider.GetIdentityCode(this),
							ClientVersionProvider.GetVersionCode(this),
							ClientLocaleProvider.GetLocaleCode(this), qlmVersion, userData1, affiliateID,
							(int)computerType,
							privacyConsent,
							clientData,
							incrementActivationCount,
							enforceProductProperties);
					}
					else
					{
						/* LEGACY SOAP */
						var qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
						// The SOAP path tries up to three request shapes, from the newest to the
						// oldest. It steps down only when the failure is an AggregateException
						// with HResult -2146233088.
						try
						{
							response = SoapActivationClient.Send(SoapActivationRequestBuilder.Build(qlmService,
								QlmWebServiceUtils.soapExtension,
								encryptedSerialNumber,
								email, computerID, computerName,
								ClientIdentityProvider.GetIdentityCode(this),
								ClientVersionProvider.GetVersionCode(this),
								ClientLocaleProvider.GetLocaleCode(this), qlmVersion, userData1, affiliateID,
								(int)computerType,
								privacyConsent,
								ClientDataProvider.GetClientData(this),
								incrementActivationCount
								, enforceProductProperties)).response;
						}
						catch (AggregateException ex)
						{
							// Any other HResult leaves the exception handled with response still
							// empty, so the caller gets an empty string and not an error.
							int hResult = ExceptionHelper.GetHResult(ex);
							// -2146233088 is the HResult of a plain System.Exception. Here it is
							// taken to mean the server did not accept this request shape, so the
							// call is retried with the next older one.
							if (hResult == -2146233088)
							{
								try
								{
									// The second attempt drops enforceProductProperties; all other
									// fields are sent as in the first attempt.
									response = LegacySoapActivationClient.Send(LegacySoapActivationRequestBuilder.Build(qlmService,
									QlmWebServiceUtils.soapExtension,
									encryptedSerialNumber,
									email, computerID, computerName,
									ClientIdentityProvider.GetIdentityCode(this),
									ClientVersionProvider.GetVersionCode(this),
									ClientLocaleProvider.GetLocaleCode(this), qlmVersion, userData1, affiliateID,
									(int)computerType,
									privacyConsent,
									ClientDataProvider.GetClientData(this),
									incrementActivationCount)).response;
								}
								catch (AggregateException innerEx)
								{
									// The nested failure is checked the same way as the outer one.
									// Any other HResult ends the SOAP attempts with response left
									// empty.
									hResult = ExceptionHelper.GetHResult(innerEx);
									if (hResult == -2146233088)
									{
										// The last attempt sends only the base fields. Computer
										// type, privacy consent, client data, the increment flag
										// and enforced properties are not sent, so those options
										// have no effect against a server that only accepts this
										// shape.
										response = SoapActivationFallbackClient.Send(SoapActivationFallbackRequestBuilder.Build(qlmService,
										QlmWebServiceUtils.soapExtension,
										encryptedSerialNumber,
										email, computerID, computerName,
										ClientIdentityProvider.GetIdentityCode(this),
										ClientVersionProvider.GetVersionCode(this),
										ClientLocaleProvider.GetLocaleCode(this), qlmVersion, userData1, affiliateID)).response;
									}
								}
							}
						}
					}
					// A fresh license info object is filled from the response. It only decides
					// whether the activation is recorded and is not returned to the caller.
					ILicenseInfo iLicInfo = LicenseInfoFactory.Create();

					string responseXml = String.Empty;
					// Recording happens only when the response parses as a license. Error
					// responses, and the empty string from an unhandled SOAP failure, are never
					// recorded.
					if (LicenseResponseParser.Parse(this, response, ref iLicInfo, ref responseXml))
					{
						string message;
						// The activation is stored under the original plain key, not the encrypted
						// one. The message from the recorder is discarded, so a failure to record
						// does not change the response.
						ActivationRecorder.Record(this, webServiceUrl, activationKey, computerID, out message);
					}
				}
				catch (System.Net.WebException ex)
				{
					// Only WebException is turned into an error response; other exceptions
					// propagate to the caller. Anything set in response before the exception is
					// overwritten here.
					response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
				}
			}
		}

		/// <summary>
		/// Activate a license for a user by a specific field.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="fieldName">Field name: SerialNumber, PurchaseKey, MagicNumber, or Email. Field is case insensitive</param>
		/// <param name="fieldValue">Vaule of the specified field</param>
		/// <param name="email">Email address of the registered user. Optional argument</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">Your affiliate ID</param>
		/// <param name="computerType">Type of computer</param>
		/// <param name="response">License string, if successfull, or empty string.
		/// On failure an XML string describing the reason for failure is returned.</param>
		public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType,
			out string response)
		{
			// The client is declared outside the try so it is only created on the SOAP path.
			var qlmService = default(QlmWebService.QlmService);
			response = String.Empty;

			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				// For field activation the field name is encrypted and the field value is sent as
				// is, the reverse of what a reader might expect from key activation.
				string encryptedName = InstanceHolder381.Encrypt(wsUtils, fieldName, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				bool isWebBasic = ConnectionChecker.CheckConnection(this, webServiceUrl);
				if (isWebBasic)
				{
					/* HTTP POST */
                    response = WebActivationSender.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedName, 
						fieldValue, email, computerID, computerName, ClientIdentityProvider.GetIdentityCode(this), ClientVersionProvider.GetVersionCode(this), 
						ClientLocaleProvider.GetLocaleCode(this), qlmVersion, 
						userData1, affiliateID, 
						(int)computerType);
				}
				else
				{
					/* LEGACY SOAP */
                    qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					// The field activation response is returned as is. It is not parsed or
					// recorded, unlike key-based activation.
					response = SoapAuthorizationCodeClient.Send(SoapFieldActivationRequestBuilder.Build(qlmService, 
						QlmWebServiceUtils.soapExtension, 
						encryptedName, 
						fieldValue, email, computerID, computerName, ClientIdentityProvider.GetIdentityCode(this), ClientVersionProvider.GetVersionCode(this), ClientLocaleProvider.GetLocaleCode(this), qlmVersion, 
						userData1, affiliateID, 
						(int)computerType
						)).response;
				}
			}
			catch (System.Net.WebException ex)
			{
				// Only WebException is handled; an unsupported field name or SOAP fault surfaces
				// as whatever the server or client throws.
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Request a onetime authorization code from QLM license server for user activation.
		/// The code is usually sent to the user's email / mobile and can be used for license activation.
		/// </summary>
		/// <param name="webServiceUrl">Url of the QLM license server webservice url</param>
		/// <param name="email">User's email address</param>
		/// <param name="mobile">User's mobile number. Only used if SMS account is enabled.</param>
		/// <param name="computerID">This computer's ID</param>
		/// <param name="response">XML response string</param>
		public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID,
			out string response)
		{
			// The client is only created on the SOAP path.
			var qlmService = default(QlmWebService.QlmService);

			response = String.Empty;

			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				// The email is encrypted before the transport check, so a failure here escapes the
				// WebException handler as a different exception type.
				string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				bool isWebBasic = ConnectionChecker.CheckConnection(this, webServiceUrl);
				if (isWebBasic)
				{
					/* HTTP POST */
					response = AuthorizationCodeRequestSender.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, mobile, computerID,
						ClientIdentityProvider.GetIdentityCode(this), ClientVersionProvider.GetVersionCode(this), ClientLocaleProvider.GetLocaleCode(this));
				}
				else
				{
					/* LEGACY SOAP */
                    qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					// The SOAP request carries no mobile number; the SMS option only reaches the
					// server over HTTP POST.
					response = SoapAuthorizationCodeClientResponse.Send(SoapAuthorizationRequestBuilder.Build(qlmService,
						QlmWebServiceUtils.soapExtension,
						encryptedEmail,
						computerID, ClientIdentityProvider.GetIdentityCode(this), ClientVersionProvider.GetVersionCode(this), ClientLocaleProvider.GetLocaleCode(this)))
						.response;
				}
			}
			catch (System.Net.WebException ex)
			{
				// Returns the formatted error in place of the XML response, so callers must parse
				// both shapes.
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Request a onetime authorization code from QLM license server for user activation.
		/// The code is usually sent to the user's email / mobile and can be used for license activation.
		/// </summary>
		/// <param name="webServiceUrl">Url of the QLM license server webservice url</param>
		/// <param name="email">User's email address</param>
		/// <param name="mobile">User's mobile number. Only used if SMS account is enabled.</param>
		/// <param name="computerID">This computer's ID</param>
		/// <param name="authProvider">Authentication provider used to signing in</param>
		/// <param name="accessToken">Access token of authentication result. Which will be verified by authentication provider</param>
		/// <param name="response">XML response string</param>
		public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID, EAuthProvider authProvider, string accessToken,
			out string response)
		{
			// The client is only created on the SOAP path.
			var qlmService = default(QlmWebService.QlmService);

			response = String.Empty;

			ServiceInitializer.Initialize(this);
			ServiceUrlConfigurator.Configure(this, webServiceUrl);
			try
			{
				string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
				bool isWebBasic = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (isWebBasic)
                {
                    /* HTTP POST */
                    response = AuthorizationCodeProviderSender.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, 
						mobile, computerID, ClientIdentityProvider.GetIdentityCode(this), ClientVersionProvider.GetVersionCode(this), ClientLocaleProvider.GetLocaleCode(this), (int)authProvider, accessToken);
                }
				else
				{
					/* LEGACY SOAP */
                    qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
					// Unlike the basic request, this SOAP call does forward the mobile number.
					response = SoapAuthorizationProviderClient.Send(SoapAuthorizationProviderRequestBuilder.Build(qlmService,
						QlmWebServiceUtils.soapExtension,
						encryptedEmail,
						mobile, computerID, ClientIdentityProvider.GetIdentityCode(this), ClientVersionProvider.GetVersionCode(this), ClientLocaleProvider.GetLocaleCode(this), (int)authProvider, accessToken))
						.response;
				}
			}
			catch (System.Net.WebException ex)
			{
				// Other exception types, including token verification failures raised as non-web
				// errors, propagate to the caller.
				response = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Uses the supplied authorization code to activate a license on this computer.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="authorizationCode">The authorization code from email/mobile</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">Your affiliate ID</param>
		/// <param name="response">License string, if successfull, or empty string.
		/// On failure an XML string describing the reason for failure is returned.</param>
		public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, 
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID,
			out string response)
		{
			response = String.Empty;
			// An empty email is passed, so this overload never updates the user's email on the
			// server.
			AuthorizationCodeActivationSender.Activate(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, String.Empty, out response);
		}

		/// <summary>
		/// Uses the supplied authorization code to activate a license on this computer.
		/// </summary>
		/// <param name="webServiceUrl">QLM web service URL. If not provided the URL in resgistry is used.
		/// Use this field when integrating with a Smart provision enabled QLM server, else leave it blank (null).
		/// Smart provisioning is a sophisticated mechanism for securely activating a client to any server without
		/// having to contact the license authority. This allows synching user activations between locations.</param>
		/// <param name="authorizationCode">The authorization code from email/mobile</param>
		/// <param name="computerID">Computer ID</param>
		/// <param name="computerName">Computer name</param>
		/// <param name="qlmVersion">Release version of your product</param>
		/// <param name="userData1">An optional user data variable that is stored against the activation record on the license server</param>
		/// <param name="affiliateID">Your affiliate ID</param>
		/// <param name="email">User's email address. Use this to update the user's email address remotely</param>
		/// <param name="response">License string, if successfull, or empty string.
		/// On failure an XML string describing the reason for failure is returned.</param>
		public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode,
			string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email,
			out string response)
		{
			response = String.Empty;
			// The Ex variant forwards the email and sets the trailing flag to true, which the
			// basic variant does not pass.
			AuthorizationCodeActivationExSender.Activate(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, out response);
		}
		
		#endregion
	}
}
