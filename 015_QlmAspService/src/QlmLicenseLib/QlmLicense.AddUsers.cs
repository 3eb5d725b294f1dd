/*
 * Client-side calls to a licensing web service: activating and validating a key, fetching a
 * license file, deleting or resolving a computer flagged as illegal, and adding or updating
 * customer records. Each public method that talks to the service first calls
 * SessionHelper.EnsureLicenseLoaded and ServiceAuthenticator.ResetConnection with the same URL. It
 * then picks one of two transports. When ServiceConfigChecker.UsesDirectPost is true, it sends a
 * direct certificate request to the endpoint from ServiceUrlBuilder.ResolveEndpoint; otherwise it
 * sends a call through a QlmService client built by ServiceClientFactory. A WebException is turned
 * into response text by ErrorResponseBuilder rather than rethrown. The short AddUser and
 * UpdateUser overloads fill in defaults and forward to richer ones, and AddUserEx3 and
 * UpdateUserEx3 fall back to an older service operation on one particular extracted error code.
 */
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using QlmLicenseLib.Util;
using QlmLicenseLib.WebServiceHelper;
using System;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Returns true once either transport has produced a response string, so true means the
		/// call completed, not that the server accepted the key. The server's answer has to be read
		/// from response. A WebException gives false, with response holding the error text built
		/// for this URL; any other exception propagates.
		/// </summary>
		public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
		{
			bool result = false;
			response = string.Empty;
			// These two calls sit outside the try block, so anything they throw reaches the caller
			// unchanged, even a WebException.
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				// Both branches pass the same options and the same two trailing true flags. Only
				// the SOAP reply is run through ResponseParser.Parse; the direct-post result is
				// used as returned.
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder382.ValidateLicenseServerCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, this.useCurrentUserOnLocalComputer, this.computerNameOverride, this.enableLocalStorage, true, true);
				}
				else
				{
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = ResponseParser.Parse(InstanceHolder383.ValidateAndActivateLicenseOnServer(qlmService, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, this.useCurrentUserOnLocalComputer, this.computerNameOverride, this.enableLocalStorage, true, true));
				}
				// Reached only after response was assigned, so a false return always comes with
				// either error text or an exception.
				result = true;
			}
			catch (WebException exception)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Same flow as ValidateAndActivateLicenseOnServer, with aLogUserData1 sent right after
		/// userData1 on both transports.
		/// </summary>
		public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
		{
			bool result = false;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder384.ValidateLicenseServerCertificateRequestEx(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, this.useCurrentUserOnLocalComputer, this.computerNameOverride, this.enableLocalStorage, true, true);
				}
				else
				{
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = ResponseParser.Parse(InstanceHolder385.ValidateAndActivateLicenseOnServerEx(qlmService, activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, this.useCurrentUserOnLocalComputer, this.computerNameOverride, this.enableLocalStorage, true, true));
				}
				result = true;
			}
			catch (WebException exception)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Same request pattern as the activation calls, but only the key, computer key and
		/// computer ID go to the server, with the local-user, name-override and local-storage
		/// settings.
		/// </summary>
		public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
		{
			bool result = false;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder386.GetLicenseFileCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), activationKey, computerKey, computerID, this.useCurrentUserOnLocalComputer, this.computerNameOverride, this.enableLocalStorage, true, true);
				}
				else
				{
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = ResponseParser.Parse(InstanceHolder387.GetLicenseFile(qlmService, activationKey, computerKey, computerID, this.useCurrentUserOnLocalComputer, this.computerNameOverride, this.enableLocalStorage, true, true));
				}
				result = true;
			}
			catch (WebException exception)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Unlike the activation calls, the result depends on LicenseValidator2.TryParseResponse
		/// accepting the reply, not just on the call completing. It also takes its encryption key
		/// from EncryptionKeyProvider2 rather than EncryptionKeyProvider.
		/// </summary>
		public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
		{
			string text = null;
			bool result = false;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			// The id is turned into a string by IdEncoder.Encode and then encrypted; this runs
			// outside any try block, so failures here propagate.
			string s = LicenseKeyEncryptor.EncryptXml(this.wsUtils, IdEncoder.Encode(ref id), EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
			// Only the SOAP branch below catches WebException; a WebException from the direct-post
			// request leaves the method.
			if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
			{
				response = InstanceHolder388.DeleteIllegalComputerCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), s);
			}
			else
			{
				try
				{
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					// GetResult waits for the service call and the method reads the result field
					// of what it returns.
					response = InstanceHolder390.GetResult(InstanceHolder389.DeleteIllegalComputer(qlmService, QlmWebServiceUtils.soapExtension, s)).result;
				}
				catch (WebException exception)
				{
					response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
				}
			}
			// Runs even after a handled WebException, in which case the error text itself is
			// handed to TryParseResponse. Any exception while parsing replaces response with a
			// message naming the id and the exception, and the method returns false.
			try
			{
				ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
				text = string.Empty;
				if (LicenseValidator2.TryParseResponse(this, response, ref licenseInfo, ref text))
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				response = String.Format("Failed to process the encrypted response message. LicenseKey: {0}, ErrorMessage: {1}.", new Object[]
				{
					id,
					ex.ToString()
				});
			}
			return result;
		}

		/// <summary>
		/// The whole exchange and the parse step share one catch-all. Any failure other than a
		/// handled WebException therefore ends as false, with a message naming activationKey.
		/// </summary>
		public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response)
		{
			string text = null;
			bool result = false;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			// The encrypted key is sent only by the direct-post branch; the SOAP branch sends
			// activationKey and computerKey as given.
			string value = LicenseKeyEncryptor.EncryptXml(this.wsUtils, activationKey, EncryptionKeyProvider2.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
			try
			{
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder391.ResolveIllegalComputerCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), value, computerKey);
				}
				else
				{
					try
					{
						QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
						response = InstanceHolder393.GetResult(InstanceHolder392.ResolveIllegalComputer(qlmService, QlmWebServiceUtils.soapExtension, activationKey, computerKey)).result;
					}
					catch (WebException exception)
					{
						response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
					}
				}
				// As in DeleteIllegalComputer, true needs TryParseResponse to accept whatever
				// response holds, including error text from the WebException handler.
				ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
				text = string.Empty;
				if (LicenseValidator2.TryParseResponse(this, response, ref licenseInfo, ref text))
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				response = String.Format("Failed to process the encrypted response message. LicenseKey: {0}, ErrorMessage: {1}.", activationKey, ex.ToString());
			}
			return result;
		}

		/// <summary>
		/// Forwards with an empty affiliate ID and updateIfExists set to true, so an existing
		/// record is updated. The bool from AddUserEx2 is dropped, so callers must inspect
		/// response.
		/// </summary>
		public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
		{
			this.AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, out response);
		}

		public void AddUserEx(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, out string response)
		{
			// The constructor arguments are positional, and their order is not this method's
			// parameter order: state and country come before IP, zip and city. Any change must
			// follow the constructor's signature, not the list above.
			QlmCustomerInfo customerInfo = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
			this.AddUserEx2(webServiceUrl, customerInfo, updateIfExists, out response);
		}

		/// <summary>
		/// Forwards with createUserAccount set to false.
		/// </summary>
		public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
		{
			return this.AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
		}

		/// <summary>
		/// Returns true only when IsAddUserResponseValid accepts the final response, so a completed
		/// call with a rejected reply still gives false.
		/// </summary>
		public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
		{
			bool result = false;
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				// Only the email is encrypted. The encrypted value replaces the plain email in the
				// converted copy on both transports, and it is also the email argument of the
				// fallback call.
				string encString = LicenseKeyEncryptor.EncryptXml(this.wsUtils, customerInfo.CustomerEmail, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					// The direct-post path converts to the library's own QlmCustomerInfo, while
					// the SOAP path needs the service proxy's QlmAspService.QlmCustomerInfo, so
					// each branch converts separately.
					QlmCustomerInfo qlmCustomerInfo = InstanceHolder399.CvtQlmCustomerInfo(customerInfo);
					InstanceHolder400.SetCustomerEmail(qlmCustomerInfo, encString);
					response = InstanceHolder401.AddUserCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), qlmCustomerInfo, updateIfExists, createUserAccount);
				}
				else
				{
					QlmAspService.QlmCustomerInfo serviceCustomerInfo = InstanceHolder402.CvtServiceCustomerInfo(this, customerInfo);
					InstanceHolder403.SetCustomerEmail(serviceCustomerInfo, encString);
					// The client is created before the inner try so the fallback call can reuse
					// it.
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					try
					{
						response = InstanceHolder405.GetResult(InstanceHolder404.AddUser(qlmService, QlmWebServiceUtils.soapExtension, serviceCustomerInfo, updateIfExists, createUserAccount)).response;
					}
					catch (AggregateException ex)
					{
						// When the code extracted from the aggregate exception equals this value,
						// the call is retried through the older AddUser operation with each
						// customer field passed separately. Any other code is rethrown to the
						// caller.
						if (ExceptionHelper.ExtractAggregateException(ex) == -2146233088)
						{
							// The older operation has no createUserAccount argument, so that flag
							// is not sent on this path, while PrivacyConsent and AffiliateID still
							// come from customerInfo.
							response = InstanceHolder420.GetResult(InstanceHolder419.AddUser(qlmService, QlmWebServiceUtils.soapExtension, customerInfo.CustomerName, encString, customerInfo.CustomerPhone, customerInfo.CustomerFax, customerInfo.CustomerMobile, customerInfo.CustomerCompany, customerInfo.CustomerAddress1, customerInfo.CustomerAddress2, customerInfo.CustomerCity, customerInfo.CustomerState, customerInfo.CustomerZip, customerInfo.CustomerCountry, customerInfo.CustomerIP, customerInfo.CustomerNotes, customerInfo.IncludedInMailList, customerInfo.AffiliateID, updateIfExists, customerInfo.PrivacyConsent)).response;
						}
						else
						{
							// The rethrown AggregateException is not caught by the WebException
							// handler, so it leaves the method.
							throw;
						}
					}
				}
			}
			catch (WebException exception)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
			}
			// Validation runs even when the exchange failed with a WebException; response then
			// holds error text, which the validator has to reject for the result to stay false.
			try
			{
				string text = string.Empty;
				// text is filled by the validator and not read afterwards.
				if (InstanceHolder421.IsAddUserResponseValid(customerInfo, response, ref text))
				{
					result = true;
				}
			}
			catch (WebException exception2)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception2, webServiceUrl);
			}
			return result;
		}

		/// <summary>
		/// Forwards with an empty affiliate ID; privacy consent ends up false through UpdateUserEx.
		/// </summary>
		public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
		{
			this.UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
		}

		/// <summary>
		/// Forwards with privacyConsent set to false.
		/// </summary>
		public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, out string response)
		{
			this.UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, false, out response);
		}

		/// <summary>
		/// Has no return value and no response validation, unlike AddUserEx3, so callers learn the
		/// outcome only from response. A WebException becomes error text; other exceptions
		/// propagate.
		/// </summary>
		public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				// Only previousEmail is encrypted. The new customerEmail and all other fields are
				// sent as given on both transports.
				string text = LicenseKeyEncryptor.EncryptXml(this.wsUtils, previousEmail, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder424.UpdateUserCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), text, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
				}
				else
				{
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					response = InstanceHolder426.GetResult(InstanceHolder425.UpdateUserEx(qlmService, QlmWebServiceUtils.soapExtension, text, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent)).response;
				}
			}
			catch (WebException exception)
			{
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
			}
		}


		/// <summary>
		/// Takes every field from customerInfo, including CreateUserAccount, which
		/// OptionalValueUnwrapper.Unwrap turns into the plain value both newer operations expect.
		/// </summary>
		public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
		{
			response = string.Empty;
			SessionHelper.EnsureLicenseLoaded(this);
			ServiceAuthenticator.ResetConnection(this, webServiceUrl);
			try
			{
				string text = LicenseKeyEncryptor.EncryptXml(this.wsUtils, previousEmail, EncryptionKeyProvider.GetEncryptionKey(this.wsUtils), this.encryptionEncoding);
				if (ServiceConfigChecker.UsesDirectPost(this, webServiceUrl))
				{
					response = InstanceHolder430.UpdateUserCertificateRequest(this, ServiceUrlBuilder.ResolveEndpoint(this, webServiceUrl), text, customerInfo.CustomerName, customerInfo.CustomerEmail, customerInfo.CustomerPhone, customerInfo.CustomerFax, customerInfo.CustomerMobile, customerInfo.CustomerCompany, customerInfo.CustomerAddress1, customerInfo.CustomerAddress2, customerInfo.CustomerCity, customerInfo.CustomerState, customerInfo.CustomerZip, customerInfo.CustomerCountry, customerInfo.CustomerIP, customerInfo.CustomerNotes, customerInfo.IncludedInMailList, customerInfo.AffiliateID, customerInfo.PrivacyConsent, OptionalValueUnwrapper.Unwrap(customerInfo.CreateUserAccount));
				}
				else
				{
					// Created outside the inner try so the UpdateUserEx fallback reuses the same
					// client.
					QlmWebService.QlmService qlmService = ServiceClientFactory.CreateService(this, webServiceUrl, ProxyFactoryHelper.GetCredentials(this), this.enableSoapExtension);
					try
					{
						response = InstanceHolder432.GetResult(InstanceHolder431.UpdateUserEx3(qlmService, QlmWebServiceUtils.soapExtension, text, customerInfo.CustomerName, customerInfo.CustomerEmail, customerInfo.CustomerPhone, customerInfo.CustomerFax, customerInfo.CustomerMobile, customerInfo.CustomerCompany, customerInfo.CustomerAddress1, customerInfo.CustomerAddress2, customerInfo.CustomerCity, customerInfo.CustomerState, customerInfo.CustomerZip, customerInfo.CustomerCountry, customerInfo.CustomerIP, customerInfo.CustomerNotes, customerInfo.IncludedInMailList, customerInfo.AffiliateID, customerInfo.PrivacyConsent, OptionalValueUnwrapper.Unwrap(customerInfo.CreateUserAccount))).response;
					}
					catch (AggregateException ex)
					{
						// When the extracted code equals this value, the update is retried through
						// UpdateUserEx, which takes no CreateUserAccount argument, so that flag is
						// dropped on this path. Other codes are rethrown to the caller.
						if (ExceptionHelper.ExtractAggregateException(ex) == -2146233088)
						{
							response = InstanceHolder426.GetResult(InstanceHolder425.UpdateUserEx(qlmService, QlmWebServiceUtils.soapExtension, text, customerInfo.CustomerName, customerInfo.CustomerEmail, customerInfo.CustomerPhone, customerInfo.CustomerFax, customerInfo.CustomerMobile, customerInfo.CustomerCompany, customerInfo.CustomerAddress1, customerInfo.CustomerAddress2, customerInfo.CustomerCity, customerInfo.CustomerState, customerInfo.CustomerZip, customerInfo.CustomerCountry, customerInfo.CustomerIP, customerInfo.CustomerNotes, customerInfo.IncludedInMailList, customerInfo.AffiliateID, customerInfo.PrivacyConsent)).response;
						}
						else
						{
							// Rethrown as an AggregateException, which the outer WebException
							// handler does not catch.
							throw;
						}
					}
				}
			}
			catch (WebException exception)
			{
				// Also covers a WebException thrown directly by the direct-post request or by
				// client creation, since both sit inside this try block.
				response = ErrorResponseBuilder.HandleWebException(this, ServiceNameProvider.GetErrorContext(), exception, webServiceUrl);
			}
		}
	}
}
