using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using QlmLicenseLib.License;
using QlmLicenseLib.QlmWebService;
using QlmPrivacy;

namespace QlmLicenseLib
{
	public partial class QlmLicense
	{
		/// <summary>
		/// When using a floating license, this method allows to remotely delete a computer from the pool
		/// of computers using a shared seat.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="id">The computerdbid for which you want to delete from
		/// the database. This typically corresponds to the computerDbId field of a
		/// LicenseInfo object.</param>
		/// <param name="response">The response from the license server.</param>
		public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
		{
			var result = false;

			string encryptedID, encryptedComputerKey;

			response = string.Empty;

			// The dialog and the license check run before the try, so a failed check throws to the
			// caller instead of being turned into a response string.
			DisplayNagDialog();

			ValidateLicenseOrThrow(webServiceUrl);

			// The id is encrypted as its decimal text with the admin key, so 42 is sent as the
			// encryption of "42".
			encryptedID = wsUtils.EncryptData(id.ToString(), wsUtils.AdminEncryptionKey, encryptionEncoding);

			if (UseNetCoreServer(webServiceUrl))
			{
				response = QlmLicenseWebServiceExtensions.DeleteIllegalComputer(this, GetWebServiceUrl(webServiceUrl), encryptedID);
			}
			else
			{
				try
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = client.DeleteIllegalComputerAsync(QlmWebServiceUtils.soapExtension, encryptedID).Result.result;
				}
				catch (WebException wex)
				{
					response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
				}
			}

			// This parse runs for both server kinds and also for an error response built above.
			// Any exception here replaces response with a formatted message that names the id, and
			// the method returns false.
			try
			{
				// li and encryptedComputerKey only receive parse output and are discarded. Only
				// the success flag is used.
				ILicenseInfo li = new LicenseInfo();
				encryptedComputerKey = string.Empty;
				if (ParseResults(response, ref li, ref encryptedComputerKey))
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				response = string.Format(Resources.Res_ExceptionDeletingComputerFromDatabase, id, ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Resolves an illegal computer that was listed as stripped.
		/// Refer to the ComputerInfoEx class to determine computer's status.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="activationKey">The activation key for which you want to resolve a computer.</param>
		/// <param name="computerKey">The computer key you want to resolve.</param>
		/// <param name="response">The response from the license server.</param>
		public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response)
		{
			// Returns true only when the server's response parses as a success. On any exception
			// inside the try, response holds a message naming the activation key.
			var result = false;

			string encryptedComputerKey;

			response = string.Empty;

			DisplayNagDialog();

			ValidateLicenseOrThrow(webServiceUrl);

			// The encryption runs outside the try, so an exception it throws reaches the caller.
			string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

			// The outer catch covers the network call and the parse alike. Any exception ends with
			// result false.
			try
			{
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.ResolveIllegalComputer(this, GetWebServiceUrl(webServiceUrl),
						encryptedActivationKey, computerKey);
				}
				else
				{
					try
					{
						var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
						response = client.ResolveIllegalComputerAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey).Result.result;
					}
					catch (WebException wex)
					{
						response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
					}
				}

				ILicenseInfo li = new LicenseInfo();
				encryptedComputerKey = string.Empty;
				if (ParseResults(response, ref li, ref encryptedComputerKey))
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				response = string.Format(Resources.Res_ExceptionResolvingIllegalComputer, activationKey, ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Adds a user account.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="customerName">The user's name.</param>
		/// <param name="customerEmail">The user's login email address.</param>
		/// <param name="customerPhone">The user's phone number. This can be formatted as an international phone number.</param>
		/// <param name="customerFax">The user's fax number. This can be formatted as an international phone number.</param>
		/// <param name="customerMobile">The user's mobile number. This can be formatted as an international phone number.</param>
		/// <param name="customerCompany">The user's company name.</param>
		/// <param name="customerAddress1">The user's address 1.</param>
		/// <param name="customerAddress2">The user's address 2.</param>
		/// <param name="customerCity">The user's city.</param>
		/// <param name="customerState">The user's state or province.</param>
		/// <param name="customerZip">The user's zip or postal code.</param>
		/// <param name="customerCountry">The user's country.</param>
		/// <param name="customerIP">The user's public IP address character string.</param>
		/// <param name="customerNotes">Notes that can be added about this user.</param>
		/// <param name="includeInMailList">Whether to include the user in the Quick License Manager maillist.</param>
		/// <param name="response">The response from the license server.</param>
		public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response) => AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, out response);

