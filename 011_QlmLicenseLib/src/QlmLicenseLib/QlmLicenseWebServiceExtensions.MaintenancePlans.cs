using System;
using System.Linq;

namespace QlmLicenseLib
{
    // This class provides convenience members and calling parameters to execute
    // license helpful functions on the QLM web portal.
    public static partial class QlmLicenseWebServiceExtensions
    {


		// UpgradeLicenseEx upgrades the license for the specified key. With evaluation licenses you must
		// specify the correct producID value, otherwise the upgraded license will be generated for the
		// generic product.
		// eActivationKey  - The license key in encrypted base64 format (this is the TextKey or
		// EncryptedTextKey property of the QlmLicense object that holds the unencrypted license key)
		// features        - License features in a comma-separated list
		// dtExpiry        - Expiry date of the license in the YYYY-MM-DD format
		// expiryDuration  - Rolling expiry duration of the license in days, if specified. 
		//                   The rolling expiry is always calculated from the time of activation.
		//                   Action required on the rolling expiry:
		//                     Use 0 to keep the current setting.
		//                     Use -1 to remove the current setting.
		//                     Use positive values to assign new values.
		// comment         - Free customer comment that will be kept with the license text
		public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
		{
			// Each tuple pairs a server parameter name with its value. Renaming a string breaks
			// the call even though it still compiles. The values are passed as object, so the
			// types seen by the server are those of the C# arguments (int[] for features, DateTime
			// for dtExpiry).
			return ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/UpgradeLicenseEx",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("productID", productID),
						new ValueTuple<string, object>("majorVersion", majorVersion),
						new ValueTuple<string, object>("minorVersion", minorVersion),
						new ValueTuple<string, object>("qlmVersion", qlmVersion),
						new ValueTuple<string, object>("features", features),
						new ValueTuple<string, object>("dtExpiry", dtExpiry),
						new ValueTuple<string, object>("expiryDuration", expiryDuration),
						new ValueTuple<string, object>("comment", comment) });
		}


		// ParseUpgradeLicenseResponse parses the XML result of UpgradeLicenseEx and returns the 
		// result of the operation.
		// New activation will return the new activation key in the newActivationKey parameter.
		public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
		{
			// "UpgradeLicenseExResult" names the result element of the UpgradeLicenseEx endpoint.
			// If the endpoint name changes, this name must change with it, or the parse will not
			// find the result.
			return response.ParseUpgradeLicenseResponse("UpgradeLicenseExResult", out newActivationKey, out result);
		}


		// CancelMaintenancePlanByFilter cancels the subscription service for the license(s) selected by the eFilter.
		// eFilter         - The filter query encoded with Base64
		public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
		{
			// The filter is forwarded as given; the caller must already have Base64-encoded it,
			// since nothing here encodes it.
			return ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/CancelMaintenancePlanByFilter",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eFilter", eFilter) });
		}


		// See GetLicenseKeyInformation.


		public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, 
			string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
		{
			// This call goes to QlmLicenseService, unlike the other members here, which post to
			// QlmUpgradeService. The string names in each tuple are sent as the server's parameter
			// names, so they must match exactly; the C# parameter names do not matter to the
			// server.
			System.String response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmLicenseService/GetLicenseKeyInformationEx",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("computerID", computerID),
						new ValueTuple<string, object>("extendedInformation", extendedInformation) });
			// The response is passed by reference both as the source and as a target, so the
			// parser may replace it. What this method returns is whatever the parser leaves in
			// response, not necessarily the raw server reply. Any use of the raw text must happen
			// before this call.
			DataSetExtractor.ParseEncryptedDataSetResponse(response, ref dataSet, ref response);
			// Returning after the parse is required: returning earlier would hand back the
			// unparsed reply and leave dataSet untouched.
			return response;
		}


		// GetActivationLogLicenseInfo retrieves the license information available for a computer (computerID) 
		// for the licensed product.
		// eActivationKey  - The license key in encrypted base64 format
		//                   (this is the TextKey or EncryptedTextKey property of the QlmLicense object 
		//                   that holds the unencrypted license key).
		// computerID      - The computer ID
		public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
		{
			// The names "eActivationKey" and "computerID" must match the server's parameter names
			// for GetActivationLogLicenseInfo.
			System.String response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/GetActivationLogLicenseInfo",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("computerID", computerID) });
			// Same pattern as GetLicenseKeyInformationEx: dataSet is filled from the reply and
			// response may be overwritten by the parser, so this call must stay ahead of the
			// return.
			DataSetExtractor.ParseEncryptedDataSetResponse(response, ref dataSet, ref response);
			// The returned value is the response as left by the parser, not the text the server
			// sent.
			return response;
		}


		// GetMaintenancePlanRenewalDate returns the current renewal date of the active subscription service
		// identified by the activation key.
		// eActivationKey - Encrypted activation key
		public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
		{
			// Only the encrypted activation key is sent; the renewal date comes back in the reply
			// and is read below.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/GetMaintenancePlanRenewalDate",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey) });
			// The parser looks for an output value named "renewalDate" in the reply. That name
			// must stay in step with the server's output parameter, or renewalDate keeps the value
			// the caller passed in. response is passed by reference and may be replaced, so the
			// caller gets the parsed result text.
			DateExtractor.ParseResultOutParameterResponse(response, "renewalDate", ref renewalDate, ref response);
			return response;
		}


		// GetMaintenancePlanRenewalDateByComputerKey returns the current maintenance renewal date of the active subscription identified by the computer key.
		// eComputerKey - Computer key.
		public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
		{
			// Identical to GetMaintenancePlanRenewalDate except for the endpoint and the
			// "eComputerKey" parameter name.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/GetMaintenancePlanRenewalDateByComputerKey",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eComputerKey", eComputerKey) });
			// Same parsing as GetMaintenancePlanRenewalDate, under the same "renewalDate" output
			// name; only the lookup key sent differs (computer key instead of activation key).
			DateExtractor.ParseResultOutParameterResponse(response, "renewalDate", ref renewalDate, ref response);
			return response;
		}


		// SetMaintenancePlanRenewalDate changes the current renewal date of the subscription service.
		// eActivationKey  - Encrypted activation key
		// maintenanceRenewalDate - the new renewal date of the subscription service
		public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
		{
			// The reply is returned unparsed; callers read the outcome from the raw response text.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/SetMaintenancePlanRenewalDate",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("maintenanceRenewalDate", maintenanceRenewalDate) });
			return response;
		}


		// RenewSubscriptionEx renews the maintenance subscription of the license identified by eActivationKey.
		// eActivationKey  - Encrypted activation key
		// expiryDate      - The new expiry date of the license.
		// quantity        - Maximum number of computers enabled by the activation key. Must be at least 1.
		// floating        - True to allow concurrent floating use, false for single-computer use only.
		// productProperties - Additional product properties that will be recorded with the transaction log.
		public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, 
			string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
		{
			// quantity and floating are sent as given, with no check here that quantity is at
			// least 1; any enforcement of that rule happens on the server.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/RenewSubscriptionEx",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("expiryDate", expiryDate),
						new ValueTuple<string, object>("quantity", quantity),
						new ValueTuple<string, object>("floating", floating),
						new ValueTuple<string, object>("productProperties", productProperties) });
			return response;
		}


		// RenewSubscriptionEx2 renews the maintenance subscription of the license identified by eActivationKey.
		// eActivationKey    - Encrypted activation key
		// expiryDate        - The new expiry date of the license.
		// quantity          - Maximum number of computers enabled by the activation key. Must be at least 1.
		// floating          - True to allow concurrent floating use, false for single-computer use only.
		// productProperties - Additional product properties that will be recorded with the transaction log.
		// qlmVersion        - The QLM version
		public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, 
			string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
		{
			// Same request as RenewSubscriptionEx plus "qlmVersion", and sent to a separate
			// endpoint; the two are not interchangeable.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/RenewSubscriptionEx2",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("expiryDate", expiryDate),
						new ValueTuple<string, object>("quantity", quantity),
						new ValueTuple<string, object>("floating", floating),
						new ValueTuple<string, object>("productProperties", productProperties),
						new ValueTuple<string, object>("qlmVersion", qlmVersion) });
			return response;
		}


		// RenewMaintenancePlanEx renews the subscription service of the license identified by eActivationKey.
		// eActivationKey  - Encrypted activation key
		// renewalDate     - The new renewal date of the subscription service
		public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
		{
			// Only the renewal date is sent; quantity and floating are not part of this request.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/RenewMaintenancePlanEx",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("eActivationKey", eActivationKey),
						new ValueTuple<string, object>("renewalDate", renewalDate) });
			return response;
		}


		// IsIllegalComputer checks if the specified computer (computerID) is allowed to obtain floating or
		// node-locked access to the volume license product. Use this from a customer's floating server instance
		// activated with a censored license key.
		// activationKey   - The activation key enabling the computer
		// computerKey     - The computer key of the calling computer
		// computerID      - The computer ID of the calling computer
		// computerName    - The computer name of the calling computer
		// qlmVersion      - The QLM version that is used
		// Return the IllegalComputerResult in encrypted format. If it is true, then the computer must be
		// excluded from getting access. If it is false, then the computer is allowed to use the license.
		public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
		{
			// The reply is returned as received. Its result is described as encrypted, so callers
			// must decrypt it before treating it as true or false.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/IsIllegalComputer",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("activationKey", activationKey),
						new ValueTuple<string, object>("computerKey", computerKey),
						new ValueTuple<string, object>("computerID", computerID),
						new ValueTuple<string, object>("computerName", computerName),
						new ValueTuple<string, object>("qlmVersion", qlmVersion) });
			return response;
		}


		// IsIllegalComputerEx checks if the specified computer (computerID) is allowed to obtain floating or
		// node-locked access to the volume license product. Use this from a customer's floating server instance
		// activated with a censored license key.
		// activationKey   - The activation key enabling the computer
		// computerKey     - The computer key of the calling computer
		// computerID      - The computer ID of the calling computer
		// computerName    - The computer name of the calling computer
		// qlmVersion      - The QLM version that is used
		// autoActivate    - If true, the method tries to activate the computer
		// Return the IllegalComputerResult in encrypted format. If it is true, then the computer must be
		// excluded from getting access. If it is false, then the computer is allowed to use the license.
		public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
		{
			// Same request as IsIllegalComputer plus "autoActivate", sent to its own endpoint.
			// With autoActivate set to true the call may change activation state on the server,
			// not only query it.
			var response = ServiceInvoker.PostQlmLicenseRestApi(instance, webServiceUrl, "QlmUpgradeService/IsIllegalComputerEx",
					new ValueTuple<string, object>[] {
						new ValueTuple<string, object>("activationKey", activationKey),
						new ValueTuple<string, object>("computerKey", computerKey),
						new ValueTuple<string, object>("computerID", computerID),
						new ValueTuple<string, object>("computerName", computerName),
						new ValueTuple<string, object>("qlmVersion", qlmVersion),
						new ValueTuple<string, object>("autoActivate", autoActivate) });
			return response;
		}


	}
}
