/*
 * Exposes license-server commands as extension methods on QlmLicense, covering key release,
 * license and activation deletion, illegal-computer handling, license-file retrieval and customer
 * updates. Each method does no work of its own. It packs its arguments into an ordered array of
 * name/value pairs and passes that array to WebServiceCaller.SendRequest, along with the instance,
 * the service URL and a fixed command name. It then returns SendRequest's string unchanged. The
 * methods keep no state of their own, so they can be called in any order.
 */
namespace QlmLicenseLib
{
	public static partial class QlmLicenseWebServiceExtensions
	{
		#region WEB SERVICE COMMANDS
		/// <summary>
		/// The command name and every key below are literal strings handed to SendRequest. Renaming
		/// a C# parameter changes nothing that is sent, but editing a string changes the request.
		/// The three bools are boxed into object slots and keep their order in the array.
		/// </summary>
		public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "ReleaseKeyEx4", new (string, object)[] {
				("FieldName", fieldName),
				("eFieldValue", eFieldValue),
				("ComputerID", computerID),
				("ComputerKey", computerKey),
				("LogRelease", logRelease),
				("UseActivationCount", useActivationCount),
				("AdminMode", adminMode)
			});
		}

		/// <summary>
		/// HistoryTable is the only option beyond the field name and value. The caller's bool is
		/// passed straight through.
		/// </summary>
		public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "DeleteLicense", new (string, object)[] {
				("FieldName", fieldName),
				("eFieldValue", eFieldValue),
				("HistoryTable", historyTable)
			});
		}

		/// <summary>
		/// These keys are written computerId, computerKey and historyTable. In the other methods
		/// the same ideas are spelled ComputerID, ComputerKey and HistoryTable. Keep each spelling
		/// exactly as it stands, since SendRequest receives the strings verbatim.
		/// </summary>
		public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx", new (string, object)[] {
				("FieldName", fieldName),
				("eFieldValue", eFieldValue),
				("computerId", computerId),
				("computerKey", computerKey),
				("historyTable", historyTable)
			});
		}

		/// <summary>
		/// Identifies the history row by the key and computer ID alone. The Ex variant below sends
		/// the same two pairs and adds a license ID.
		/// </summary>
		public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "DeleteLicenseFromHistoryTable", new (string, object)[] {
				("eActivationKey", eActivationKey),
				("ComputerID", computerID)
			});
		}

		/// <summary>
		/// Same as DeleteLicenseFromHistoryTable, with LicenseID appended as a third pair. The int
		/// is boxed as it is passed, so 0 or a negative ID is forwarded without any check.
		/// </summary>
		public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "DeleteLicenseFromHistoryTableEx", new (string, object)[] {
				("eActivationKey", eActivationKey),
				("ComputerID", computerID),
				("LicenseID", licenseID)
			});
		}

		/// <summary>
		/// The key names do not follow the parameter names in every case: the oaep argument travels
		/// as "OaepPadding". The product ID and the major and minor version numbers are sent as
		/// separate ints.
		/// </summary>
		public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "GetLicenseFile", new (string, object)[] {
				("ActivationKey", activationKey),
				("ComputerKey", computerKey),
				("ComputerID", computerID),
				("ProductID", productID),
				("MajorVersion", majorVersion),
				("MinorVersion", minorVersion),
				("OaepPadding", oaep),
				("Sign", sign)
			});
		}

		/// <summary>
		/// The smallest command here, sending a single pair.
		/// </summary>
		public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "DeleteIllegalComputer", new (string, object)[] {
				("eId", eId)
			});
		}

		/// <summary>
		/// Sends the key and the computer key, with no computer ID.
		/// </summary>
		public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "ResolveIllegalComputer", new (string, object)[] {
				("eActivationKey", eActivationKey),
				("ComputerKey", computerKey)
			});
		}

		/// <summary>
		/// Sends the whole IQlmCustomerInfo object as one value under "CustomerInfo", unlike
		/// UpdateUserEx2 and Ex3, which spread the customer fields into separate pairs. How the
		/// object is turned into request data is left to SendRequest.
		/// </summary>
		public static string AddUserEx5(this QlmLicense instance, string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "AddUserEx5", new (string, object)[] {
				("CustomerInfo", customerInfo),
				("UpdateIfExists", updateIfExists),
				("CreateUserAccount", createUserAccount)
			});
		}

		/// <summary>
		/// ePreviousEmail comes first and is the only pair whose key keeps the leading "e". Every
		/// customer field follows in the same order as the parameters. The consent key is spelled
		/// in lower camel case, unlike its neighbours.
		/// </summary>
		public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "UpdateUserEx2", new (string, object)[] {
				("ePreviousEmail", ePreviousEmail),
				("CustomerName", customerName),
				("CustomerEmail", customerEmail),
				("CustomerPhone", customerPhone),
				("CustomerFax", customerFax),
				("CustomerMobile", customerMobile),
				("CustomerCompany", customerCompany),
				("CustomerAddress1", customerAddress1),
				("CustomerAddress2", customerAddress2),
				("CustomerCity", customerCity),
				("CustomerState", customerState),
				("CustomerZip", customerZip),
				("CustomerCountry", customerCountry),
				("CustomerIP", customerIP),
				("CustomerNotes", customerNotes),
				("IncludeInMailList", includeInMailList),
				("AffiliateID", affiliateID),
				("privacyConsent", privacyConsent)
			});
		}

		/// <summary>
		/// Identical to UpdateUserEx2 except that OrganizationID is appended as the last pair. Any
		/// change to the shared customer fields should be made in both methods.
		/// </summary>
		public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "UpdateUserEx3", new (string, object)[] {
				("ePreviousEmail", ePreviousEmail),
				("CustomerName", customerName),
				("CustomerEmail", customerEmail),
				("CustomerPhone", customerPhone),
				("CustomerFax", customerFax),
				("CustomerMobile", customerMobile),
				("CustomerCompany", customerCompany),
				("CustomerAddress1", customerAddress1),
				("CustomerAddress2", customerAddress2),
				("CustomerCity", customerCity),
				("CustomerState", customerState),
				("CustomerZip", customerZip),
				("CustomerCountry", customerCountry),
				("CustomerIP", customerIP),
				("CustomerNotes", customerNotes),
				("IncludeInMailList", includeInMailList),
				("AffiliateID", affiliateID),
				("privacyConsent", privacyConsent),
				("OrganizationID", organizationID)
			});
		}

		/// <summary>
		/// Combines the previous email with a whole IQlmCustomerInfo object in two pairs, rather
		/// than one pair per field as Ex2 and Ex3 do.
		/// </summary>
		public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "UpdateUserEx4", new (string, object)[] {
				("ePreviousEmail", ePreviousEmail),
				("CustomerInfo", customerInfo)
			});
		}

		/// <summary>
		/// Sends only the email and a consent flag, so consent can be changed without sending any
		/// other customer data.
		/// </summary>
		public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
		{
			return WebServiceCaller.SendRequest(instance, webServiceUrl, "UpdatePrivacyConsent", new (string, object)[] {
				("eCustomerEmail", eCustomerEmail),
				("Consent", consent)
			});
		}
		#endregion
	}
}