		/// <summary>
		/// Adds a user account. Allows an affiliate ID to be entered.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="customerName">The user's name.</param>
		/// <param name="customerEmail">The user's login email address.</param>
		/// <param name="customerPhone">The user's phone number. This can be formatted as an international phone number.</param>
		/// <param name="customerFax">The user's fax number. This can be formatted as an international phone number.</param>
		/// <param name="customerMobile">The user's mobile number. This can be formatted as an international phone number.</param>
		/// <param name="customerCompany">The user's company name.</param>
		/// <param name="customerAddress1">The user's address 1.</param>
		/// <param name="customerAddress2">The user's address 2.</param>
		/// <param name="customerCity">The user's city.</param>
		/// <param name="customerState">The user's state or province.</param>
		/// <param name="customerZip">The user's zip or postal code.</param>
		/// <param name="customerCountry">The user's country.</param>
		/// <param name="customerIP">The user's public IP address character string.</param>
		/// <param name="customerNotes">Notes that can be added about this user.</param>
		/// <param name="includeInMailList">Whether to include the user in the Quick License Manager maillist.</param>
		/// <param name="affiliateID">An affliate ID to associate this user with.</param>
		/// <param name="updateIfExists">Whether to update the information if the user already exists in the database.</param>
		/// <param name="response">The response from the license server.</param>
		public void AddUserEx(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, out string response)
		{
			// The constructor's argument order differs from this method's: state, country, IP and
			// zip come before city and notes. Keep the positions aligned when editing.
			var ci = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
			AddUserEx2(webServiceUrl, ci, updateIfExists, out response);
		}

		/// <summary>
		/// Adds a users account.
		/// </summary>
		/// <param name="webServiceUrl">The web services URL.</param>
		/// <param name="customerInfo">The customer information.</param>
		/// <param name="updateIfExists">Whether to update the information if the user already exists in the database.</param>
		/// <param name="response">The response from the license server.</param>
		/// <returns>Whether the result was successful or not.</returns>
		public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
		{
			// Same as AddUserEx3 with createUserAccount false.
			return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
		}

