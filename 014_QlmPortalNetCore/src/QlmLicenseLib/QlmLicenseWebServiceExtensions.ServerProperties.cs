/*
 * Sends named operations to a remote licensing web service for a QlmLicense instance and returns
 * the reply string. Most public extension methods pack their arguments into name/value tuples,
 * whose names are the service parameter names, and pass them to InvokeWebService. Some then read
 * one value out of the reply XML and store it in a ref argument, which is overwritten only when
 * that value is found and usable. The internal helpers call Conversions.CallWebServiceAsync
 * directly with a case-insensitive dictionary, block until the task finishes, and run dataset
 * replies through ParseDataSetResponse.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
	public static partial class QlmLicenseWebServiceExtensions
	{
		/// <summary>
		/// The tuple names must match the service's parameter names exactly, because
		/// InvokeWebService receives only these strings, not the C# argument names.
		/// </summary>
		public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
		{
			return InvokeWebService(instance, webServiceUrl, "AddLicenseSettingsTemplate", new (string, object)[]
			{
				("eTemplateName", eTemplateName),
				("templateCategory", templateCategory),
				("licenseInfoXml", licenseInfoXml)
			});
		}

		/// <summary>
		/// Sends the same values as AddLicenseSettingsTemplate plus templateID, boxed as an int
		/// inside the object slot of its tuple.
		/// </summary>
		public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
		{
			return InvokeWebService(instance, webServiceUrl, "UpdateLicenseSettingsTemplate", new (string, object)[]
			{
				("eTemplateName", eTemplateName),
				("templateID", templateID),
				("templateCategory", templateCategory),
				("licenseInfoXml", licenseInfoXml)
			});
		}

		/// <summary>
		/// Needs both the template name and its numeric ID; the reply string is returned as is.
		/// </summary>
		public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
		{
			return InvokeWebService(instance, webServiceUrl, "DeleteLicenseSettingsTemplate", new (string, object)[]
			{
				("eTemplateName", eTemplateName),
				("templateID", templateID)
			});
		}

		/// <summary>
		/// Passes Array.Empty rather than a new array, so a call that takes no parameters allocates
		/// no list.
		/// </summary>
		public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
		{
			return InvokeWebService(instance, webServiceUrl, "ValidateQlmDll", Array.Empty<(string, object)>());
		}

		/// <summary>
		/// The two period arguments are sent as ints and the search and affiliate values as
		/// strings, in the order listed.
		/// </summary>
		public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
		{
			return InvokeWebService(instance, webServiceUrl, "GetDashboardInfoEx", new (string, object)[]
			{
				("eCustomSearch", eCustomSearch),
				("recentOrdersPeriod", recentOrdersPeriod),
				("upcomingRenewalsPeriod", upcomingRenewalsPeriod),
				("affiliateID", affiliateID)
			});
		}

		/// <summary>
		/// Sends the activation key, computer key and computer ID, and returns the service reply
		/// without reading it.
		/// </summary>
		public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
		{
			return InvokeWebService(instance, webServiceUrl, "GetDashboardLicenseInfo", new (string, object)[]
			{
				("eActivationKey", eActivationKey),
				("computerKey", computerKey),
				("computerID", computerID)
			});
		}

		/// <summary>
		/// Sends event fields for the server to record; the reply string is handed back unparsed.
		/// </summary>
		public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
		{
			return InvokeWebService(instance, webServiceUrl, "RemoteLogEvent", new (string, object)[]
			{
				("eSource", eSource),
				("eventID", eventID),
				("type", type),
				("category", category),
				("details", details)
			});
		}

		/// <summary>
		/// The raw reply is always returned, and location is overwritten only if the reply parses
		/// and contains License/Location. For example, with a reply whose root holds License with
		/// Location "Office", location becomes "Office"; if either step finds nothing, the caller's
		/// value stays.
		/// </summary>
		public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetFloatingLicenseLocation", new (string, object)[]
			{
				("eActivationKey", eActivationKey)
			});
			// A null root means the reply could not be read as XML, so the lookup is skipped.
			XElement xElement = ParseRootElement(text);
			if (xElement != null)
			{
				// The path is matched one element name at a time, from License down to Location.
				XElement xElement2 = FindElement(xElement, new string[]
				{
					"License",
					"Location"
				});
				if (xElement2 != null)
				{
					location = xElement2.Value;
				}
			}
			return text;
		}

		/// <summary>
		/// Write counterpart of GetFloatingLicenseLocation; it sends the location as a plain string
		/// parameter.
		/// </summary>
		public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
		{
			return InvokeWebService(instance, webServiceUrl, "SetFloatingLicenseLocation", new (string, object)[]
			{
				("eActivationKey", eActivationKey),
				("location", location)
			});
		}

		/// <summary>
		/// value is passed on as an out argument of ParseStringResponse, so it is always assigned
		/// by that call. The returned string is the one the parser gives back, which replaces the
		/// raw reply.
		/// </summary>
		public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetServerPropertyEx", new (string, object)[]
			{
				("eProperty", eProperty),
				("category", category)
			});
			// text is both input and output here: the raw reply goes in and its replacement comes
			// out.
			QlmLicenseWebServiceExtensions.ParseStringResponse(text, "value", out value, out text);
			return text;
		}

		/// <summary>
		/// dataSet is passed by ref to the parser, so whether the caller's value is replaced is up
		/// to ParseDataSetResponse; the method returns the parser's output text.
		/// </summary>
		public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
		{
			string text = InvokeWebService(instance, webServiceUrl, "DownloadServerProperties", new (string, object)[]
			{
				("eFilter", eFilter)
			});
			QlmLicenseWebServiceExtensions.ParseDataSetResponse(text, ref dataSet, out text);
			return text;
		}

		/// <summary>
		/// Works like GetServerPropertyEx, but the value is read as a DateTime under the name
		/// subscriptionExpiryDate and passed by ref.
		/// </summary>
		public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetSubscriptionExpiryDate", new (string, object)[]
			{
				("eActivationKey", eActivationKey),
				("eComputerKey", eComputerKey)
			});
			QlmLicenseWebServiceExtensions.ParseDateTimeResponse(text, "subscriptionExpiryDate", ref subscriptionExpiryDate, out text);
			return text;
		}

		/// <summary>
		/// Sends the properties XML string as is; nothing here checks or parses it before sending.
		/// </summary>
		public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
		{
			return InvokeWebService(instance, webServiceUrl, "UploadServerProperties", new (string, object)[]
			{
				("ePropertiesXml", ePropertiesXml)
			});
		}

		/// <summary>
		/// Same request shape as UploadServerProperties, but it names the service operation
		/// UploadServerPropertiesEx.
		/// </summary>
		public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
		{
			return InvokeWebService(instance, webServiceUrl, "UploadServerPropertiesEx", new (string, object)[]
			{
				("ePropertiesXml", ePropertiesXml)
			});
		}

		/// <summary>
		/// Sends a batch of properties as one XML string; SetServerProperty below sets a single
		/// named property.
		/// </summary>
		public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
		{
			return InvokeWebService(instance, webServiceUrl, "SetServerProperties", new (string, object)[]
			{
				("ePropertiesXml", ePropertiesXml)
			});
		}

		/// <summary>
		/// The property is identified by name and category, and value is sent as a string.
		/// </summary>
		public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
		{
			return InvokeWebService(instance, webServiceUrl, "SetServerProperty", new (string, object)[]
			{
				("ePropertyName", ePropertyName),
				("propertyCategory", propertyCategory),
				("value", value)
			});
		}

		/// <summary>
		/// Every filter is sent on every call, including both DateTime bounds and the simulate
		/// flag, so the caller must supply all of them.
		/// </summary>
		public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
		{
			return InvokeWebService(instance, webServiceUrl, "ArchiveLicenses", new (string, object)[]
			{
				("eActivationKeys", eActivationKeys),
				("revoked", revoked),
				("expiredTrials", expiredTrials),
				("expiredDays", expiredDays),
				("from", from),
				("to", to),
				("simulate", simulate)
			});
		}

		/// <summary>
		/// Takes the keys as a single string, the same form as the eActivationKeys argument of
		/// ArchiveLicenses.
		/// </summary>
		public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
		{
			return InvokeWebService(instance, webServiceUrl, "UnarchiveLicenses", new (string, object)[]
			{
				("eActivationKeys", eActivationKeys)
			});
		}

		/// <summary>
		/// The array is replaced only when ParseStringCollectionResponse returns true; otherwise
		/// the caller's array is kept. The returned string is the parser's output text.
		/// </summary>
		public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetGenericEmailProviders", Array.Empty<(string, object)>());
			StringCollection stringCollection;
			if (QlmLicenseWebServiceExtensions.ParseStringCollectionResponse(text, "genericEmailProviders", out stringCollection, out text))
			{
				// A fresh array sized to the collection, for example three providers give a
				// length-3 array, receives a copy of the parsed entries.
				genericEmailProviders = new string[stringCollection.Count];
				stringCollection.CopyTo(genericEmailProviders, 0);
			}
			return text;
		}

		/// <summary>
		/// Same pattern as GetGenericEmailProviders, reading the bannedEmailProviders element.
		/// </summary>
		public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetBannedEmailProviders", Array.Empty<(string, object)>());
			StringCollection stringCollection;
			if (QlmLicenseWebServiceExtensions.ParseStringCollectionResponse(text, "bannedEmailProviders", out stringCollection, out text))
			{
				bannedEmailProviders = new string[stringCollection.Count];
				stringCollection.CopyTo(bannedEmailProviders, 0);
			}
			return text;
		}

		/// <summary>
		/// The count is written only when Orders/NonInstalledOrders exists and its text parses as
		/// an int. A value "12" sets 12, while an empty or non-numeric value keeps the caller's
		/// count.
		/// </summary>
		public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetNonInstalledOrdersCountEx", new (string, object)[]
			{
				("eFilter", eFilter)
			});
			XElement xElement = ParseRootElement(text);
			if (xElement != null)
			{
				XElement xElement2 = FindElement(xElement, new string[]
				{
					"Orders",
					"NonInstalledOrders"
				});
				if (xElement2 != null)
				{
					int num;
					// TryParse rather than Parse, so a malformed number leaves the ref value
					// unchanged instead of throwing.
					if (int.TryParse(xElement2.Value, out num))
					{
						nonInstalledOrdersCount = num;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Reads its result from the same Orders/NonInstalledOrders path as
		/// GetNonInstalledOrdersCountEx, but the request filters by license model and a date range
		/// instead of a filter string.
		/// </summary>
		public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
		{
			string text = InvokeWebService(instance, webServiceUrl, "GetNonInstalledOrdersCount", new (string, object)[]
			{
				("licenseModel", licenseModel),
				("minDate", minDate),
				("maxDate", maxDate)
			});
			XElement xElement = ParseRootElement(text);
			if (xElement != null)
			{
				XElement xElement2 = FindElement(xElement, new string[]
				{
					"Orders",
					"NonInstalledOrders"
				});
				if (xElement2 != null)
				{
					int num;
					if (int.TryParse(xElement2.Value, out num))
					{
						nonInstalledOrdersCount = num;
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Sends the key, the computer ID and the DateTime up to which the license may be used
		/// offline.
		/// </summary>
		public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
		{
			return InvokeWebService(instance, webServiceUrl, "CheckOutForOfflineUsage", new (string, object)[]
			{
				("eActivationKey", eActivationKey),
				("computerID", computerID),
				("offlineExpiryDate", offlineExpiryDate)
			});
		}

		/// <summary>
		/// Returns the service reply as is; no token or session value is taken from it here.
		/// </summary>
		public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
		{
			return InvokeWebService(instance, webServiceUrl, "LogIn", new (string, object)[]
			{
				("userName", userName),
				("ePassword", ePassword)
			});
		}

		/// <summary>
		/// sessionToken is replaced only when the reply contains
		/// MobileAppLogin/Result/SessionToken; otherwise the caller's token stays.
		/// </summary>
		public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
		{
			string text = InvokeWebService(instance, webServiceUrl, "MobileAppLogin", new (string, object)[]
			{
				("userName", userName),
				("ePassword", ePassword),
				("deviceId", deviceId),
				("deviceName", deviceName),
				("forceLogin", forceLogin)
			});
			XElement xElement = ParseRootElement(text);
			if (xElement != null)
			{
				// Three names make the path, so a SessionToken under any other parent is ignored.
				XElement xElement2 = FindElement(xElement, new string[]
				{
					"MobileAppLogin",
					"Result",
					"SessionToken"
				});
				if (xElement2 != null)
				{
					sessionToken = xElement2.Value;
				}
			}
			return text;
		}

		/// <summary>
		/// The request goes to MobileAppVerifySessionEx, but the token is read from a
		/// MobileAppVerifySession root path, without the Ex.
		/// </summary>
		public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
		{
			string text = InvokeWebService(instance, webServiceUrl, "MobileAppVerifySessionEx", new (string, object)[]
			{
				("userName", userName),
				("ePassword", ePassword),
				("deviceId", deviceId),
				("deviceName", deviceName)
			});
			XElement xElement = ParseRootElement(text);
			if (xElement != null)
			{
				XElement xElement2 = FindElement(xElement, new string[]
				{
					"MobileAppVerifySession",
					"Result",
					"SessionToken"
				});
				if (xElement2 != null)
				{
					sessionToken = xElement2.Value;
				}
			}
			return text;
		}

		/// <summary>
		/// Sends the stored session token back with the user name and device ID; the reply is not
		/// parsed.
		/// </summary>
		public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
		{
			return InvokeWebService(instance, webServiceUrl, "MobileAppLogout", new (string, object)[]
			{
				("eUserName", eUserName),
				("deviceId", deviceId),
				("sessionToken", sessionToken)
			});
		}

		/// <summary>
		/// The operation it calls is ExecuteSelectScriptEx, with the SQL text as its one eSql
		/// parameter.
		/// </summary>
		internal static string ExecuteSqlDataSet(QlmLicense qlmLicense, string webServiceUrl, string eSql, ref string dataSet)
		{
			// GetAwaiter().GetResult() blocks the calling thread until the reply arrives and lets
			// exceptions surface unwrapped rather than as AggregateException. The dictionary
			// ignores key case, so "eSql" and "ESQL" count as the same key.
			string result = Conversions.CallWebServiceAsync(qlmLicense, webServiceUrl, "ExecuteSelectScriptEx", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
			{
				{
					"eSql",
					eSql
				}
			}, CancellationToken.None).GetAwaiter().GetResult();
			// An empty or null reply is returned as is, and dataSet is left untouched.
			if (!string.IsNullOrEmpty(result))
			{
				QlmLicenseWebServiceExtensions.ParseDataSetResponse(result, ref dataSet, out result);
			}
			return result;
		}

		/// <summary>
		/// Maps a table name to a parameterless Get operation and returns that table through
		/// dataSet. For example, "LicenseHistory" selects GetLicenseHistories.
		/// </summary>
		internal static string DownloadTableData(QlmLicense qlmLicense, string webServiceUrl, string table, ref string dataSet)
		{
			string result = string.Empty;
			string webServicMethod = string.Empty;
			// A switch on a null string would simply match no case; this guard makes the null case
			// explicit, leaving the method name empty.
			if (table != null)
			{
				switch (table)
				{
					case "CustomerEndUsers":
						webServicMethod = "GetCustomerEndUsers";
						break;
					case "AccessTokens":
						webServicMethod = "GetAccessTokens";
						break;
					case "PendingOrders":
						webServicMethod = "GetPendingOrders";
						break;
					case "ResellerUsers":
						webServicMethod = "GetResellerUsers";
						break;
					case "CustomerData":
						webServicMethod = "GetCustomerData";
						break;
					case "CollectedError":
						webServicMethod = "GetCollectedErrors";
						break;
					case "CustomerHistory":
						webServicMethod = "GetCustomerHistories";
						break;
					case "CollectedData":
						webServicMethod = "GetCollectedData";
						break;
					case "LicenseHistory":
						webServicMethod = "GetLicenseHistories";
						break;
					case "EmailMessages":
						webServicMethod = "GetEmailMessages";
						break;
					case "LicensingPortalUsers":
						webServicMethod = "GetLicensingPortalUsers";
						break;
					case "LicenseStatusReports":
						webServicMethod = "GetLicenseStatusReports";
						break;
				}
			}
			// An empty parameter dictionary is sent, because every mapped operation takes no
			// arguments.
			result = Conversions.CallWebServiceAsync(qlmLicense, webServiceUrl, webServicMethod, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), CancellationToken.None).GetAwaiter().GetResult();
			if (!string.IsNullOrEmpty(result))
			{
				QlmLicenseWebServiceExtensions.ParseDataSetResponse(result, ref dataSet, out result);
			}
			return result;
		}

		/// <summary>
		/// Loads the XML and returns the contents of /NewDataSet/Config/Private. Empty input, a
		/// missing node or any load error all give an empty string.
		/// </summary>
		private static string ExtractXmlResultText(string ObjectXml)
		{
			string result = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(ObjectXml))
				{
					return result;
				}
				// A null XmlResolver stops the parser from fetching external resources that the
				// document refers to.
				XmlDocument xmlDocument = new XmlDocument
				{
					XmlResolver = null
				};
				xmlDocument.LoadXml(ObjectXml);
				// The path is absolute, so it matches only when NewDataSet is the document root.
				XmlNode xmlNode = xmlDocument.SelectSingleNode("/NewDataSet/Config/Private");
				if (xmlNode != null)
				{
					result = xmlNode.InnerXml;
					// InnerXml keeps child markup; InnerText is tried only when that comes back
					// empty.
					if (string.IsNullOrEmpty(result))
					{
						result = xmlNode.InnerText;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Sends the key to GetLicensingPortalUserKey and blocks until the reply arrives, returning
		/// it without any parsing.
		/// </summary>
		internal static string SendActivationKeyRequest(QlmLicense qlmLicense, string webServiceUrl, string eActivationKey)
		{
			return Conversions.CallWebServiceAsync(qlmLicense, webServiceUrl, "GetLicensingPortalUserKey", new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
			{
				{
					"eActivationKey",
					eActivationKey
				}
			}, CancellationToken.None).GetAwaiter().GetResult();
		}
	}
}
