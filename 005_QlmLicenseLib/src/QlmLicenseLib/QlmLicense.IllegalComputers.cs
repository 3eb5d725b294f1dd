/*
 * Sends license-history deletion, activation, license-file, illegal-computer and
 * customer-registration requests to a license web service for this QlmLicense instance. Each
 * server method starts a session and binds the service URL. It then asks
 * ServiceAvailabilityChecker whether to use an endpoint client, or falls back to a QlmService SOAP
 * proxy built from this instance's configuration and enableSoapExtension setting. A WebException
 * caught around a call becomes an error message in response instead of being thrown. The deletion
 * and illegal-computer methods let LicenseResponseParser decide their return value, while the
 * activation and license-file methods return true once a call ends without a WebException.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
		public partial class QlmLicense : IQlmLicense, IDisposable
		{
				#region Public Interface 

				/// <summary>
				/// Returns true only when LicenseResponseParser accepts the reply. The raw reply,
				/// or the error text built from a WebException, stays in response for the caller
				/// either way.
				/// </summary>
				public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID, out string response)
				{
						bool rv = false;
						string encryptedKey = string.Empty;
						response = string.Empty;
						// Session start and URL binding run outside the try, so any exception they
						// raise reaches the caller instead of becoming a response message.
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						try
						{
								// Replaces the looked-up resource text in the key with an empty
								// string before encryption, so both transports see the key without
								// it.
								activationKey = StringReplacer.Replace(activationKey, StringResourceLookup.Get(97766), "");
								// Encrypts with the key from KeyEncodingProvider and this
								// instance's encryptionEncoding. Only this encrypted form is sent
								// by either branch below.
								encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
								// True selects the endpoint client at the resolved endpoint. False
								// builds a SOAP proxy for the same URL instead.
								bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
								if (useEndpoint)
								{
										response = DeleteLicenseClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, computerID);
								}
								else
								{
										QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
										// The SOAP path passes the shared soapExtension and takes
										// the result field of the reply, so both branches leave a
										// plain string in response.
										response = DeleteLicenseByKeyResponseReader.Read(DeleteLicenseByKeyRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedKey, computerID)).result;
								}
						}
						catch (WebException ex)
						{
								// The error text takes the place of the server reply and is then
								// handed to the parser below like any other reply.
								response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
						}

						ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
						string message = string.Empty;
						// The parser fills licenseInfo and message, but only its boolean result is
						// kept; both locals are dropped when the method returns.
						if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message))
						{
								rv = true;
						}
						return rv;
				}

				/// <summary>
				/// Follows DeleteLicenseFromHistory step for step, but also sends licenseID with
				/// the encrypted key and computer id. The resource text removed from the key is
				/// looked up under a different id.
				/// </summary>
				public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
				{
						bool rv = false;
						string encryptedKey = string.Empty;
						response = string.Empty;
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						try
						{
								activationKey = StringReplacer.Replace(activationKey, StringResourceLookup.Get(96477), "");
								encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
								bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
								if (useEndpoint)
								{
										response = DeleteLicenseExClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, computerID, licenseID);
								}
								else
								{
										QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
										response = DeleteLicenseExResponseReader.Read(DeleteLicenseExRequestSender.Send(service, QlmWebServiceUtils.soapExtension, encryptedKey, computerID, licenseID)).result;
								}
						}
						catch (WebException ex)
						{
								response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
						}

						ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
						string message = string.Empty;
						// As in DeleteLicenseFromHistory, a reply the parser rejects, including
						// WebException error text, yields false.
						if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message))
						{
								rv = true;
						}
						return rv;
				}

				/// <summary>
				/// The return value reports only that the request finished without a WebException.
				/// The server's answer is not parsed here and is left in response for the caller to
				/// inspect.
				/// </summary>
				public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID
						, EComputerType computerType, out string response)
				{
						bool rv = false;
						response = string.Empty;
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						try
						{
								// Unlike the delete methods, the activation key goes out as given,
								// with no text removal or encryption.
								bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
								if (useEndpoint)
								{
										// Product id and major and minor version come from this
										// instance. The two trailing true flags are passed through
										// unchanged.
										response = ValidateActivateClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), true, true);
										rv = true;
								}
								else
								{
										QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
										// The SOAP reply is turned into the response string by
										// ResponseMessageParser.
										response = ResponseMessageParser.Parse(ValidateActivateSoapCaller.Call(service, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), true, true));
										rv = true;
								}
						}
						catch (WebException ex)
						{
								response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
						}
						return rv;
				}

				/// <summary>
				/// Same as ValidateAndActivateLicenseOnServer, except that aLogUserData1 is sent
				/// alongside userData1 to the Ex client and the Ex SOAP call.
				/// </summary>
				public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID
						, EComputerType computerType, out string response)
				{
						bool rv = false;
						response = string.Empty;
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						try
						{
								bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
								if (useEndpoint)
								{
										response = ValidateActivateExClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), true, true);
										rv = true;
								}
								else
								{
										QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
										response = ResponseMessageParser.Parse(ValidateActivateExSoapCaller.Call(service, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), true, true));
										rv = true;
								}
						}
						catch (WebException ex)
						{
								response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
						}
						return rv;
				}

				/// <summary>
				/// As with activation, true means only that no WebException occurred. The server
				/// reply or the error text is returned in response.
				/// </summary>
				public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
				{
						bool rv = false;
						response = string.Empty;
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						try
						{
								bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
								if (useEndpoint)
								{
										// Sends the key and computer identifiers together with
										// this instance's product id and version numbers.
										response = LicenseFileClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), activationKey, computerKey, computerID, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), true, true);
										rv = true;
								}
								else
								{
										QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
										response = ResponseMessageParser.Parse(LicenseFileSoapCaller.Call(service, activationKey, computerKey, computerID, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), true, true));
										rv = true;
								}
						}
						catch (WebException ex)
						{
								response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
						}
						return rv;
				}

				/// <summary>
				/// Removes an illegal-computer entry by numeric id. The id is formatted as text and
				/// encrypted the same way as an activation key before it is sent.
				/// </summary>
				public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
				{
						bool rv = false;
						response = string.Empty;
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						// The id is passed by ref to the formatter, and the same variable is later
						// used in the failure message.
						string encryptedId = ActivationKeyEncryptor.Encrypt(wsUtils, EntryIdFormatter.Format(ref id), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
						bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
						if (useEndpoint)
						{
								response = DeleteIllegalComputerClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedId);
						}
						else
						{
								// In this method the WebException handler covers only the SOAP
								// branch.
								try
								{
										QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
										response = DeleteIllegalComputerResponseReader.Read(DeleteIllegalComputerRequestSender.Send(service, QlmWebServiceUtils.soapExtension, encryptedId)).result;
								}
								catch (WebException ex)
								{
										response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
								}
						}

						// If parsing throws, response is replaced with a message built from a
						// resource template, the id and the exception text, and false is returned.
						try
						{
								ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
								string message = string.Empty;
								if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message))
								{
										rv = true;
								}
						}
						catch (Exception ex)
						{
								response = MessageFormatterEx.Format(StringResourceLookup.Get(96292), id, ExceptionMessageFormatter.Format(ex));
						}
						return rv;
				}

				/// <summary>
				/// Reports whether LicenseResponseParser accepts the server's answer for the key
				/// and computer key pair.
				/// </summary>
				public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response)
				{
						bool rv = false;
						response = string.Empty;
						LicenseSessionStarter.Start(this);
						ServiceUrlBinder.Bind(this, webServiceUrl);
						// Encryption happens before the try, so an exception here goes to the
						// caller. The endpoint branch sends this encrypted key, while the SOAP
						// branch sends activationKey as given.
						string encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
						try
						{
								bool useEndpoint = ServiceAvailabilityChecker.Check(this, webServiceUrl);
								if (useEndpoint)
								{
										response = ResolveIllegalComputerClient.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, computerKey);
								}
								else
								{
										// The inner handler turns only a WebException from the
										// SOAP call into response text. Anything else falls to the
										// outer handler.
										try
										{
												QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
												response = ResolveIllegalComputerResponseReader.Read(ResolveIllegalComputerRequestSender.Send(service, QlmWebServiceUtils.soapExtension, activationKey, computerKey)).result;
										}
										catch (WebException ex)
										{
												response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
										}
								}

								ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
								string message = string.Empty;
								// The parse sits inside the outer try, so a parser exception also
								// ends up as the formatted message below.
								if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message))
								{
										rv = true;
								}
						}
						catch (Exception ex)
						{
								// The message is built from a resource template, the unencrypted
								// activation key and the exception text, and false is returned.
								response = MessageFormatterEx.Format(StringResourceLookup.Get(96948), activationKey, ExceptionMessageFormatter.Format(ex));
						}
						return rv;
				}

				public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity
						, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
				{
						// Delegates with an empty affiliate id and updateIfExists set to true. The
						// call goes to UserRegistrar.AddUserEx rather than to this class's
						// AddUserEx.
						UserRegistrar.AddUserEx(this, webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, out response);
				}

				public void AddUserEx(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity
						, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists
						, out string response)
				{
						// The factory takes the fields in its own order, with state and country
						// before zip and city. The trailing arguments are fixed: an empty string,
						// includeInMailList, false, -1 and four empty strings.
						QlmCustomerInfo customerInfo = CustomerInfoFactory.Create(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
						// The sender performs the request and sets response. Nothing is returned
						// to show success, so callers must read response.
						CustomerInfoSender.Send(this, webServiceUrl, customerInfo, updateIfExists, out response);
				}

				#endregion
		}
}