		/// <summary>
		/// Adds a users account.
		/// </summary>
		/// <param name="webServiceUrl">The web services URL.</param>
		/// <param name="customerInfo">The customer information.</param>
		/// <param name="updateIfExists">Whether to update the information if the user already exists in the database.</param>
		/// <param name="response">The response from the license server.</param>
		/// <param name="createUserAccount">Whether a user account needs to be created as well.</param>
		/// <returns>Whether the result was successful or not.</returns>
		public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
		{
			// Returns true only when customerInfo parses a success from the server's response.
			bool result = false;
			response = string.Empty;

			DisplayNagDialog();

			ValidateLicenseOrThrow(webServiceUrl);

			try
			{
				// The email is encrypted once with the communication key and used by both server
				// kinds, including the SOAP fallback. The other fields are sent as given.
				string email = wsUtils.EncryptData(customerInfo.Email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					// The encrypted email is set on a new object, so the caller's customerInfo
					// keeps the plain address.
					var ci = new QlmCustomerInfo(customerInfo) { Email = email };
					response = QlmLicenseWebServiceExtensions.AddUserEx5(this, GetWebServiceUrl(webServiceUrl), ci, updateIfExists, createUserAccount);
				}
				else
				{
					// The conversion reads customerInfo.OrganizationInfo.OrganizationID, so
					// OrganizationInfo must not be null on this path.
					var ci = ConvertQlmCustomerInfo(customerInfo);
					ci.Email = email;
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						response = client.AddUserEx5Async(QlmWebServiceUtils.soapExtension, ci, updateIfExists, createUserAccount).Result.response;
					}
					catch (AggregateException ex)
					{
						// When the HRESULT matches this value, the call is retried with the older
						// AddUserEx2 operation. That operation takes loose fields, so
						// createUserAccount, LoginName, OrganizationID and the other extra fields
						// are not sent. Any other AggregateException is absorbed here: response
						// stays empty and the parse below decides the result.
						if (Marshal.GetHRForException(ex) == -2146233088)
							response = client.AddUserEx2Async(QlmWebServiceUtils.soapExtension, customerInfo.FullName, email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, updateIfExists, customerInfo.PrivacyConsent).Result.response;
					}
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			try
			{
				string encryptedNotes = string.Empty;
				// customerInfo parses the response itself. An empty response from an absorbed
				// exception goes through this same check.
				if (customerInfo.ParseResults(response, ref encryptedNotes))
				{
					result = true;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			return result;
		}

		/// <summary>
		/// Updates a user account.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="previousEmail">The email used to identify the user you would like updates. Use this
		/// if the email address changed as part of the update.</param>
		/// <param name="customerName">The user's name.</param>
		/// <param name="customerEmail">The user's login email address.</param>
		/// <param name="customerPhone">The user's phone number. This can be formatted as an international phone number.</param>
		/// <param name="customerFax">The user's fax number. This can be formatted as an international phone number.</param>
		/// <param name="customerMobile">The user's mobile number. This can be formatted as an international phone number.</param>
		/// <param name="customerCompany">The user's company name.</param>
		/// <param name="customerAddress1">The user's address 1.</param>
		/// <param name="customerAddress2">The user's address 2.</param>
		/// <param name="customerCity">The user's city.</param>
		/// <param name="customerState">The user's state or province.</param>
		/// <param name="customerZip">The user's zip or postal code.</param>
		/// <param name="customerCountry">The user's country.</param>
		/// <param name="customerIP">The user's public IP address character string.</param>
		/// <param name="customerNotes">Notes that can be added about this user.</param>
		/// <param name="includeInMailList">Whether to include the user in the Quick License Manager maillist.</param>
		/// <param name="response">The response from the license server.</param>
		public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
		{
			// Same as UpdateUserEx with no affiliate ID.
			UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
		}

		/// <summary>
		/// Updates a user account. Allows an affiliate ID to be entered.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="previousEmail">The email used to identify the user you would like updates. Use this
		/// if the email address changed as part of the update.</param>
		/// <param name="customerName">The user's name.</param>
		/// <param name="customerEmail">The user's login email address.</param>
		/// <param name="customerPhone">The user's phone number. This can be formatted as an international phone number.</param>
		/// <param name="customerFax">The user's fax number. This can be formatted as an international phone number.</param>
		/// <param name="customerMobile">The user's mobile number. This can be formatted as an international phone number.</param>
		/// <param name="customerCompany">The user's company name.</param>
		/// <param name="customerAddress1">The user's address 1.</param>
		/// <param name="customerAddress2">The user's address 2.</param>
		/// <param name="customerCity">The user's city.</param>
		/// <param name="customerState">The user's state or province.</param>
		/// <param name="customerZip">The user's zip or postal code.</param>
		/// <param name="customerCountry">The user's country.</param>
		/// <param name="customerIP">The user's public IP address character string.</param>
		/// <param name="customerNotes">Notes that can be added about this user.</param>
		/// <param name="includeInMailList">Whether to include the user in the Quick License Manager maillist.</param>
		/// <param name="affiliateID">An affliate ID to associate this user with.</param>
		/// <param name="response">The response from the license server.</param>
		public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, out string response)
		{
			// Same as UpdateUserEx2 with privacyConsent false.
			UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, false, out response);
		}

		/// <summary>
		/// Updates a user account. Allows an affiliate ID to be entered.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="previousEmail">The email used to identify the user you would like updates. Use this
		/// if the email address changed as part of the update.</param>
		/// <param name="customerName">The user's name.</param>
		/// <param name="customerEmail">The user's login email address.</param>
		/// <param name="customerPhone">The user's phone number. This can be formatted as an international phone number.</param>
		/// <param name="customerFax">The user's fax number. This can be formatted as an international phone number.</param>
		/// <param name="customerMobile">The user's mobile number. This can be formatted as an international phone number.</param>
		/// <param name="customerCompany">The user's company name.</param>
		/// <param name="customerAddress1">The user's address 1.</param>
		/// <param name="customerAddress2">The user's address 2.</param>
		/// <param name="customerCity">The user's city.</param>
		/// <param name="customerState">The user's state or province.</param>
		/// <param name="customerZip">The user's zip or postal code.</param>
		/// <param name="customerCountry">The user's country.</param>
		/// <param name="customerIP">The user's public IP address character string.</param>
		/// <param name="customerNotes">Notes that can be added about this user.</param>
		/// <param name="includeInMailList">Whether to include the user in the Quick License Manager maillist.</param>
		/// <param name="affiliateID">An affliate ID to associate this user with.</param>
		/// <param name="privacyConsent">Whether the user specified a legal consent regarding their data which he/she consented for.</param>
		/// <param name="response">The response from the license server.</param>
		public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, out string response)
		{
			// No success value is returned. The caller has to read response.
			response = string.Empty;

			DisplayNagDialog();

			ValidateLicenseOrThrow(webServiceUrl);

			try
			{
				// Only the previous email, which identifies the account, is encrypted. The new
				// field values, including the new email, are sent as given.
				string enPreviousEmail = wsUtils.EncryptData(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UpdateUserEx2(this, GetWebServiceUrl(webServiceUrl), enPreviousEmail,
							customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1,
							customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes,
							includeInMailList, affiliateID, privacyConsent);
				}
				else
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = client.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, enPreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent).Result.response;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}
		}

