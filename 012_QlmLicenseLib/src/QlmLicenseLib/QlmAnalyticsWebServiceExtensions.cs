/*
 * Extension methods on QlmLicense that call analytics operations of a web service and return its
 * reply. Each public method packs its arguments into name/value pairs under a request name and
 * hands them to the private Send. Send fills a parameter dictionary, calls
 * AnalyticsRequestBuilder.SendAsync and blocks until the reply string arrives. The three query
 * methods then pass that reply to AnalyticsDataSetReader.ReadDataSet. GetAnalyticsInfo instead
 * parses the XML reply into an AnalyticsInfo through XmlToAnalyticsInfo and GetNodeValue.
 */
using System;
using QlmLicenseLib;
using System.Xml;
using System.Globalization;

namespace QlmLicenseLib
{	public static class QlmAnalyticsWebServiceExtensions
	{
		/// <summary>
		/// The quoted names such as "OSVersion" are the parameter names sent to the service, so
		/// their spelling must match what it expects. The flag and version numbers are passed as
		/// bool and int objects, not strings. The reply is returned unchanged.
		/// </summary>
		public static string AnalyticsAddInstallEx(this QlmLicense license, string webServiceUrl, string eSoftwareVersion, string osVersion, string computerName,
			string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion,
			string customData1, string customData2, string customData3)
		{ string text = license.Send(webServiceUrl, "analyticsAddInstallEx",
					( "softwareVersion", eSoftwareVersion),
					( "OSVersion", osVersion),
					( "computerName", computerName),
					( "computerID", computerID),
					( "activationKey", activationKey),
					( "computerKey", computerKey),
					( "trial", trial),
					( "productName", productName),
					( "majorVersion", majorVersion),
					( "minorVersion", minorVersion),
					( "customData1", customData1),
					( "customData2", customData2),
					( "customData3", customData3)
				);
			return text;
		}
		/// <summary>
		/// Sends the same fields as AnalyticsAddInstallEx, with installID placed first to identify
		/// the record being updated.
		/// </summary>
		public static string AnalyticsUpdateInstallEx(this QlmLicense license, string webServiceUrl, string eInstallID, string softwareVersion, string osVersion, string computerName,
			string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion,
			string customData1, string customData2, string customData3)
		{ string text = license.Send(webServiceUrl, "analyticsUpdateInstallEx",
					( "installID", eInstallID),
					( "softwareVersion", softwareVersion),
					( "OSVersion", osVersion),
					( "computerName", computerName),
					( "computerID", computerID),
					( "activationKey", activationKey),
					( "computerKey", computerKey),
					( "trial", trial),
					( "productName", productName),
					( "majorVersion", majorVersion),
					( "minorVersion", minorVersion),
					( "customData1", customData1),
					( "customData2", customData2),
					( "customData3", customData3)
				);
			return text;
		}
		/// <summary>
		/// Only the install ID is sent, and the raw reply is returned.
		/// </summary>
		public static string AnalyticsUpdateLastAccessedDate(this QlmLicense license, string webServiceUrl, string eInstallID)
		{ string text = license.Send(webServiceUrl, "analyticsUpdateLastAccessedDate",
					( "installID", eInstallID)
				);
			return text;
		}
		/// <summary>
		/// Uses the analyticsRemoveInstall request with only the install ID; the reply text is
		/// passed straight back.
		/// </summary>
		public static string AnalyticsRemoveInstall(this QlmLicense license, string webServiceUrl, string eInstallID)
		{ string text = license.Send(webServiceUrl, "analyticsRemoveInstall",
					( "installID", eInstallID)
				);
			return text;
		}
		public static string AnalyticsGetAllInstalls(this QlmLicense license, string webServiceUrl, string eFilter, out string dataSet)
		{ string text = license.Send(webServiceUrl, "analyticsGetAllInstalls",
					( "filter", eFilter)
				);
			// The out parameter must be assigned before it can be passed by ref. If ReadDataSet
			// leaves it unchanged, the caller receives an empty string.
			dataSet = string.Empty;
			// The reply is both the input and a ref target, so ReadDataSet may replace the text
			// this method returns as well as fill dataSet.
			AnalyticsDataSetReader.ReadDataSet(text, ref dataSet, ref text);
			return text;
		}
		public static string AnalyticsGetInstallsByDay(this QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
		{ string text = license.Send(webServiceUrl, "analyticsGetInstallsByDay",
					( "filter", eFilter),
					( "dateField", dateField)
				);
			dataSet = string.Empty;
			AnalyticsDataSetReader.ReadDataSet(text, ref dataSet, ref text);
			return text;
		}
		public static string AnalyticsGetUsersPerDay(this QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
		{ string text = license.Send(webServiceUrl, "analyticsGetUsersPerDay",
					( "filter", eFilter),
					( "dateField", dateField)
				);
			dataSet = string.Empty;
			AnalyticsDataSetReader.ReadDataSet(text, ref dataSet, ref text);
			return text;
		}
		public static string AnalyticsDeleteInstall(this QlmLicense license, string webServiceUrl, string eInstallID)
		{ string text = license.Send(webServiceUrl, "analyticsDeleteInstall",
					( "installID", eInstallID)
				);
			return text;
		}
		/// <summary>
		/// Sends a filter rather than a single install ID, and returns the service reply as-is.
		/// </summary>
		public static string AnalyticsDeleteInstalls(this QlmLicense license, string webServiceUrl, string eFilter)
		{ string text = license.Send(webServiceUrl, "analyticsDeleteInstalls",
					( "filter", eFilter)
				);
			return text;
		}
		/// <summary>
		/// The activation key and computer ID are sent as activationKey and computerId. The reply
		/// is parsed, so the caller always gets an AnalyticsInfo object, with any failure reported
		/// in its Error field.
		/// </summary>
		public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(this QlmLicense license, string webServiceUrl,
			string eActivationKey, string computerID)
		{ string xmlResponse = license.Send(webServiceUrl, "analyticsGetInfo",
				("activationKey", eActivationKey),
				("computerId", computerID));
			var info = XmlToAnalyticsInfo(xmlResponse);
			return info;
		}

		/// <summary>
		/// Pairs are written through the dictionary indexer, so a repeated name replaces the
		/// earlier value instead of throwing.
		/// </summary>
		private static string Send(this QlmLicense license, string webServiceUrl, string request,
			params (string, object)[] parameters)
		{ var dic = ParameterDictionaryFactory.Create(SelfHolder379.Get());
			foreach (var pair in parameters)
				dic[pair.Item1] = pair.Item2;
			var task = AnalyticsRequestBuilder.SendAsync(license, webServiceUrl, request, dic, HeaderProvider.GetHeaders());
			// Blocks the calling thread until the request completes. GetResult rethrows a task
			// failure as the original exception rather than an AggregateException.
			string result = task.GetAwaiter().GetResult();
			return result;
		}

		private static QlmAspService.AnalyticsInfo XmlToAnalyticsInfo(string xmlString)
		{ var response = new QlmAspService.AnalyticsInfo();
			// Here true means the input is null or empty. In that case only the empty-buffer error
			// is set and no parsing is attempted.
			bool bValid = string.IsNullOrEmpty(xmlString);

			if (bValid)
				response.Error = Resources.XML_BUFFER_EMPTY;
			else try
			{ bValid = StreamReaderFactory.Read(xmlString).StartsWith(Resources.XML_HEADER);

				if (bValid)
				{ var xmlDocument = new XmlDocument();

					// With no resolver, LoadXml does not fetch external resources such as DTDs or
					// entities referenced by the reply.
					xmlDocument.XmlResolver = null;
					xmlDocument.LoadXml(xmlString);
					var infoNode = xmlDocument.SelectSingleNode("/QLM5");

					// If the absolute path finds nothing, the relative path is tried before giving
					// up on the root element.
					if (infoNode == null)
						infoNode = xmlDocument.SelectSingleNode("QLM5");

					if (infoNode != null)
					{ response.SoftwareVersion = GetNodeValue(infoNode, "softwareVersion");
						response.OSVersion = GetNodeValue(infoNode, "OSVersion");
						response.ComputerName = GetNodeValue(infoNode, "computerName");
						response.ComputerID = GetNodeValue(infoNode, "computerID");
						response.ActivationKey = GetNodeValue(infoNode, "activationKey");
						response.ComputerKey = GetNodeValue(infoNode, "computerKey");
						response.CustomData1 = GetNodeValue(infoNode, "customData1");
						response.CustomData2 = GetNodeValue(infoNode, "customData2");
						response.CustomData3 = GetNodeValue(infoNode, "customData3");
						response.InstallID = GetNodeValue(infoNode, "installID");
						// This value can be replaced by the /QLM5/error lookup further down.
						response.Error = GetNodeValue(infoNode, "error");
						response.ProductName = GetNodeValue(infoNode, "productName");
						response.Tag = GetNodeValue(infoNode, "tag");

						int majorVersion;
						// If the text is missing or not a number, TryParse leaves the value at 0.
						// For example, an empty node or "abc" both become MajorVersion 0.
						int.TryParse(GetNodeValue(infoNode, "majorVersion"), out majorVersion);
						response.MajorVersion = majorVersion;

						int minorVersion;
						int.TryParse(GetNodeValue(infoNode, "minorVersion"), out minorVersion);
						response.MinorVersion = minorVersion;

						bool trial;
						// bool.TryParse accepts "true" or "false" in any letter case. Other text,
						// such as "1", gives false.
						bool.TryParse(GetNodeValue(infoNode, "trial"), out trial);
						response.Trial = trial;
						response.Email = GetNodeValue(infoNode, "email");

						int status;
						int.TryParse(GetNodeValue(infoNode, "status"), out status);
						response.Status = status;

						int productID;
						int.TryParse(GetNodeValue(infoNode, "productID"), out productID);
						response.ProductID = productID;

						int usageCount;
						int.TryParse(GetNodeValue(infoNode, "usageCount"), out usageCount);
						response.UsageCount = usageCount;

						DateTime installDate;
						// Only the exact yyyy-MM-dd form parses. A value with a time part, or an
						// empty node, leaves installDate at DateTime.MinValue.
						DateTime.TryParseExact(GetNodeValue(infoNode, "installDate"), "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out installDate);
						response.InstallDate = installDate;

						DateTime lastAccessedDate;
						DateTime.TryParseExact(GetNodeValue(infoNode, "lastAccessedDate"), "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out lastAccessedDate);
						response.LastAccessedDate = lastAccessedDate;

						DateTime uninstallDate;
						DateTime.TryParseExact(GetNodeValue(infoNode, "uninstallDate"), "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out uninstallDate);
						response.UninstallDate = uninstallDate;

						DateTime lastModifiedDate;
						DateTime.TryParseExact(GetNodeValue(infoNode, "lastModifiedDate"), "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out lastModifiedDate);
						response.LastModifiedDate = lastModifiedDate;
					}
					// When the root is QLM5 and it has an error child, this sets Error a second
					// time with the same value.
					var errorNode = xmlDocument.SelectSingleNode("/QLM5/error");

					if (errorNode != null)
						response.Error = errorNode.InnerText;
				}
				else
					response.Error = "XmlToAnalyticsInfo(xmlString: (string))" + ": unexpected reply header";
			}catch (Exception ex)																	                      // NOSONAR
				{	response.Error = "XmlToAnalyticsInfo(xmlString: (string))" + ": EXCEPTION: " + ExceptionFormatter.Format(ex);
				}
			return response;
		}

		/// <summary>
		/// The name is used as a relative XPath, so only direct child elements of parent are
		/// matched.
		/// </summary>
		private static string GetNodeValue(XmlNode parent, string name)
		{ var node = parent.SelectSingleNode(name);
			// A missing child gives null, which is then turned into an empty string. Callers never
			// see null, and the TryParse calls above fall back to their defaults.
			var result = node != null ? node.InnerText : null;

			if (result == null)
				result = string.Empty;
			return result;
		}
	}
}
