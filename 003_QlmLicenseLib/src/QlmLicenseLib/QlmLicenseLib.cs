using System;
using System.Runtime.CompilerServices;

namespace QlmLicenseLib
{
	using System.Management;
	using System.Net;
	using System.Security.Cryptography;
	using System.Security.Principal;
	using QlmLicenseLib;

	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Add User

		/// <summary>
		/// Adds a new user to the server. This function is also used for updating a user if one already exists with the same email as an existing user. User already existing (updateIfExists set to false) is not treated as an error. (check response string for an error message). Consider using the function below instead.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="customerInfo">The customer info as defined in IQlmCustomerInfo</param>
		/// <param name="updateIfExists">Set to true if user information should be updated when another user already exists with the same email. If false the function returns false. The error string gets set.</param>
		/// <param name="response">The response or call status if the function failed</param>
		/// <returns>True on success</returns>
		public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
		{
			return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
		}

		/// <summary>
		/// Adds a new user to the server. This function is also used for updating a user if one already exists with the same email as an existing user. NOTE: This function does not create a user account, to create a user account use the function AddUserEx3 with a value of true for createUserAccount
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="customerInfo">The customer info as defined in IQlmCustomerInfo</param>
		/// <param name="updateIfExists">Set to true if user information should be updated when another user already exists with the same email. If false the function returns false. The error string gets set.</param>
		/// <param name="createUserAccount">Set to true to create a user account</param>
		/// <param name="response">The response or call status if the function failed</param>
		/// <returns>True on success</returns>
		public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
		{
			var ret = false;
			
			response = string.Empty;
			ResetServiceSession();
			SetServiceUrl(webServiceUrl);
			try
			{
				string key;
				QlmCustomerInfo info;

				key = wsUtils.EncryptRC2_IV8(customerInfo.Email, wsUtils.SecretKey, encryptionEncoding);

				if (QlmWebServiceUtils.IsServiceSoapExt(webServiceUrl))
				{
					info = QlmCustomerUtils.IQlmCustomerInfo2QlmCustomerInfo(customerInfo);
					info.Email = key;

					response = AddUserEx3SoapExt(QlmWebServiceUtils.GetWebServiceSoapExt2(webServiceUrl), info, updateIfExists, createUserAccount);
				}
				else
				{
					//Note: email must be encrypted using the secret key
					QlmAspService.QlmCustomerInfo casws;
					casws = QlmCustomerUtils.QlmCustomerInfo2QlmCustomerInfoWS(customerInfo);
					casws.Email = key;

					var ws = QlmWebServiceUtils.GetWebService(webServiceUrl, enableSoapExtension);
					try
					{
						response = ws.AddUserEx3Async(QlmWebServiceUtils.soapExtension, casws, updateIfExists, createUserAccount).Result.response;
					}
					catch (AggregateException err)
					{
						if (err.HResult == -2146233088)
						{
							response = ws.AddUserEx2Async(QlmWebServiceUtils.soapExtension, customerInfo.UserName, key,
								customerInfo.WorkPhone, customerInfo.Fax, customerInfo.CellPhone, customerInfo.Company,
								customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
								customerInfo.Zip, customerInfo.Country, customerInfo.IPAddress, customerInfo.Notes,
								customerInfo.IncludeInMailList, customerInfo.AffiliateID, updateIfExists, customerInfo.PrivacyConsent).Result.response;
						}
					}
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}

			// check response
			try
			{
				string s;
				s = string.Empty;

				if (QlmWebServiceUtils.IsCallHeader(customerInfo, response, ref s))
				{
					ret = true;
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}

			return ret;
		}

		#endregion

		#region Update User

		/// <summary>
		/// Updates an existing user. Consider using UpdateUserEx below.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="previousEmail">The user email, the user whose email needs to be updated.</param>
		/// <param name="customerName">The new user name (login name), which must be also unique. It can be the same user name.</param>
		/// <param name="customerEmail">The new email which must be unique. It can be the same email.</param>
		/// <param name="customerPhone">The user phone. Use empty string to retain original value</param>
		/// <param name="customerFax">The user fax number. Use empty string to retain original value</param>
		/// <param name="customerMobile">The user mobile number. Use empty string to retain original value</param>
		/// <param name="customerCompany">The user comapny name. Use empty string to retain original value</param>
		/// <param name="customerAddress1">The user street name. Use empty string to retain original value</param>
		/// <param name="customerAddress2">The user suite number. Use empty string to retain original value</param>
		/// <param name="customerCity">The user city. Use empty string to retain original value</param>
		/// <param name="customerState">The user state. Use empty string to retain original value</param>
		/// <param name="customerZip">The user zip code. Use empty string to retain original value</param>
		/// <param name="customerCountry">The user country. Use empty string to retain original value</param>
		/// <param name="customerIP">The user registered IP Address. Use empty string to retain original value</param>
		/// <param name="customerNotes">The user notes or comments. Use empty string to retain original value</param>
		/// <param name="includeInMailList">True if the user should receive email updates. False if the user should be removed from the mail list</param>
		/// <param name="response">The response or call status if the function failed</param>
		public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax,
			string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip,
			string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
		{
			UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1,
					customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
		}

		/// <summary>
		/// Updates an existing user.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="previousEmail">The user email, the user whose information needs to be updated. The email is case insensitive</param>
		/// <param name="customerName">The new user name(login name), which must be also unique. It can be the same user name.</param>
		/// <param name="customerEmail">The new email which must be unique. It can be the same email.</param>
		/// <param name="customerPhone">The user phone. Use empty string to retain original value</param>
		/// <param name="customerFax">The user fax number. Use empty string to retain original value</param>
		/// <param name="customerMobile">The user mobile number. Use empty string to retain original value</param>
		/// <param name="customerCompany">The user comapny name. Use empty string to retain original value</param>
		/// <param name="customerAddress1">The user street name. Use empty string to retain original value</param>
		/// <param name="customerAddress2">The user suite number. Use empty string to retain original value</param>
		/// <param name="customerCity">The user city. Use empty string to retain original value</param>
		/// <param name="customerState">The user state. Use empty string to retain original value</param>
		/// <param name="customerZip">The user zip code. Use empty string to retain original value</param>
		/// <param name="customerCountry">The user country. Use empty string to retain original value</param>
		/// <param name="customerIP">The user registered IP Address. Use empty string to retain original value</param>
		/// <param name="customerNotes">The user notes or comments. Use empty string to retain the original value</param>
		/// <param name="includeInMailList">True if the user should receive email updates. False if the user should be removed from the mail list</param>
		/// <param name="affiliateID">The new affiliate Id. To not change the user's affiliate id, use an empty string or xxx (to represent no affiliate id). Or use the original affiliate id</param>
		/// <param name="response">The response or call status if the function failed</param>
		public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail, 
			string customerPhone, string customerFax, string customerMobile, string customerCompany, 
			string customerAddress1, string customerAddress2, string customerCity, string customerState, 
			string customerZip, string customerCountry, string customerIP, string customerNotes, 
			bool includeInMailList, string affiliateID,
			out string response)
		{
			UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, 
					customerPhone, customerFax, customerMobile, customerCompany, 
					customerAddress1, customerAddress2, customerCity, customerState, 
					customerZip, customerCountry, customerIP, customerNotes, 
					includeInMailList, affiliateID, false, out response);
		}

