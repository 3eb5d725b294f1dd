/*
 * Sends customer updates and organization create, update, delete and lookup requests to a
 * licensing web service, and converts between the library's info types and the ASP.NET service's
 * generated types. Each URL goes one of two ways: a WCF SOAP path through the Soap* helpers with a
 * binding URI, or an ASP.NET proxy path. Each request logs the runtime version, encrypts an
 * identifying string (the previous email or the organization name) with a key held by wsUtils,
 * sends it, and turns a WebException into a formatted response string. The organization add,
 * update and delete methods then pass the response to HandleLicenseResponse to decide their
 * boolean result. The Convert* helpers are field-by-field copies used to build payloads and read
 * results.
 */
using System;
using System.Data;
using System.Globalization;
using System.Management;
using System.Text;
using System.Net;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Web;
using System.Web.Caching;
using System.Web.Services.Protocols;
using QlmLicenseLib;
using QlmLicenseLib.QlmAspService;
using Microsoft.Win32;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// The key is built from previousEmail, not from customerInfo.Email; the current email
		/// travels as an ordinary field beside it. The outcome is reported only through response,
		/// which stays empty if the URL matches neither protocol check.
		/// </summary>
		public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
		{
			response = string.Empty;

			LogDotNetVersion();

			LogWebServiceUrl(webServiceUrl);

			try
			{
				// Customer updates encrypt with wsUtils.SecretKey, while the organization methods
				// below use wsUtils.RijndaelSecretKey.
				var key = LicenseUtils.Encrypt(wsUtils, previousEmail, wsUtils.SecretKey, encryptionEncoding);

				// The WCF check runs first, so a URL that would satisfy both checks takes the SOAP
				// path.
				if (IsWcfSoapProtocol(webServiceUrl))
				{
					/// SOAP web service

					response = SoapUpdateUserEx3(
					  GetGenericWcfSoapBindingUri(webServiceUrl)
					, key
					, customerInfo.FullName
					, customerInfo.Email
					, customerInfo.Phone
					, customerInfo.Fax
					, customerInfo.Mobile
					, customerInfo.Company
					, customerInfo.Address1
					, customerInfo.Address2
					, customerInfo.City
					, customerInfo.State
					, customerInfo.ZipCode
					, customerInfo.Country
					, customerInfo.IncludeInMailList
					, customerInfo.Notes
					, customerInfo.Language
					, customerInfo.AffiliateID
					, customerInfo.ResellerID
					, customerInfo.Organization.ID);
				}
				else if (IsAspWebService(webServiceUrl))
				{
					/// Asp.NET service

					var svc = GetAspWebServiceProxy(webServiceUrl, Proxy, enableSoapExtension);

					// The URL is replaced by the proxy's Url so that the catch below formats its
					// error with the address actually called.
					webServiceUrl = svc.Url;

					try
					{
						// customerInfo.Organization is dereferenced here and in the SOAP branch,
						// so a null organization throws NullReferenceException, which the
						// WebException handler does not catch. The Ex2 fallback sends the same
						// fields but drops the organization ID.
						response = svc.UpdateUserEx3(
							key
							, customerInfo.FullName
							, customerInfo.Email
							, customerInfo.Phone
							, customerInfo.Fax
							, customerInfo.Mobile
							, customerInfo.Company
							, customerInfo.Address1
							, customerInfo.Address2
							, customerInfo.City
							, customerInfo.State
							, customerInfo.ZipCode
							, customerInfo.Country
							, customerInfo.IncludeInMailList
							, customerInfo.Notes
							, customerInfo.Language
							, customerInfo.AffiliateID
							, customerInfo.ResellerID
							, customerInfo.Organization.ID);
					}
					catch (SoapException)
					{
						/// Some soap implementations will throw a SoapException when calling a method that is not part of the webservice.
						/// Attempt calling the older UpdateUserEx2 method.

						response = svc.UpdateUserEx2(
							  key
							  , customerInfo.FullName
							  , customerInfo.Email
							  , customerInfo.Phone
							  , customerInfo.Fax
							  , customerInfo.Mobile
							  , customerInfo.Company
							  , customerInfo.Address1
							  , customerInfo.Address2
							  , customerInfo.City
							  , customerInfo.State
							  , customerInfo.ZipCode
							  , customerInfo.Country
							  , customerInfo.IncludeInMailList
							  , customerInfo.Notes
							  , customerInfo.Language
							  , customerInfo.AffiliateID
							  , customerInfo.ResellerID);
					}
				}
			}
			catch (WebException ex)
			{
				// Only WebException is handled; a SoapException thrown by the Ex2 fallback, or any
				// other exception, reaches the caller.
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}
		}

		/// <summary>
		/// Returns true only when HandleLicenseResponse accepts the reply; on success the caller's
		/// orgInfo.ID may be overwritten with the ID the server reports.
		/// </summary>
		public Boolean AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			response = string.Empty;

			LogDotNetVersion();

			CheckWebServiceUrl(webServiceUrl);

			var success = false;

			try
			{
				// aspOrgInfo is sent only on the ASP.NET path; the SOAP path builds its own
				// QlmOrganizationInfo from orgInfo below.
				QlmLicenseLib.QlmAspService.QlmOrganizationInfo aspOrgInfo = ConvertQlmOrganizationInfo(orgInfo);

				string key;

				// The encrypted name replaces the plain name in the outgoing payloads.
				key = LicenseUtils.Encrypt(wsUtils, orgInfo.Name, wsUtils.RijndaelSecretKey, encryptionEncoding);

				aspOrgInfo.Name = key;

				if (IsWcfSoapProtocol(webServiceUrl))
				{
					/// SOAP web service

					QlmOrganizationInfo soapOrgInfo = new QlmOrganizationInfo(orgInfo);

					soapOrgInfo.Name = key;

					response = SoapAddOrganization(GetGenericWcfSoapBindingUri(webServiceUrl), soapOrgInfo);
				}
				else if (IsAspWebService(webServiceUrl))
				{
					/// Asp.NET service

					QlmLicenseLib.QlmAspService.QlmService svc = GetAspWebServiceProxy(webServiceUrl, Proxy, enableSoapExtension);

					webServiceUrl = svc.Url;

					response = svc.AddOrganization(aspOrgInfo);
				}
			}
			catch (WebException ex)
			{
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			// The response is parsed whether it came from the service, from
			// FormatUnhandledResponse, or is still empty because neither protocol matched; success
			// becomes true only if HandleLicenseResponse returns true.
			try
			{
				string responseSerial = string.Empty;
				// These are ref scratch values for HandleLicenseResponse; only OrganizationID is
				// read from them afterwards, and responseSerial is never used.
				ILicenseInfo aspLicenseInfo = new LicenseInfo();

				if (HandleLicenseResponse(response, ref aspLicenseInfo, ref responseSerial))
				{
					// -1 leaves the caller's ID untouched; a parsed OrganizationID of 42 sets
					// orgInfo.ID to 42.
					if (aspLicenseInfo.OrganizationID != -1)
					{
						orgInfo.ID = aspLicenseInfo.OrganizationID;
					}

					success = true;
				}
			}
			catch (WebException ex)
			{
				// A WebException raised while handling the reply replaces response with formatted
				// error text, and success stays false.
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			return success;
		}

		/// <summary>
		/// Same flow as AddOrganization, but the parsed license info is discarded and only the
		/// boolean result is returned.
		/// </summary>
		public Boolean UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			response = string.Empty;

			LogDotNetVersion();

			CheckWebServiceUrl(webServiceUrl);

			var success = false;

			try
			{
				QlmLicenseLib.QlmAspService.QlmOrganizationInfo aspOrgInfo = ConvertQlmOrganizationInfo(orgInfo);

				string key;

				// The organization is identified by its encrypted name together with the ID copied
				// by ConvertQlmOrganizationInfo.
				key = LicenseUtils.Encrypt(wsUtils, orgInfo.Name, wsUtils.RijndaelSecretKey, encryptionEncoding);

				aspOrgInfo.Name = key;

				if (IsWcfSoapProtocol(webServiceUrl))
				{
					/// SOAP web service

					QlmOrganizationInfo soapOrgInfo = new QlmOrganizationInfo(orgInfo);

					soapOrgInfo.Name = key;

					response = SoapUpdateOrganization(GetGenericWcfSoapBindingUri(webServiceUrl), soapOrgInfo);
				}
				else if (IsAspWebService(webServiceUrl))
				{
					/// Asp.NET service

					QlmLicenseLib.QlmAspService.QlmService svc = GetAspWebServiceProxy(webServiceUrl, Proxy, enableSoapExtension);

					webServiceUrl = svc.Url;

					response = svc.UpdateOrganization(aspOrgInfo);
				}
			}
			catch (WebException ex)
			{
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			try
			{
				string responseSerial = string.Empty;
				ILicenseInfo aspLicenseInfo = new LicenseInfo();

				if (HandleLicenseResponse(response, ref aspLicenseInfo, ref responseSerial))
				{
					success = true;
				}
			}
			catch (WebException ex)
			{
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			return success;
		}

		/// <summary>
		/// Same flow as UpdateOrganization; the whole organization record, with its name encrypted,
		/// is sent rather than the ID alone.
		/// </summary>
		public Boolean DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
		{
			response = string.Empty;

			LogDotNetVersion();

			CheckWebServiceUrl(webServiceUrl);

			var success = false;

			try
			{
				QlmLicenseLib.QlmAspService.QlmOrganizationInfo aspOrgInfo = ConvertQlmOrganizationInfo(orgInfo);

				string key;

				key = LicenseUtils.Encrypt(wsUtils, orgInfo.Name, wsUtils.RijndaelSecretKey, encryptionEncoding);

				aspOrgInfo.Name = key;

				if (IsWcfSoapProtocol(webServiceUrl))
				{
					/// SOAP web service

					QlmOrganizationInfo soapOrgInfo = new QlmOrganizationInfo(orgInfo);

					soapOrgInfo.Name = key;

					response = SoapDeleteOrganization(GetGenericWcfSoapBindingUri(webServiceUrl), soapOrgInfo);
				}
				else if (IsAspWebService(webServiceUrl))
				{
					/// Asp.NET service

					QlmLicenseLib.QlmAspService.QlmService svc = GetAspWebServiceProxy(webServiceUrl, Proxy, enableSoapExtension);

					webServiceUrl = svc.Url;

					response = svc.DeleteOrganization(aspOrgInfo);
				}
			}
			catch (WebException ex)
			{
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			try
			{
				string responseSerial = string.Empty;
				ILicenseInfo aspLicenseInfo = new LicenseInfo();

				if (HandleLicenseResponse(response, ref aspLicenseInfo, ref responseSerial))
				{
					success = true;
				}
			}
			catch (WebException ex)
			{
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			return success;
		}

		/// <summary>
		/// Looks an organization up by ID and encrypted name. It returns null when the ASP.NET call
		/// throws a WebException, when it returns null, or when the URL matches neither protocol.
		/// </summary>
		public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
		{
			string response = string.Empty;

			QlmLicenseLib.QlmAspService.QlmOrganizationInfo aspOrgInfo = null;

			LogDotNetVersion();

			CheckWebServiceUrl(webServiceUrl);

			string key = string.Empty;

			// orgInfo only carries orgName into the encryption call; it is reassigned before
			// returning.
			IQlmOrganizationInfo orgInfo = new QlmOrganizationInfo();

			try
			{
				orgInfo.ID = orgID;
				orgInfo.Name = orgName;

				key = LicenseUtils.Encrypt(wsUtils, orgInfo.Name, wsUtils.RijndaelSecretKey, encryptionEncoding);

				// The SOAP result is returned directly from inside the try, so a WebException
				// thrown there still falls into the catch and leads to a null return.
				if (IsWcfSoapProtocol(webServiceUrl))
				{
					/// SOAP web service

					return new QlmOrganizationInfo(SoapGetOrganization(GetGenericWcfSoapBindingUri(webServiceUrl), orgID, key));
				}
				else if (IsAspWebService(webServiceUrl))
				{
					/// Asp.NET service

					QlmLicenseLib.QlmAspService.QlmService svc = GetAspWebServiceProxy(webServiceUrl, Proxy, enableSoapExtension);

					webServiceUrl = svc.Url;

					// The service's text reply goes into the local response, which this method
					// does not return.
					aspOrgInfo = svc.GetOrganization(orgID, key, out response);
				}
			}
			catch (WebException ex)
			{
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}

			// A missing result gives null rather than an empty organization object.
			if (aspOrgInfo != null)
			{
				orgInfo = new QlmOrganizationInfo(aspOrgInfo);
			}
			else
			{
				orgInfo = null;
			}

			return orgInfo;
		}

		/// <summary>
		/// A null input gives null. Dates are parsed with ParseExact in the invariant culture.
		/// ActivationDate, ExpirationDate and UpdateDate share one format string, and
		/// ClientDateTime uses another.
		/// </summary>
		internal static LicenseInfo ConvertAspLicenseInfo(QlmLicenseLib.QlmAspService.LicenseInfo aspLicInfo)
		{
			if (aspLicInfo == null)
			{
				return null;
			}

			LicenseInfo licInfo = new LicenseInfo();

			// The empty catch stops copying at the first failing field and returns the partly
			// filled object. For example, if ActivationDate does not match its format, every later
			// field keeps its LicenseInfo default.
			try
			{
				licInfo.ActivationDate = DateTime.ParseExact(aspLicInfo.ActivationDate, StringResources.GetString(89396), CultureInfo.InvariantCulture);
				licInfo.ComputerID = aspLicInfo.ComputerID;
				licInfo.ClientDateTime = DateTime.ParseExact(aspLicInfo.ClientDateTime, StringResources.GetString(89288), CultureInfo.InvariantCulture);
				licInfo.ComputerName = aspLicInfo.ComputerName;
				licInfo.CustomerEmail = aspLicInfo.CustomerEmail;
				licInfo.CustomerName = aspLicInfo.CustomerName;
				licInfo.CustomerNumber = aspLicInfo.CustomerNumber;
				licInfo.DayTrialPeriod = aspLicInfo.DayTrialPeriod;
				licInfo.Duration = aspLicInfo.Duration;
				licInfo.Feature = aspLicInfo.Feature;
				licInfo.ExpirationDate = DateTime.ParseExact(aspLicInfo.ExpirationDate, StringResources.GetString(89396), CultureInfo.InvariantCulture);
				licInfo.IsMajorUpgrade = aspLicInfo.IsMajorUpgrade;
				licInfo.LicenseCode = aspLicInfo.LicenseCode;
				licInfo.LicenseID = aspLicInfo.LicenseID;
				// The enum casts carry the numeric value across unchanged; a number with no
				// matching enum member is not rejected by the cast.
				licInfo.LicenseModel = (ELicenseModel)aspLicInfo.LicenseModel;
				licInfo.Locale = aspLicInfo.Locale;
				licInfo.MachineCodeLicenseCode = aspLicInfo.MachineCodeLicenseCode;
				licInfo.MachineCodes = aspLicInfo.MachineCodes;
				licInfo.MaxMachineCode = aspLicInfo.MaxMachineCode;
				licInfo.MaxMachineFeatureUsageCount = aspLicInfo.MaxMachineFeatureUsageCount;
				licInfo.MaxSimultaneousLogins = aspLicInfo.MaxSimultaneousLogins;
				licInfo.MaxUsageCount = aspLicInfo.MaxUsageCount;
				licInfo.OrderNumber = aspLicInfo.OrderNumber;
				licInfo.ParentLicenseID = aspLicInfo.ParentLicenseID;
				licInfo.Price = aspLicInfo.Price;
				licInfo.ComputerType = (EComputerType)aspLicInfo.ComputerType;
				licInfo.OrderStatus = (EOrderStatus)aspLicInfo.OrderStatus;
				licInfo.ProductID = aspLicInfo.ProductID;
				licInfo.ProductVersion = aspLicInfo.ProductVersion;
				licInfo.Reference = aspLicInfo.Reference;
				licInfo.ReplacePreviousLicense = aspLicInfo.ReplacePreviousLicense;
				licInfo.SubscriptionNumber = aspLicInfo.SubscriptionNumber;
				licInfo.UpdateDate = DateTime.ParseExact(aspLicInfo.UpdateDate, StringResources.GetString(89396), CultureInfo.InvariantCulture);
				licInfo.TargetMachineCode = aspLicInfo.TargetMachineCode;
				licInfo.UpgradeURL = aspLicInfo.UpgradeURL;
				licInfo.UsageCount = aspLicInfo.UsageCount;
				licInfo.UserVariables = aspLicInfo.UserVariables;
				licInfo.LicenseValidationCode = aspLicInfo.LicenseValidationCode;
				licInfo.MaxOfflineActivationsCount = aspLicInfo.MaxOfflineActivationsCount;
				licInfo.IsMachineCodeNodeLocked = aspLicInfo.IsMachineCodeNodeLocked;
			}
			catch
			{
			}

			return licInfo;
		}

		/// <summary>
		/// Used by UpdateUserEx4 to build the ASP.NET payload; Organization.ID is dereferenced, so
		/// customerInfo.Organization must not be null.
		/// </summary>
		private QlmLicenseLib.QlmAspService.QlmCustomerInfo ConvertCustomerInfo(IQlmCustomerInfo customerInfo)
		{
			QlmLicenseLib.QlmAspService.QlmCustomerInfo aspCusInfo = new QlmLicenseLib.QlmAspService.QlmCustomerInfo();

			aspCusInfo.Address1 = customerInfo.Address1;
			aspCusInfo.Address2 = customerInfo.Address2;
			aspCusInfo.City = customerInfo.City;
			aspCusInfo.Company = customerInfo.Company;
			aspCusInfo.Country = customerInfo.Country;
			aspCusInfo.AffiliateID = customerInfo.AffiliateID;
			aspCusInfo.CreationDate = customerInfo.CreationDate;
			aspCusInfo.CustomerID = customerInfo.CustomerID;
			aspCusInfo.Email = customerInfo.Email;
			aspCusInfo.Fax = customerInfo.Fax;
			aspCusInfo.FullName = customerInfo.FullName;
			aspCusInfo.Language = customerInfo.Language;
			aspCusInfo.IncludeInMailList = customerInfo.IncludeInMailList;
			aspCusInfo.LoginName = customerInfo.LoginName;
			aspCusInfo.Mobile = customerInfo.Mobile;
			aspCusInfo.LastModifiedDate = customerInfo.LastModifiedDate;
			aspCusInfo.Notes = customerInfo.Notes;
			aspCusInfo.OrganizationID = customerInfo.Organization.ID;
			aspCusInfo.Phone = customerInfo.Phone;
			aspCusInfo.ResellerID = customerInfo.ResellerID;
			aspCusInfo.SalesRep = customerInfo.SalesRep;
			aspCusInfo.State = customerInfo.State;
			aspCusInfo.Title = customerInfo.Title;
			aspCusInfo.ZipCode = customerInfo.ZipCode;
			aspCusInfo.UserData1 = customerInfo.UserData1;
			aspCusInfo.ExternalID = customerInfo.ExternalID;
			aspCusInfo.EmailDistributionList = customerInfo.EmailDistributionList;

			return aspCusInfo;
		}

		/// <summary>
		/// Copies the name as given; AddOrganization, UpdateOrganization and DeleteOrganization
		/// overwrite Name with the encrypted key after calling this.
		/// </summary>
		public static QlmLicenseLib.QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
		{
			QlmLicenseLib.QlmAspService.QlmOrganizationInfo aspOrgInfo = new QlmLicenseLib.QlmAspService.QlmOrganizationInfo();
			aspOrgInfo.PrimaryContactID = oi.PrimaryContactID;
			aspOrgInfo.SecondaryContactID = oi.SecondaryContactID;
			aspOrgInfo.Name = oi.Name;
			aspOrgInfo.ID = oi.ID;
			aspOrgInfo.Notes = oi.Notes;
			aspOrgInfo.AllowAcquireLicenses = oi.AllowAcquireLicenses;
			aspOrgInfo.UserGroupID = oi.UserGroupID;
			aspOrgInfo.Domains = oi.Domains;

			return aspOrgInfo;
		}

		/// <summary>
		/// The target array is sized to Items.Count, so an empty list yields a zero-length array,
		/// and each Value is turned into text with Convert.ToString; for example, an integer Value
		/// of 5 becomes "5".
		/// </summary>
		public static QlmLicenseLib.QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
		{
			QlmLicenseLib.QlmAspService.QlmArguments aspArgs = new QlmLicenseLib.QlmAspService.QlmArguments();

			aspArgs.Items = new QlmLicenseLib.QlmAspService.QlmArgument[qlmArguments.Items.Count];

			for (int i = 0; i < qlmArguments.Items.Count; i++)
			{
				QlmLicenseLib.QlmAspService.QlmArgument aspArg = new QlmLicenseLib.QlmAspService.QlmArgument();
				aspArg.ExpressionTerm = qlmArguments.Items[i].ExpressionTerm;
				aspArg.Expression = qlmArguments.Items[i].Expression;
				aspArg.Value = Convert.ToString(qlmArguments.Items[i].Value);

				aspArgs.Items[i] = aspArg;
			}

			return aspArgs;
		}

		/// <summary>
		/// Reverse mapping of ConvertQlmOrganizationInfo; Name is copied as received, with no
		/// decryption step.
		/// </summary>
		public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmLicenseLib.QlmAspService.QlmOrganizationInfo oi)
		{
			IQlmOrganizationInfo orgInfo = new QlmOrganizationInfo();
			orgInfo.PrimaryContactID = oi.PrimaryContactID;
			orgInfo.SecondaryContactID = oi.SecondaryContactID;
			orgInfo.Name = oi.Name;
			orgInfo.ID = oi.ID;
			orgInfo.Notes = oi.Notes;
			orgInfo.AllowAcquireLicenses = oi.AllowAcquireLicenses;
			orgInfo.UserGroupID = oi.UserGroupID;
			orgInfo.Domains = oi.Domains;

			return orgInfo;
		}

		/// <summary>
		/// Sends the whole customer record as one object instead of separate fields. It falls back
		/// to UpdateUserEx2 on a SoapException from the ASP.NET proxy.
		/// </summary>
		public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
		{
			response = string.Empty;

			LogDotNetVersion();

			LogWebServiceUrl(webServiceUrl);

			try
			{
				var key = LicenseUtils.Encrypt(wsUtils, previousEmail, wsUtils.SecretKey, encryptionEncoding);

				// The conversion runs before the protocol check, so on either path a customer with
				// a null Organization throws here.
				QlmLicenseLib.QlmAspService.QlmCustomerInfo aspCusInfo = ConvertCustomerInfo(customerInfo);

				if (IsWcfSoapProtocol(webServiceUrl))
				{
					/// SOAP web service

					response = SoapUpdateUserEx4(GetGenericWcfSoapBindingUri(webServiceUrl), key, customerInfo);
				}
				else if (IsAspWebService(webServiceUrl))
				{
					/// Asp.NET service

					var svc = GetAspWebServiceProxy(webServiceUrl, Proxy, enableSoapExtension);

					webServiceUrl = svc.Url;

					try
					{
						// If the server rejects Ex4, the Ex2 fallback sends only the fields Ex2
						// accepts. Title, LoginName, SalesRep, UserData1, ExternalID,
						// EmailDistributionList, CustomerID, the dates and the organization ID are
						// not sent.
						response = svc.UpdateUserEx4(key, aspCusInfo);
					}
					catch (SoapException)
					{
						/// Some soap implementations will throw a SoapException when calling a method that is not part of the webservice.
						/// Attempt calling the older UpdateUserEx2 method.

						response = svc.UpdateUserEx2(
							  key
							  , customerInfo.FullName
							  , customerInfo.Email
							  , customerInfo.Phone
							  , customerInfo.Fax
							  , customerInfo.Mobile
							  , customerInfo.Company
							  , customerInfo.Address1
							  , customerInfo.Address2
							  , customerInfo.City
							  , customerInfo.State
							  , customerInfo.ZipCode
							  , customerInfo.Country
							  , customerInfo.IncludeInMailList
							  , customerInfo.Notes
							  , customerInfo.Language
							  , customerInfo.AffiliateID
							  , customerInfo.ResellerID);
					}
				}
			}
			catch (WebException ex)
			{
				// As in UpdateUserEx3, only a WebException is turned into response text;
				// exceptions from the fallback call reach the caller.
				response = FormatUnhandledResponse(streamIOUtils, ex, webServiceUrl);
			}
		}
	}
}