		/// <summary>
		/// Updates a user account. Allows an affiliate ID to be entered.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="previousEmail">The email used to identify the user you would like updates. Use this
		/// if the email address changed as part of the update.</param>
		/// <param name="customerInfo">The customer information.</param>
		/// <param name="response">The response from the license server.</param>
		public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			ValidateLicenseOrThrow(webServiceUrl);

			try
			{
				// Both server kinds read customerInfo.OrganizationInfo.OrganizationID, so
				// OrganizationInfo must not be null.
				string enPreviousEmail = wsUtils.EncryptData(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = QlmLicenseWebServiceExtensions.UpdateUserEx3(this, GetWebServiceUrl(webServiceUrl), enPreviousEmail,
						customerInfo.FullName, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
						customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
						customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList,
						customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent, customerInfo.OrganizationInfo.OrganizationID);
				}
				else
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					try
					{
						response = client.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension, enPreviousEmail,
							customerInfo.FullName, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
							customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
							customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList,
							customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent, customerInfo.OrganizationInfo.OrganizationID).Result.response;
					}
					catch (AggregateException ex)
					{
						// When the HRESULT matches this value, the call is retried with the older
						// UpdateUserEx2 operation, which has no organization parameter, so
						// OrganizationID is not sent. Any other AggregateException is absorbed
						// here and response stays empty.
						if (Marshal.GetHRForException(ex) == -2146233088)
							response = client.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, enPreviousEmail,
								customerInfo.FullName, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
								customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
								customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList,
								customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent).Result.response;
					}
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}
		}

		/// <summary>
		/// Adds an organization.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="orgInfo">The orginization information used to add a new organization with.</param>
		/// <param name="response">The response from the license server.</param>
		/// <returns>Success/failure.</returns>
		public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			// Returns true when the server's response parses as a success. Only then can
			// orgInfo.OrganizationID be updated.
			var result = false;
			response = string.Empty;

			DisplayNagDialog();

			// Organization calls check the server license instead of the license checked by the
			// user and computer calls.
			ValidateServerLicenseOrThrow(webServiceUrl);

			try
			{
				var orgInfo_ = ConvertQlmOrganizationInfo(orgInfo);
				// The name is encrypted with the admin key, and only that name is encrypted.
				// Notes, domains and IDs are sent as given.
				string orgName = wsUtils.EncryptData(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				orgInfo_.OrganizationName = orgName;
				if (UseNetCoreServer(webServiceUrl))
				{
					// The encrypted name goes on a new object, so the caller's orgInfo keeps the
					// plain name.
					QlmOrganizationInfo oi = new QlmOrganizationInfo(orgInfo);
					oi.OrganizationName = orgName;
					response = QlmLicenseWebServiceExtensions.AddOrganization(this, GetWebServiceUrl(webServiceUrl), oi);
				}
				else
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = client.AddOrganizationAsync(QlmWebServiceUtils.soapExtension, orgInfo_).Result.response;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			try
			{
				string encryptedResultField = string.Empty;

				ILicenseInfo li = new LicenseInfo();
				if (ParseResults(response, ref li, ref encryptedResultField))
				{
					// -1 from the parse means the server returned no ID, so the caller's ID is
					// left unchanged. Otherwise the new organization's ID is written back into
					// orgInfo.
					if (li.OrganizationID != -1)
					{
						orgInfo.OrganizationID = li.OrganizationID;
					}

					result = true;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			return result;
		}

		/// <summary>
		/// Updates an organization.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="orgInfo">The orginization information used to update an organization with.</param>
		/// <param name="response">The response from the license server.</param>
		/// <returns>Success/failure.</returns>
		public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			var result = false;
			response = string.Empty;

			DisplayNagDialog();

			// Same flow as AddOrganization, but the organization ID is never written back.
			ValidateServerLicenseOrThrow(webServiceUrl);

			try
			{
				var orgInfo_ = ConvertQlmOrganizationInfo(orgInfo);
				string orgName = wsUtils.EncryptData(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				orgInfo_.OrganizationName = orgName;
				if (UseNetCoreServer(webServiceUrl))
				{
					QlmOrganizationInfo oi = new QlmOrganizationInfo(orgInfo);
					oi.OrganizationName = orgName;
					response = QlmLicenseWebServiceExtensions.UpdateOrganization(this, GetWebServiceUrl(webServiceUrl), oi);
				}
				else
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = client.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension, orgInfo_).Result.response;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			try
			{
				string encryptedResultField = string.Empty;

				ILicenseInfo li = new LicenseInfo();
				if (ParseResults(response, ref li, ref encryptedResultField))
				{
					result = true;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			return result;
		}

		/// <summary>
		/// Deletes an organization.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="orgInfo">The orginization information used to update an organization.</param>
		/// <param name="response">The response from the license server.</param>
		/// <returns>Success/failure.</returns>
		public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			var result = false;
			response = string.Empty;

			DisplayNagDialog();

			// Same flow as UpdateOrganization. The server receives the whole record with the
			// encrypted name.
			ValidateServerLicenseOrThrow(webServiceUrl);

			try
			{
				var orgInfo_ = ConvertQlmOrganizationInfo(orgInfo);
				string orgName = wsUtils.EncryptData(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				orgInfo_.OrganizationName = orgName;
				if (UseNetCoreServer(webServiceUrl))
				{
					QlmOrganizationInfo oi = new QlmOrganizationInfo(orgInfo);
					oi.OrganizationName = orgName;
					response = QlmLicenseWebServiceExtensions.DeleteOrganization(this, GetWebServiceUrl(webServiceUrl), oi);
				}
				else
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = client.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension, orgInfo_).Result.response;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			try
			{
				string encryptedResultField = string.Empty;

				ILicenseInfo li = new LicenseInfo();
				if (ParseResults(response, ref li, ref encryptedResultField))
				{
					result = true;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			return result;
		}

		/// <summary>
		/// Gets an organization.
		/// </summary>
		/// <param name="webServiceUrl">Url to the web service.</param>
		/// <param name="orgID">The organization ID. This corresponds to OrganizationID</param>
		/// <param name="orgName">The organization's name.</param>
		public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
		{
			IQlmOrganizationInfo oi = null;
			string encryptedResultField = string.Empty;
			QlmAspService.QlmOrganizationInfo aspOrgInfo = null;

			DisplayNagDialog();

			ValidateServerLicenseOrThrow(webServiceUrl);

			try
			{
				// This object is used only as the source of the name to encrypt. Both return paths
				// replace it.
				oi = new QlmOrganizationInfo();
				oi.OrganizationID = orgID;
				oi.OrganizationName = orgName;
				string orgName_ = wsUtils.EncryptData(oi.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					// The REST path returns from inside the try with whatever the parser produces.
					// The code after the catch only applies to SOAP.
					return QlmLicenseWebServiceExtensions.ParseOrganizationResponse(QlmLicenseWebServiceExtensions.GetOrganization(this, GetWebServiceUrl(webServiceUrl), orgID, orgName_));
				}
				else
				{
					var client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
					var req = new QlmAspService.GetOrganizationRequest(QlmWebServiceUtils.soapExtension, orgID, orgName_);
					var resp = client.GetOrganizationAsync(req).Result;
					aspOrgInfo = resp.organizationInfo;
					string response = resp.response;
				}
			}
			catch (WebException wex)
			{
				ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
			}

			// ConvertAspOrganizationInfo dereferences its argument, so it is called only when the
			// SOAP reply carried organization info.
			if (aspOrgInfo != null)
				oi = ConvertAspOrganizationInfo(aspOrgInfo);
			else
				oi = null;

			return oi;
		}

		/// <summary>
		/// Converts a Qlm AspService License Info to our own LicenseInfo class.
		/// </summary>
		internal static LicenseInfo ConvertLicenseInfo(QlmAspService.LicenseInfo aspli)
		{
			LicenseInfo li = null;

			if (aspli != null)
			{
				li = new LicenseInfo();

				// Each ParseExact throws on text that does not match its format. The empty catch
				// then stops filling at that field, so later fields keep their defaults and the
				// partly filled object is still returned.
				try
				{
					li.ActivationDate = DateTime.ParseExact(aspli.activationDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture); //"yyyy-MM-dd HH:mm
					li.ActivationKey = aspli.avkey;
					// Maintenance renewal uses DATE_FORMAT, while activation, expiry and order
					// dates use RETURN_DATE_FORMAT.
					li.MaintenanceRenewalDate = DateTime.ParseExact(aspli.maintenanceRenewalDate, DATE_FORMAT, CultureInfo.InvariantCulture); //"yyyy-MM-dd HH:mm:ss"
					li.Company = aspli.userCompany;
					li.Country = aspli.country;
					li.ComputerKey = aspli.pckey;
					li.ComputerID = aspli.computerID;
					li.ComputerName = aspli.computerName;
					li.Duration = aspli.duration;
					li.Email = aspli.userEmail;
					li.ExpiryDate = DateTime.ParseExact(aspli.expiryDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture); //"yyyy-MM-dd HH:mm
					li.Features = aspli.features;
					li.FloatingLicenseLocation = aspli.floatingLicenseLocation;
					li.FullName = aspli.userFullName;
					// These enum casts are unchecked, so an integer the enum does not define is
					// stored as is rather than rejected.
					li.LicenseModel = (ELicenseModel)aspli.licenseModel;
					li.OrderID = aspli.orderID;
					li.ReceiptID = aspli.receiptID;
					li.ProductID = aspli.productID;
					li.MajorVersion = aspli.majorVersion;
					li.MinorVersion = aspli.minorVersion;
					li.NumLicenses = aspli.numLicenses;
					li.FloatingSeats = aspli.floatingSeats;
					li.UserData = aspli.userData;
					li.AffiliateID = aspli.affiliateID;
					li.UserID = aspli.userID;
					li.ComputerType = (EComputerType)aspli.computerType;
					li.OrderStatus = (EOrderStatus)aspli.orderStatus;
					li.Comment = aspli.comment;
					li.LegacyKey = aspli.legacyKey;
					li.GenericLicense = aspli.genericLicense;
					li.AvailableLicenses = aspli.availableLicenses;
					li.RevokedLicense = aspli.disabled;
					li.OrderDate = DateTime.ParseExact(aspli.orderDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture); //"yyyy-MM-dd HH:mm
					li.ActivationCount = aspli.activationCount;
					li.ProductProperties = aspli.productProperties;
					li.BundleID = aspli.bundleID;
					li.ProductName = aspli.productName;
					li.MaxReleaseCount = aspli.maxReleaseCount;
					li.MaxReleasePeriodInDays = aspli.maxReleasePeriodInDays;
					li.OrganizationID = aspli.organizationID;
				}
				catch
				{ }
			}

			return li;
		}

		/// <summary>
		/// Copies every field to the SOAP type, flattening OrganizationInfo to its ID.
		/// OrganizationInfo must not be null.
		/// </summary>
		private QlmAspService.QlmCustomerInfo ConvertQlmCustomerInfo(IQlmCustomerInfo ci)
		{
			QlmAspService.QlmCustomerInfo ci_ = new QlmAspService.QlmCustomerInfo();
			ci_.Address1 = ci.Address1;
			ci_.Address2 = ci.Address2;
			ci_.City = ci.City;
			ci_.Company = ci.Company;
			ci_.Country = ci.Country;
			ci_.CreatedByAffiliate = ci.CreatedByAffiliate;
			ci_.CreationDate = ci.CreationDate;
			ci_.CustomerID = ci.CustomerID;
			ci_.Email = ci.Email;
			ci_.Fax = ci.Fax;
			ci_.FullName = ci.FullName;
			ci_.IncludeInMailList = ci.IncludeInMailList;
			ci_.IpAddress = ci.IpAddress;
			ci_.LoginName = ci.LoginName;
			ci_.Mobile = ci.Mobile;
			ci_.ModifiedDate = ci.ModifiedDate;
			ci_.Notes = ci.Notes;
			ci_.OrganizationID = ci.OrganizationInfo.OrganizationID;
			ci_.Phone = ci.Phone;
			ci_.PrivacyConsent = ci.PrivacyConsent;
			ci_.PrivacyConsentLastUpdate = ci.PrivacyConsentLastUpdate;
			ci_.State = ci.State;
			ci_.TransientData = ci.TransientData;
			ci_.Zip = ci.Zip;
			ci_.UserData1 = ci.UserData1;
			ci_.ExternalID = ci.ExternalID;
			ci_.EmailDistributionList = ci.EmailDistributionList;
			return ci_;
		}

		/// <summary>
		/// Converts from internal IQlmOrganizationInfo to an externally used IQlmOrganizationInfo structure.
		/// </summary>
		/// <param name="oi">The organization information.</param>
		public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
		{
			QlmAspService.QlmOrganizationInfo oi_ = new QlmAspService.QlmOrganizationInfo();
			oi_.PrimaryContactID = oi.PrimaryContactID;
			oi_.SecondaryContactID = oi.SecondaryContactID;
			oi_.OrganizationName = oi.OrganizationName;
			oi_.OrganizationID = oi.OrganizationID;
			oi_.OrganizationNotes = oi.OrganizationNotes;
			oi_.AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses;
			oi_.UserGroupID = oi.UserGroupID;
			oi_.Domains = oi.Domains;
			return oi_;
		}

		/// <summary>
		/// Converts from internal QlmArguments to an externally used Arguments structure.
		/// </summary>
		/// <param name="qlmArguments">The QLM arguments to convert.</param>
		/// <returns>The converted object.</returns>
		public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
		{
			// The array is sized to the list's count, so an empty list gives an empty array, not
			// null.
			QlmAspService.QlmArguments xmlAspQlmArguments = new QlmAspService.QlmArguments();
			xmlAspQlmArguments.ArgumentList = new QlmAspService.QlmArgument[qlmArguments.ArgumentList.Count];
			for (var i = 0; i < qlmArguments.ArgumentList.Count; i++)
			{
				xmlAspQlmArguments.ArgumentList[i] = new QlmAspService.QlmArgument();
				xmlAspQlmArguments.ArgumentList[i].Name = qlmArguments.ArgumentList[i].Name;
				xmlAspQlmArguments.ArgumentList[i].Type = qlmArguments.ArgumentList[i].Type;
				// Every Value is sent as its string form, so each argument's Value must not be
				// null.
				xmlAspQlmArguments.ArgumentList[i].Value = qlmArguments.ArgumentList[i].Value.ToString();
			}

			return xmlAspQlmArguments;
		}

		/// <summary>
		/// Converts an ASP.NET structure to an internal usage structure.
		/// </summary>
		public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
		{
			IQlmOrganizationInfo oi_ = new QlmOrganizationInfo();
			oi_.PrimaryContactID = oi.PrimaryContactID;
			oi_.SecondaryContactID = oi.SecondaryContactID;
			oi_.OrganizationName = oi.OrganizationName;
			oi_.OrganizationID = oi.OrganizationID;
			oi_.OrganizationNotes = oi.OrganizationNotes;
			oi_.AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses;
			oi_.UserGroupID = oi.UserGroupID;
			oi_.Domains = oi.Domains;
			return oi_;
		}
	}
}