		/// <summary>
		/// Updates an existing user.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="previousEmail">The user email, the user whose information needs to be updated. The email is case insensitive</param>
		/// <param name="customerName">The new user name(login name), which must be also unique. It can be the same user name.</param>
		/// <param name="customerEmail">The new email which must be unique. It can be the same email.</param>
		/// <param name="customerPhone">The user phone. Use empty string to retain original value</param>
		/// <param name="customerFax">The user fax number. Use empty string to retain original value</param>
		/// <param name="customerMobile">The user mobile number. Use empty string to retain original value</param>
		/// <param name="customerCompany">The user comapny name. Use empty string to retain original value</param>
		/// <param name="customerAddress1">The user street name. Use empty string to retain original value</param>
		/// <param name="customerAddress2">The user suite number. Use empty string to retain original value</param>
		/// <param name="customerCity">The user city. Use empty string to retain original value</param>
		/// <param name="customerState">The user state. Use empty string to retain original value</param>
		/// <param name="customerZip">The user zip code. Use empty string to retain original value</param>
		/// <param name="customerCountry">The user country. Use empty string to retain original value</param>
		/// <param name="customerIP">The user registered IP Address. Use empty string to retain original value</param>
		/// <param name="customerNotes">The user notes or comments. Use empty string to retain original value</param>
		/// <param name="includeInMailList">True if the user should receive email updates. False if the user should be removed from the mail list</param>
		/// <param name="affiliateID">The new affiliate Id. To not change the user's affiliate id, use an empty string or xxx (to represent no affiliate id). Or use the original affiliate id</param>	
		/// <param name="privacyConsent">Set to true if the user has consented for his/htre personal data to be accessed</param>	
		/// <param name="response">The response or call status if the function failed</param>
		public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail,
			string customerPhone, string customerFax, string customerMobile, string customerCompany,
			string customerAddress1, string customerAddress2, string customerCity, string customerState,
			string customerZip, string customerCountry, string customerIP, string customerNotes,
			bool includeInMailList, string affiliateID, bool privacyConsent, out string response)
		{
			response = string.Empty;
			ResetServiceSession();
			SetServiceUrl(webServiceUrl);
			try
			{
				string key;
				key = wsUtils.EncryptRC2_IV8(previousEmail, wsUtils.SecretKey, encryptionEncoding);

				if (QlmWebServiceUtils.IsServiceSoapExt(webServiceUrl))
				{
					response = UpdateUserEx2SoapExt(QlmWebServiceUtils.GetWebServiceSoapExt2(webServiceUrl), key, customerName, customerEmail,
						customerPhone, customerFax, customerMobile, customerCompany,
						customerAddress1, customerAddress2, customerCity, customerState,
						customerZip, customerCountry, customerIP, customerNotes,
						includeInMailList, affiliateID, privacyConsent);
				}
				else
				{
					var ws = QlmWebServiceUtils.GetWebService(webServiceUrl, enableSoapExtension);

					//Note: email must be encrypted using the secret key
					response = ws.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, key, customerName, customerEmail,
							customerPhone, customerFax, customerMobile, customerCompany,
							customerAddress1, customerAddress2, customerCity, customerState,
							customerZip, customerCountry, customerIP, customerNotes,
							includeInMailList, affiliateID, privacyConsent).GetAwaiter().GetResult().response;
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}
		}

		/// <summary>
		/// Updates an existing user.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="previousEmail">The user email, the user whose information needs to be updated. The email is case insensitive</param>
		/// <param name="customerInfo">The new user info, all fields needs to be filled. None can be empty - except for the password. The customer info needs to be initialized properly with all the values that needs to be updated. (So older values should be copied over instead of being empty). If the password is empty, it's value is retained.</param>
		/// <param name="response">The response or call status if the function failed</param>
		public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
		{
			response = string.Empty;
			ResetServiceSession();
			SetServiceUrl(webServiceUrl);
			try
			{
				string key;

				key = wsUtils.EncryptRC2_IV8(previousEmail, wsUtils.SecretKey, encryptionEncoding);

				if (QlmWebServiceUtils.IsServiceSoapExt(webServiceUrl))
				{
					response = UpdateUserEx3SoapExt(QlmWebServiceUtils.GetWebServiceSoapExt2(webServiceUrl), key, customerInfo.UserName, customerInfo.Email,
						customerInfo.WorkPhone, customerInfo.Fax, customerInfo.CellPhone, customerInfo.Company,
						customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
						customerInfo.Zip, customerInfo.Country, customerInfo.IPAddress, customerInfo.Notes,
						customerInfo.IncludeInMailList, customerInfo.AffiliateID, customerInfo.PrivacyConsent,
						QlmUserInfo.UpdateOptions2String(customerInfo.UpdateOptions));
				}
				else
				{
					var ws = QlmWebServiceUtils.GetWebService(webServiceUrl, enableSoapExtension);
					try
					{
						response = ws.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension, key, customerInfo.UserName, customerInfo.Email,
							customerInfo.WorkPhone, customerInfo.Fax, customerInfo.CellPhone, customerInfo.Company,
							customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
							customerInfo.Zip, customerInfo.Country, customerInfo.IPAddress, customerInfo.Notes,
							customerInfo.IncludeInMailList, customerInfo.AffiliateID, customerInfo.PrivacyConsent,
							QlmUserInfo.UpdateOptions2String(customerInfo.UpdateOptions)).Result.response;
					}
					catch (AggregateException err)
					{
						if (err.HResult == -2146233088)
						{
							response = ws.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, key, customerInfo.UserName, customerInfo.Email,
								customerInfo.WorkPhone, customerInfo.Fax, customerInfo.CellPhone, customerInfo.Company,
								customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
								customerInfo.Zip, customerInfo.Country, customerInfo.IPAddress, customerInfo.Notes,
								customerInfo.IncludeInMailList, customerInfo.AffiliateID, customerInfo.PrivacyConsent).Result.response;
						}
					}
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}
		}

		#endregion

		#region Organizations

		/// <summary>
		/// Add a new organization.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="orgInfo">The organization information.</param>
		/// <param name="response">The response or call status if the function failed</param>
		/// <returns>True on success</returns>
		public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			var ret = false;

			response = string.Empty;
			ResetServiceSession();
			SetOrganizationServiceUrl(webServiceUrl);
			try
			{
				string key;
				QlmOrganizationInfo info;

				QlmAspService.QlmOrganizationInfo casws;
				casws = QlmCustomerUtils.QlmOrganizationInfoIQlmOrganizationInfo2QlmOrganizationInfoWS(orgInfo);
				key = wsUtils.EncryptRC2_IV8(orgInfo.Password, wsUtils.Encryption.SecretKey, encryptionEncoding);
				casws.Password = key;

				if (QlmWebServiceUtils.IsServiceSoapExt(webServiceUrl))
				{
					info = QlmCustomerUtils.OrgInfo2QlmOrgInfo(orgInfo);
					info.Password = key;

					response = AddOrganizationSoapExt(QlmWebServiceUtils.GetWebServiceSoapExt2(webServiceUrl), info);
				}
				else
				{
					var ws = QlmWebServiceUtils.GetWebService(webServiceUrl, enableSoapExtension);

					response = ws.AddOrganizationInfoAsync(QlmWebServiceUtils.soapExtension, casws).Result.response;
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}

			try
			{
				string s;
				s = string.Empty;
				ILicenseInfo lic;

				lic = new LicenseInfo();
				if (QlmWebServiceUtils.IsCallHeader(response, out lic, ref s))
				{
					if (lic.KeyID != -1)
					{
						QlmAppSettings.SetNewDatabaseEntryCreated(orgInfo, lic.KeyID);
					}
					ret = true;
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}
			return ret;
		}

		/// <summary>
		/// Update the organization.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL</param>
		/// <param name="orgInfo">The organization information.</param>
		/// <param name="response">The response or call status if the function failed</param>
		/// <returns>True on success</returns>
		public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			var ret = false;

			response = string.Empty;
			ResetServiceSession();
			SetOrganizationServiceUrl(webServiceUrl);
			try
			{
				string key;
				QlmOrganizationInfo info;

				QlmAspService.QlmOrganizationInfo casws;
				casws = QlmCustomerUtils.QlmOrganizationInfoIQlmOrganizationInfo2QlmOrganizationInfoWS(orgInfo);
				key = wsUtils.EncryptRC2_IV8(orgInfo.Password, wsUtils.Encryption.SecretKey, encryptionEncoding);
				casws.Password = key;

				if (QlmWebServiceUtils.IsServiceSoapExt(webServiceUrl))
				{
					info = QlmCustomerUtils.OrgInfo2QlmOrgInfo(orgInfo);
					info.Password = key;
					response = UpdateOrganizationSoapExt(QlmWebServiceUtils.GetWebServiceSoapExt2(webServiceUrl), info);
				}
				else
				{
					var ws = QlmWebServiceUtils.GetWebService(webServiceUrl, enableSoapExtension);

					response = ws.UpdateOrganizationInfoAsync(QlmWebServiceUtils.soapExtension, casws).Result.response;
				}

			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}

			// check response
			try
			{
				string s;
				s = string.Empty;
				ILicenseInfo lic;

				lic = new LicenseInfo();
				if (QlmWebServiceUtils.IsCallHeader(response, out lic, ref s))
				{
					ret = true;
				}
			}
			catch (WebException e)
			{
				response = QlmErrorHandler.Instance.WebExceptionStatus(e, webServiceUrl);
			}
			return ret;
		}
		#endregion
	}
}
