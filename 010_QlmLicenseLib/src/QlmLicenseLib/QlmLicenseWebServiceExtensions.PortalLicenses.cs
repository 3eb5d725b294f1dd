/*
 * Extension methods on QlmLicense that each run one named server operation through instance.Call,
 * passing the target URL and a collection that pairs the server's parameter names with the
 * caller's arguments, and hand back the response string. Most return that reply untouched. Some
 * also copy a value into a ref parameter, either through a Util helper that can replace the string
 * that is returned, or by parsing the reply with Util.ParseResponse and walking a fixed element
 * path. The internal helpers near the end take their operation and parameter names from
 * StringResources instead of literals. No state is held here, and each method that contacts the
 * server makes exactly one instance.Call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
	// Provides a C# extensions class for the QlmLicense class in the QLM Server WCF Web API 
	public static partial class QlmLicenseWebServiceExtensions
	{
		/// <summary>
		/// Sends only eRequestor; the count comes back inside the reply and is pulled out
		/// afterwards.
		/// </summary>
		public static string GetNumberOfPortalCALs(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
		{
			var response = instance.Call(webServiceUrl, "GetNumberOfPortalCALs", new () { { "eRequestor", eRequestor }  });
			// numberOfPortalCALs is passed as an out argument, so the helper overwrites the
			// caller's variable whenever it returns, and response is reassigned too, so the caller
			// gets the helper's string rather than the raw reply.
			Util.GetResponseInteger(response, "numberOfPortalCALs", out numberOfPortalCALs, out response);
			return response;
		}

		public static string ReleasePortalLicenseKey(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
		{
			var response = instance.Call(webServiceUrl, "ReleasePortalLicenseKey", new () { { "ePortalLicenseKey", ePortalLicenseKey }  });
			return response;
		}

		public static string ReleasePortalCAL(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
		{
			var response = instance.Call(webServiceUrl, "ReleasePortalCAL", new () { { "ePortalLicenseKey", ePortalLicenseKey }  });
			return response;
		}

		public static string ActivatePortalLicenseKey(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
		{
			var response = instance.Call(webServiceUrl, "ActivatePortalLicenseKey", new () { { "ePortalLicenseKey", ePortalLicenseKey }  });
			return response;
		}

		/// <summary>
		/// The plural parameter name ePortalLicenseKeys is sent as one string argument and is
		/// forwarded unchanged, with no splitting or checking here.
		/// </summary>
		public static string ActivatePortalCALs(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
		{
			var response = instance.Call(webServiceUrl, "ActivatePortalCALs", new () { { "ePortalLicenseKeys", ePortalLicenseKeys }  });
			return response;
		}

		/// <summary>
		/// Sends the same six named parameters as ValidateExtensionLicense below; only the
		/// operation name differs, so a change to one parameter list usually belongs in both.
		/// </summary>
		public static string ActivateExtensionLicense(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
		{
			var response = instance.Call(webServiceUrl, "ActivateExtensionLicense", new () { { "eLicenseKey", eLicenseKey }, { "extensionName", extensionName }, { "productID", productID }, { "majorVersion", majorVersion }, { "minorVersion", minorVersion }, { "publicKey", publicKey }  });
			return response;
		}

		public static string ValidateExtensionLicense(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
		{
			var response = instance.Call(webServiceUrl, "ValidateExtensionLicense", new () { { "eLicenseKey", eLicenseKey }, { "extensionName", extensionName }, { "productID", productID }, { "majorVersion", majorVersion }, { "minorVersion", minorVersion }, { "publicKey", publicKey }  });
			return response;
		}

		/// <summary>
		/// Add sends no templateID, while Update and Delete below send both eTemplateName and
		/// templateID to identify the template.
		/// </summary>
		public static string AddLicenseSettingsTemplate(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
		{
			var response = instance.Call(webServiceUrl, "AddLicenseSettingsTemplate", new () { { "eTemplateName", eTemplateName }, { "templateCategory", templateCategory }, { "licenseInfoXml", licenseInfoXml }  });
			return response;
		}

		public static string UpdateLicenseSettingsTemplate(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
		{
			var response = instance.Call(webServiceUrl, "UpdateLicenseSettingsTemplate", new () { { "eTemplateName", eTemplateName }, { "templateID", templateID }, { "templateCategory", templateCategory }, { "licenseInfoXml", licenseInfoXml }  });
			return response;
		}

		public static string DeleteLicenseSettingsTemplate(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
		{
			var response = instance.Call(webServiceUrl, "DeleteLicenseSettingsTemplate", new () { { "eTemplateName", eTemplateName }, { "templateID", templateID }  });
			return response;
		}

		public static string ValidateQlmDll(this QlmLicenseLib.QlmLicense instance, string webServiceUrl)
		{
			// The empty collection means this operation is called with the URL alone and no named
			// parameters.
			var response = instance.Call(webServiceUrl, "ValidateQlmDll", new () {  });
			return response;
		}

		/// <summary>
		/// affiliateID and eCustomSearch are forwarded as strings and both period arguments as
		/// integers, with no range check on this side.
		/// </summary>
		public static string GetDashboardInfoEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
		{
			var response = instance.Call(webServiceUrl, "GetDashboardInfoEx", new () { { "eCustomSearch", eCustomSearch }, { "recentOrdersPeriod", recentOrdersPeriod }, { "upcomingRenewalsPeriod", upcomingRenewalsPeriod }, { "affiliateID", affiliateID }  });
			return response;
		}

		public static string GetDashboardLicenseInfo(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
		{
			var response = instance.Call(webServiceUrl, "GetDashboardLicenseInfo", new () { { "eActivationKey", eActivationKey }, { "computerKey", computerKey }, { "computerID", computerID }  });
			return response;
		}

		public static string RemoteLogEvent(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
		{
			var response = instance.Call(webServiceUrl, "RemoteLogEvent", new () { { "eSource", eSource }, { "eventID", eventID }, { "type", type }, { "category", category }, { "details", details }  });
			return response;
		}

		/// <summary>
		/// location is assigned only when the reply parses and the Location element exists;
		/// otherwise the caller's previous value is left as it was and only the raw response
		/// reports the outcome.
		/// </summary>
		public static string GetFloatingLicenseLocation(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
		{
			var response = instance.Call(webServiceUrl, "GetFloatingLicenseLocation", new () { { "eActivationKey", eActivationKey }  });
			XElement xResponseFile = Util.ParseResponse(response);
			if (xResponseFile != null)
			{
				// The path Response/Node/Details/Location must match the reply exactly;
				// GetChildNode returning null at any level skips the assignment.
				XElement xLocation = Util.GetChildNode(xResponseFile, new [] { "Response", "Node", "Details", "Location" });
				if (xLocation != null)
				{
					location = Util.GetNodeValue(xLocation);
				}
			}
			return response;
		}

		public static string SetFloatingLicenseLocation(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
		{
			var response = instance.Call(webServiceUrl, "SetFloatingLicenseLocation", new () { { "eActivationKey", eActivationKey }, { "location", location }  });
			return response;
		}

		public static string GetServerPropertyEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
		{
			var response = instance.Call(webServiceUrl, "GetServerPropertyEx", new () { { "eProperty", eProperty }, { "category", category }  });
			// value is passed as out, so it is replaced on every return of the helper, and the
			// returned response is the helper's string, not necessarily the server's reply.
			Util.GetResponseString(response, "value", out value, out response);
			return response;
		}

		public static string DownloadServerProperties(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
		{
			var response = instance.Call(webServiceUrl, "DownloadServerProperties", new () { { "eFilter", eFilter }  });
			// The whole validated payload goes into dataSet, while response is replaced by what
			// the helper returns for the caller.
			Util.ValidateStringResponse(response, out dataSet, out response);
			return response;
		}

		public static string GetSubscriptionExpiryDate(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
		{
			var response = instance.Call(webServiceUrl, "GetSubscriptionExpiryDate", new () { { "eActivationKey", eActivationKey }, { "eComputerKey", eComputerKey }  });
			// subscriptionExpiryDate is overwritten through the out argument on every return of
			// the helper, so callers cannot rely on it keeping its earlier value.
			Util.GetResponseDate(response, "subscriptionExpiryDate", out subscriptionExpiryDate, out response);
			return response;
		}

		/// <summary>
		/// UploadServerProperties, UploadServerPropertiesEx and SetServerProperties all send a
		/// single ePropertiesXml argument and differ only in the operation name called.
		/// </summary>
		public static string UploadServerProperties(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePropertiesXml)
		{
			var response = instance.Call(webServiceUrl, "UploadServerProperties", new () { { "ePropertiesXml", ePropertiesXml }  });
			return response;
		}

		public static string UploadServerPropertiesEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePropertiesXml)
		{
			var response = instance.Call(webServiceUrl, "UploadServerPropertiesEx", new () { { "ePropertiesXml", ePropertiesXml }  });
			return response;
		}

		public static string SetServerProperties(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePropertiesXml)
		{
			var response = instance.Call(webServiceUrl, "SetServerProperties", new () { { "ePropertiesXml", ePropertiesXml }  });
			return response;
		}

		public static string SetServerProperty(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
		{
			var response = instance.Call(webServiceUrl, "SetServerProperty", new () { { "ePropertyName", ePropertyName }, { "propertyCategory", propertyCategory }, { "value", value }  });
			return response;
		}

		/// <summary>
		/// All seven selection arguments, including both DateTime bounds and the three flags, are
		/// forwarded as they are; nothing here checks that from precedes to.
		/// </summary>
		public static string ArchiveLicenses(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
		{
			var response = instance.Call(webServiceUrl, "ArchiveLicenses", new () { { "eActivationKeys", eActivationKeys }, { "revoked", revoked }, { "expiredTrials", expiredTrials }, { "expiredDays", expiredDays }, { "from", from }, { "to", to }, { "simulate", simulate }  });
			return response;
		}

		public static string UnarchiveLicenses(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKeys)
		{
			var response = instance.Call(webServiceUrl, "UnarchiveLicenses", new () { { "eActivationKeys", eActivationKeys }  });
			return response;
		}

		public static string GetGenericEmailProviders(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
		{
			var response = instance.Call(webServiceUrl, "GetGenericEmailProviders", new () {  });
			StringCollection sc;
			// The element name used to read the list comes from StringResources; the caller's
			// array is replaced only when the helper returns true, otherwise it keeps whatever it
			// held before.
			if (Util.ValidateStringCollectionResponse(response, StringResources.GetString(152452), out sc, out response))
			{
				// A fresh array sized to sc.Count receives the copy, so a reply with no entries
				// yields an empty array, not null.
				genericEmailProviders = new string[sc.Count];
				sc.CopyTo(genericEmailProviders, 0);
			}
			return response;
		}

		public static string GetBannedEmailProviders(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
		{
			var response = instance.Call(webServiceUrl, "GetBannedEmailProviders", new () {  });
			StringCollection sc;
			// Same pattern as the generic list, with a different resource supplying the element
			// name to read.
			if (Util.ValidateStringCollectionResponse(response, StringResources.GetString(152340), out sc, out response))
			{
				bannedEmailProviders = new string[sc.Count];
				sc.CopyTo(bannedEmailProviders, 0);
			}
			return response;
		}

		/// <summary>
		/// The count is read directly from the text of Response/Details, one level shallower than
		/// the Location path used above.
		/// </summary>
		public static string GetNonInstalledOrdersCountEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
		{
			var response = instance.Call(webServiceUrl, "GetNonInstalledOrdersCountEx", new () { { "eFilter", eFilter }  });
			XElement xResponseFile = Util.ParseResponse(response);
			if (xResponseFile != null)
			{
				XElement xNonInstalledOrdersCount = Util.GetChildNode(xResponseFile, new [] { "Response", "Details" });
				if (xNonInstalledOrdersCount != null)
				{
					int count;
					// nonInstalledOrdersCount changes only if the text parses as an int: a node
					// holding "42" sets it to 42, while empty or non-numeric text, or a missing
					// node, leaves the caller's value untouched.
					if (int.TryParse(Util.GetNodeValue(xNonInstalledOrdersCount), out count))
					{
						nonInstalledOrdersCount = count;
					}
				}
			}
			return response;
		}

		/// <summary>
		/// Parses the reply exactly like GetNonInstalledOrdersCountEx; only the query differs,
		/// using a license model and a date range in place of a filter string.
		/// </summary>
		public static string GetNonInstalledOrdersCount(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
		{
			var response = instance.Call(webServiceUrl, "GetNonInstalledOrdersCount", new () { { "licenseModel", licenseModel }, { "minDate", minDate }, { "maxDate", maxDate }  });
			XElement xResponseFile = Util.ParseResponse(response);
			if (xResponseFile != null)
			{
				XElement xNonInstalledOrdersCount = Util.GetChildNode(xResponseFile, new [] { "Response", "Details" });
				if (xNonInstalledOrdersCount != null)
				{
					int count;
					if (int.TryParse(Util.GetNodeValue(xNonInstalledOrdersCount), out count))
					{
						nonInstalledOrdersCount = count;
					}
				}
			}
			return response;
		}

		/// <summary>
		/// computerID and offlineExpiryDate are forwarded unchanged; no comparison with the current
		/// time is made here.
		/// </summary>
		public static string CheckOutForOfflineUsage(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
		{
			var response = instance.Call(webServiceUrl, "CheckOutForOfflineUsage", new () { { "eActivationKey", eActivationKey }, { "computerID", computerID }, { "offlineExpiryDate", offlineExpiryDate }  });
			return response;
		}

		public static string LogIn(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string userName, string ePassword)
		{
			var response = instance.Call(webServiceUrl, "LogIn", new () { { "userName", userName }, { "ePassword", ePassword }  });
			return response;
		}

		/// <summary>
		/// forceLogin is the only argument that differs from MobileAppVerifySessionEx; both read
		/// the token from the same element path.
		/// </summary>
		public static string MobileAppLogin(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
		{
			var response = instance.Call(webServiceUrl, "MobileAppLogin", new () { { "userName", userName }, { "ePassword", ePassword }, { "deviceId", deviceId }, { "deviceName", deviceName }, { "forceLogin", forceLogin }  });
			XElement xResponseFile = Util.ParseResponse(response);
			if (xResponseFile != null)
			{
				// sessionToken is set only when Response/Details/SessionToken/Value is present, so
				// a failed login leaves the caller's previous token in place.
				XElement xSessionToken = Util.GetChildNode(xResponseFile, new [] { "Response", "Details", "SessionToken", "Value" });
				if (xSessionToken != null)
				{
					sessionToken = Util.GetNodeValue(xSessionToken);
				}
			}
			return response;
		}

		public static string MobileAppVerifySessionEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
		{
			var response = instance.Call(webServiceUrl, "MobileAppVerifySessionEx", new () { { "userName", userName }, { "ePassword", ePassword }, { "deviceId", deviceId }, { "deviceName", deviceName }  });
			XElement xResponseFile = Util.ParseResponse(response);
			if (xResponseFile != null)
			{
				// Unlike the helpers that use out arguments, this keeps the raw reply as the
				// return value and changes sessionToken only on a match.
				XElement xSessionToken = Util.GetChildNode(xResponseFile, new [] { "Response", "Details", "SessionToken", "Value" });
				if (xSessionToken != null)
				{
					sessionToken = Util.GetNodeValue(xSessionToken);
				}
			}
			return response;
		}

		/// <summary>
		/// The logout call sends the token back together with the device ID and eUserName; note the
		/// user name key differs from the one used by the two login calls.
		/// </summary>
		public static string MobileAppLogout(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
		{
			var response = instance.Call(webServiceUrl, "MobileAppLogout", new () { { "eUserName", eUserName }, { "deviceId", deviceId }, { "sessionToken", sessionToken }  });
			return response;
		}

		internal static string PostRequestWithParameter(QlmLicense instance, string webServiceUrl, string value, ref string result)
		{
			// Both the operation name and the single parameter name come from StringResources, so
			// they must match what the server expects.
			var response = instance.Call(webServiceUrl, StringResources.GetString(151154), new () { { StringResources.GetString(151165), value }  });
			// When the reply is null or empty it is returned as is and result keeps its earlier
			// value; only a non-empty reply is passed to the validator, which then sets result and
			// replaces response.
			if (!string.IsNullOrEmpty(response))
			{
				Util.ValidateStringResponse(response, out result, out response);
			}
			return response;
		}

		/// <summary>
		/// Maps requestName onto one command string, then calls the server with that command and no
		/// parameters.
		/// </summary>
		internal static string ResolveRequestCommand(QlmLicense instance, string webServiceUrl, string requestName, ref string result)
		{
			string response = string.Empty;
			string command = string.Empty;
			if (requestName != null)
			{
				// Several request names share one command per branch; the comparisons use ordinal
				// string equality and the first matching branch wins, so the order only matters if
				// two resources resolve to the same text.
				if (requestName == StringResources.GetString(151139) || requestName == StringResources.GetString(151101) || requestName == StringResources.GetString(151041))
				{
					command = StringResources.GetString(149862);
				}
				else if (requestName == StringResources.GetString(151095) || requestName == StringResources.GetString(151073))
				{
					command = StringResources.GetString(149704);
				}
				else if (requestName == StringResources.GetString(149969) || requestName == StringResources.GetString(149997))
				{
					command = StringResources.GetString(149597);
				}
				else if (requestName == StringResources.GetString(149904) || requestName == StringResources.GetString(149893))
				{
					command = StringResources.GetString(149625);
				}
				else if (requestName == StringResources.GetString(149943))
				{
					command = StringResources.GetString(149604);
				}
				else if (requestName == StringResources.GetString(151058) || requestName == StringResources.GetString(149959))
				{
					command = StringResources.GetString(149512);
				}
				else if (requestName == StringResources.GetString(149846) || requestName == StringResources.GetString(149922))
				{
					command = StringResources.GetString(149556);
				}
				else if (requestName == StringResources.GetString(149831) || requestName == StringResources.GetString(149864))
				{
					command = StringResources.GetString(150494);
				}
			}
			// The call runs whatever command the chain above chose, with an empty parameter
			// collection.
			response = instance.Call(webServiceUrl, command, new () {  });
			// As in PostRequestWithParameter, result is touched only for a non-empty reply.
			if (!string.IsNullOrEmpty(response))
			{
				Util.ValidateStringResponse(response, out result, out response);
			}
			return response;
		}

		/// <summary>
		/// Returns the text of the first node matched by a resource-supplied XPath, or an empty
		/// string when the input is null or empty, the node is absent, or loading throws.
		/// </summary>
		private static string ExtractXmlValue(string xml)
		{
			string value = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(xml))
				{
					return value;
				}
				XmlDocument xmlDocument = new XmlDocument();
				// A null XmlResolver stops LoadXml from fetching any external DTDs or entities the
				// input refers to.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xml);
				XmlNode node = xmlDocument.SelectSingleNode(StringResources.GetString(150317));
				if (node != null)
				{
					// For attribute and text nodes Value holds the text; for an element Value is
					// null, so the fallback to InnerText returns the concatenated text of its
					// descendants.
					value = node.Value;
					if (string.IsNullOrEmpty(value))
					{
						value = node.InnerText;
					}
				}
			}
			catch
			{
			}
			return value;
		}

		internal static string PostSimpleRequest(QlmLicense instance, string webServiceUrl, string value)
		{
			// Sends one parameter whose name, like the operation name, comes from StringResources,
			// and returns the reply unparsed.
			var response = instance.Call(webServiceUrl, StringResources.GetString(150263), new () { { StringResources.GetString(150230), value }  });
			return response;
		}

		internal static string PostRequestWithFlag(QlmLicense instance, string webServiceUrl, string firstValue, string secondValue, bool flag)
		{
			// Sends two strings and a bool under resource-supplied names; nothing is read back
			// from the reply.
			var response = instance.Call(webServiceUrl, StringResources.GetString(150071), new () { { StringResources.GetString(150173), firstValue }, { StringResources.GetString(150167), secondValue }, { StringResources.GetString(150147), flag }  });
			return response;
		}

	}
}
