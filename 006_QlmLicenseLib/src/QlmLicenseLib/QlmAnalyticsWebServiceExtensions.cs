/*
 * Wraps the server's analytics operations as extension methods on QlmLicense. Each one packs its
 * arguments into name/value pairs and sends them by operation name through the private
 * CallWebService helper, which blocks until WebServiceTransport returns the raw response string.
 * Operations that return rows pass that string to
 * QlmLicenseWebServiceExtensions.ParseDataSetResponse, which fills the dataSet out value and the
 * string the method returns. GetAnalyticsInfo instead turns the response into an AnalyticsInfo
 * through ParseAnalyticsInfo and GetNodeValue. The class holds no state of its own between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Net.Http;
using QlmAspService;

namespace QlmLicenseLib
{
    public static class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Returns the server's response text as received; nothing is checked or parsed here, so
        /// callers interpret success or failure themselves.
        /// </summary>
        public static string AnalyticsAddInstallEx(this QlmLicense license, string pdcUrl, 
	        string encryptedSoftwareVersion, string osVersion, string computerName, string computerID, 
	        string activationKey, string computerkey, bool trial, string productName, 
	        int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
	        // The first element of each pair is the parameter name the server sees; this method
	        // sends the version as "eSoftwareVersion" while AnalyticsUpdateInstallEx sends
	        // "softwareVersion", and the int and bool values travel as boxed objects for the
	        // transport to format.
	        string resp = license.CallWebService(pdcUrl, "AnalyticsAddInstallEx", 
		        ("eSoftwareVersion", encryptedSoftwareVersion),
		        ("osVersion", osVersion),
		        ("computerName", computerName),
		        ("computerID", computerID),
		        ("activationKey", activationKey),
		        ("computerKey", computerkey),
		        ("trial", trial),
		        ("productName", productName),
		        ("majorVersion", majorVersion),
		        ("minorVersion", minorVersion),
		        ("customData1", customData1),
		        ("customData2", customData2),
		        ("customData3", customData3));
	
	        return resp;
        }

        public static string AnalyticsUpdateInstallEx(this QlmLicense license, string pdcUrl,
	        string encryptedInstallID, string softwareVersion, string osVersion, string computerName, string computerID,
	        string activationKey, string computerKey, bool trial, string productName,
	        int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
	        // Same argument set as AnalyticsAddInstallEx, except that the install is identified by
	        // the encrypted install ID rather than an encrypted software version.
	        string resp = license.CallWebService(pdcUrl, "AnalyticsUpdateInstallEx",
		        ("eInstallID", encryptedInstallID),
		        ("softwareVersion", softwareVersion),
		        ("osVersion", osVersion),
		        ("computerName", computerName),
		        ("computerID", computerID),
		        ("activationKey", activationKey),
		        ("computerKey", computerKey),
		        ("trial", trial),
		        ("productName", productName),
		        ("majorVersion", majorVersion),
		        ("minorVersion", minorVersion),
		        ("customData1", customData1),
		        ("customData2", customData2),
		        ("customData3", customData3));
	
	        return resp;
        }

        /// <summary>
        /// Only the encrypted install ID is sent; no timestamp goes from the client.
        /// </summary>
        public static string AnalyticsUpdateLastAccessedDate(this QlmLicense license, string pdcUrl, string encryptedInstallID)
        {
	        string resp = license.CallWebService(pdcUrl, "AnalyticsUpdateLastAccessedDate",
		        ("eInstallID", encryptedInstallID));
	
	        return resp;
        }

        public static string AnalyticsRemoveInstall(this QlmLicense license, string pdcUrl, string eInstallID)
        {
	        // The remote operation is named "RemoveInstall", without the "Analytics" prefix the
	        // wrapper carries, so renaming either side breaks the call.
	        string resp = license.CallWebService(pdcUrl, "RemoveInstall", ("eInstallID", eInstallID));
	
	        return resp;
        }

        public static string AnalyticsGetAllInstalls(this QlmLicense license, string pdcUrl, string eFilter, out string dataSet)
        {
	        string resp = license.CallWebService(pdcUrl, "AnalyticsGetAllInstalls", ("eFilter", eFilter));
	        // dataSet must be assigned before it can be passed by ref, so it starts empty; resp is
	        // reused as the out target, so the method returns what ParseDataSetResponse yields
	        // rather than the raw response.
	        dataSet = String.Empty;
	        QlmLicenseWebServiceExtensions.ParseDataSetResponse(resp, ref dataSet, out resp);
	        return resp;
        }

        public static string AnalyticsGetInstallsByDay(this QlmLicense license, string pdcUrl,
	        string eFilter, string dateField, out string dataSet)
        {
	        // Differs from AnalyticsGetUsersPerDay only in the remote operation name; dateField is
	        // sent exactly as given.
	        string resp = license.CallWebService(pdcUrl, "AnalyticsGetInstallsByDay", ("eFilter", eFilter), ("dateField", dateField));
	        dataSet = String.Empty;
	        QlmLicenseWebServiceExtensions.ParseDataSetResponse(resp, ref dataSet, out resp);
	        return resp;
        }

        public static string AnalyticsGetUsersPerDay(this QlmLicense license, string pdcUrl,
	        string eFilter, string dateField, out string dataSet)
        {
	        string resp = license.CallWebService(pdcUrl, "AnalyticsGetUsersPerDay", ("eFilter", eFilter), ("dateField", dateField));
	        dataSet = String.Empty;
	        QlmLicenseWebServiceExtensions.ParseDataSetResponse(resp, ref dataSet, out resp);
	        return resp;
        }

        public static string AnalyticsDeleteInstall(this QlmLicense license, string pdcUrl, string eInstallID)
        {
	        // Like AnalyticsRemoveInstall, this calls an operation with no "Analytics" prefix and
	        // returns the server text unparsed.
	        string resp = license.CallWebService(pdcUrl, "DeleteInstall", ("eInstallID", eInstallID));
	        return resp;
        }

        public static string AnalyticsDeleteInstalls(this QlmLicense license, string pdcUrl, string eFilter)
        {
	        // Sends an encrypted filter instead of a single ID, so which installs are removed
	        // depends on how the server applies that filter.
	        string resp = license.CallWebService(pdcUrl, "DeleteInstalls", ("eFilter", eFilter));
	        return resp;
        }

        public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(this QlmLicense license, string pdcUrl, string eActivationKey, String computerID)
        {
            string resp = license.CallWebService(pdcUrl, "GetAnalyticsInfo", ("eActivationKey", eActivationKey), ("computerID", computerID));
  
	        // ParseAnalyticsInfo always builds an object, so this never returns null; callers must
	        // check ErrorMessage to tell a failed call from a real result.
	        QlmAspService.AnalyticsInfo info = ParseAnalyticsInfo(resp);
  
	        return info;
        }

        /// <summary>
        /// Helper method to call web service and return string response
        /// </summary>
        private static string CallWebService(this QlmLicense license, string webServiceUrl, string methodName, params (string key, object value)[] parameters)
        {
            // Keys compare case-insensitively, so passing ("a", 1) and then ("A", 2) leaves a
            // single entry holding 2; the later pair always overwrites the earlier one.
            var arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var (key, value) in parameters)
            {
                arguments[key] = value;
            }
            // Blocks the calling thread until the asynchronous transport finishes, with no token
            // to cancel it; GetResult rethrows the transport's own exception rather than an
            // AggregateException.
            return WebServiceTransport.InvokeAsync(license, webServiceUrl, null, methodName, arguments, System.Threading.CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// This never throws. Null or empty input and XML errors are all reported through
        /// ErrorMessage, and a response that does not start with '&lt;' yields an info object with
        /// default values and that text as its error.
        /// </summary>
        private static QlmAspService.AnalyticsInfo ParseAnalyticsInfo(string xmlResponse)
        {
            // Created up front so every exit path, including the empty and error cases, returns
            // the same kind of populated object.
            QlmAspService.AnalyticsInfo info = new QlmAspService.AnalyticsInfo();

            if (string.IsNullOrEmpty(xmlResponse))
            {
                info.ErrorMessage = "Empty response from server";
                return info;
            }

            try
            {
                // Check if response is XML
                if (xmlResponse.TrimStart().StartsWith("<"))
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops LoadXml from fetching external DTDs or entities named
                    // in the response.
                    doc.XmlResolver = null;
                    // The text is trimmed again because whitespace before an XML declaration makes
                    // LoadXml throw.
                    doc.LoadXml(xmlResponse.TrimStart());

                    // Try <AnalyticsInfo> root element or <ai>
                    XmlNode aiNode = doc.SelectSingleNode("//AnalyticsInfo") ?? doc.SelectSingleNode("//ai");
                    // If neither element is present, every field keeps its default, and only an
                    // error element can still set ErrorMessage.
                    if (aiNode != null)
                    {
                        info.InstallID = GetNodeValue(aiNode, "InstallID");
                        info.ActivationKey = GetNodeValue(aiNode, "ActivationKey");
                        info.ComputerID = GetNodeValue(aiNode, "ComputerID");
                        info.ComputerKey = GetNodeValue(aiNode, "ComputerKey");
                        info.ComputerName = GetNodeValue(aiNode, "ComputerName");
                        info.CustomData1 = GetNodeValue(aiNode, "CustomData1");
                        info.CustomData2 = GetNodeValue(aiNode, "CustomData2");
                        info.CustomData3 = GetNodeValue(aiNode, "CustomData3");
                        info.SwVersion = GetNodeValue(aiNode, "SwVersion");
                        info.OsVersion = GetNodeValue(aiNode, "OsVersion");
                        info.ErrorMessage = GetNodeValue(aiNode, "ErrorMessage");
                        info.InfoMessage = GetNodeValue(aiNode, "InfoMessage");
                        info.WarningMessage = GetNodeValue(aiNode, "WarningMessage");

                        int intVal;
                        // TryParse sets its out value to 0 on failure, so a missing element or
                        // text like "abc" gives MajorVersion 0 instead of an exception; reusing
                        // intVal carries nothing over because every call assigns it.
                        int.TryParse(GetNodeValue(aiNode, "MajorVersion"), out intVal);
                        info.MajorVersion = intVal;
                        int.TryParse(GetNodeValue(aiNode, "MinorVersion"), out intVal);
                        info.MinorVersion = intVal;
                        // bool.TryParse accepts "True" or "false" in any letter case, but "1" or
                        // "yes" fail and become false.
                        bool.TryParse(GetNodeValue(aiNode, "Trial"), out bool boolVal);
                        info.Trial = boolVal;
                        info.ProductName = GetNodeValue(aiNode, "ProductName");
                        int.TryParse(GetNodeValue(aiNode, "IdleDays"), out intVal);
                        info.IdleDays = intVal;
                        int.TryParse(GetNodeValue(aiNode, "DaysInstalled"), out intVal);
                        info.DaysInstalled = intVal;
                        int.TryParse(GetNodeValue(aiNode, "DaysUsed"), out intVal);
                        info.DaysUsed = intVal;

                        DateTime dateVal;
                        // The format must match exactly: four-digit year, two-digit month and day,
                        // a space, then 24-hour time with seconds. A "T" separator, missing
                        // seconds or an empty element all fail and leave DateTime.MinValue, and a
                        // parsed value has Kind Unspecified.
                        DateTime.TryParseExact(GetNodeValue(aiNode, "InstallDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out dateVal);
                        info.InstallDate = dateVal;
                        DateTime.TryParseExact(GetNodeValue(aiNode, "LastAccessedDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out dateVal);
                        info.LastAccessedDate = dateVal;
                        DateTime.TryParseExact(GetNodeValue(aiNode, "UninstallDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out dateVal);
                        info.UninstallDate = dateVal;
                        DateTime.TryParseExact(GetNodeValue(aiNode, "ExpiryDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out dateVal);
                        info.ExpiryDate = dateVal;
                    }

                    // Check for error node
                    XmlNode errorNode = doc.SelectSingleNode("//error");
                    // An error element anywhere in the document overrides any ErrorMessage already
                    // taken from the info node.
                    if (errorNode != null)
                    {
                        info.ErrorMessage = errorNode.InnerText;
                    }
                }
                else
                {
                    // Text that is not XML is passed through whole as the error message, with all
                    // other fields left at their defaults.
                    info.ErrorMessage = xmlResponse;
                }
            }
            catch (Exception ex)
            {
                // Catches malformed XML from LoadXml as well as XPath failures, so the caller sees
                // the parser's message behind a fixed prefix rather than an exception.
                info.ErrorMessage = "Error parsing response: " + ex.Message;
            }

            return info;
        }

        private static string GetNodeValue(XmlNode parent, string nodeName)
        {
            XmlNode node = parent.SelectSingleNode(nodeName);
            // nodeName is evaluated as a relative XPath, so it matches only a direct child with
            // that exact, case-sensitive name; a missing child yields an empty string, never null.
            return node?.InnerText ?? string.Empty;
        }
    }
}
