/*
 * Wraps analytics calls to a license web service, one static method per remote operation, each
 * returning the service's reply as a string. Every method packs its arguments into name/value
 * tuples and passes them to QlmWebServiceInvoke, which builds a dictionary and blocks on
 * WebServiceTransport.InvokeAsync. The three query methods then split the reply with
 * QlmLicenseWebServiceExtensions.ParseDataSetResponse into a data-set string and a returned
 * response. GetAnalyticsInfo instead reads the XML reply into a QlmAspService.AnalyticsInfo
 * through ParseAnalyticsInfoXmlResponse and SelectNodeInnerTextOrDefault.
 */
using System.Collections.Generic;
using System.Threading;

namespace QlmLicenseLib
{
    public static class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Sends thirteen values, with the tuple names used as the request keys; the bool and int
        /// arguments go in boxed as objects, and their encoding on the wire is left to
        /// WebServiceTransport.
        /// </summary>
        public static string AnalyticsAddInstallEx(QlmLicense license, string webServiceUrl, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            return license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsAddInstallEx", ("eSoftwareVersion", eSoftwareVersion), ("osVersion", osVersion), ("computerName", computerName), ("computerID", computerID), ("activationKey", activationKey), ("computerKey", computerKey), ("trial", trial), ("productName", productName), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("customData1", customData1), ("customData2", customData2), ("customData3", customData3));
        }

        /// <summary>
        /// Same payload as AnalyticsAddInstallEx, except that it leads with eInstallID to name the
        /// install and sends the version under the key softwareVersion rather than
        /// eSoftwareVersion.
        /// </summary>
        public static string AnalyticsUpdateInstallEx(QlmLicense license, string webServiceUrl, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            return license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsUpdateInstallEx", ("eInstallID", eInstallID), ("softwareVersion", softwareVersion), ("osVersion", osVersion), ("computerName", computerName), ("computerID", computerID), ("activationKey", activationKey), ("computerKey", computerKey), ("trial", trial), ("productName", productName), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("customData1", customData1), ("customData2", customData2), ("customData3", customData3));
        }

        public static string AnalyticsUpdateLastAccessedDate(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsUpdateLastAccessedDate", ("eInstallID", eInstallID));
        }

        public static string AnalyticsRemoveInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsRemoveInstall", ("eInstallID", eInstallID));
        }

        public static string AnalyticsGetAllInstalls(QlmLicense license, string webServiceUrl, string eFilter, out string dataSet)
        {
            string response = license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsGetAllInstalls", ("eFilter", eFilter));
            // Must run before the call: an out parameter can't be passed by ref until it is
            // assigned, and this also leaves dataSet empty if the parser doesn't set it.
            dataSet = string.Empty;
            // The reply is read as the by-value argument before the out argument overwrites the
            // same local, so the parser sees the raw reply and the caller gets whatever response
            // it writes back.
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string AnalyticsGetInstallsByDay(QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string response = license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsGetInstallsByDay", ("eFilter", eFilter), ("dateField", dateField));
            dataSet = string.Empty;
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string AnalyticsGetUsersPerDay(QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string response = license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsGetUsersPerDay", ("eFilter", eFilter), ("dateField", dateField));
            dataSet = string.Empty;
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string AnalyticsDeleteInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsDeleteInstall", ("eInstallID", eInstallID));
        }

        public static string AnalyticsDeleteInstalls(QlmLicense license, string webServiceUrl, string eFilter)
        {
            return license.QlmWebServiceInvoke(webServiceUrl, "AnalyticsDeleteInstalls", ("eFilter", eFilter));
        }

        public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(QlmLicense license, string webServiceUrl, string eActivationKey, string computerID)
        {
            string response = license.QlmWebServiceInvoke(webServiceUrl, "GetAnalyticsInfo", ("eActivationKey", eActivationKey), ("computerID", computerID));
            // Failures don't throw here; they come back in the returned object's ErrorMessage.
            return response.ParseAnalyticsInfoXmlResponse();
        }

        // Build a Dictionary<string,object> of parameters and forward to WebServiceTransport.InvokeAsync
        private static string QlmWebServiceInvoke(this QlmLicense license, string webServiceUrl, string methodName, params (string name, object value)[] parameters)
        {
            // Keys ignore case, so names differing only in case share one entry, and the later
            // tuple's value replaces the earlier one.
            var dict = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var p in parameters)
                dict[p.name] = p.value;
            // Blocks the calling thread until the call finishes and can't be cancelled; GetResult
            // rethrows a task failure as its own exception rather than wrapped in
            // AggregateException.
            return WebServiceTransport.InvokeAsync(license, webServiceUrl, methodName, dict, CancellationToken.None)
                                           .GetAwaiter().GetResult();
        }

        // Parse XML response for analytics info
        private static QlmAspService.AnalyticsInfo ParseAnalyticsInfoXmlResponse(this string response)
        {
            var info = new QlmAspService.AnalyticsInfo();
            // A null or empty reply yields an object with default fields and a fixed error text.
            if (string.IsNullOrEmpty(response))
            {
                info.ErrorMessage = "No response received from the WebService";
                return info;
            }

            try
            {
                // Only a reply that begins with an XML declaration is parsed, after leading
                // whitespace is skipped. Any other text returns an empty object with that text as
                // its error.
                if (response.TrimStart().StartsWith("<?xml"))
                {
                    var xml = new System.Xml.XmlDocument();
                    // With no resolver, external resources named in the document are not fetched
                    // while it loads.
                    xml.XmlResolver = null;
                    // Trimmed again because LoadXml rejects a document whose XML declaration is
                    // preceded by whitespace.
                    xml.LoadXml(response.TrimStart());

                    // Takes the first AnalyticsInfo element at any depth; if there is none, all
                    // fields keep their defaults, though an error element can still set
                    // ErrorMessage below.
                    var node = xml.SelectSingleNode("//AnalyticsInfo") ?? xml.SelectSingleNode("/AnalyticsInfo");
                    if (node != null)
                    {
                        // Each name is looked up as a direct child of the AnalyticsInfo element,
                        // and a missing child gives an empty string rather than null.
                        info.InstallID = node.SelectNodeInnerTextOrDefault("ID");
                        info.ActivationKey = node.SelectNodeInnerTextOrDefault("ActivationKey");
                        info.ComputerID = node.SelectNodeInnerTextOrDefault("ComputerID");
                        info.ComputerKey = node.SelectNodeInnerTextOrDefault("ComputerKey");
                        info.ComputerName = node.SelectNodeInnerTextOrDefault("ComputerName");
                        info.CustomData1 = node.SelectNodeInnerTextOrDefault("CustomData1");
                        info.CustomData2 = node.SelectNodeInnerTextOrDefault("CustomData2");
                        info.CustomData3 = node.SelectNodeInnerTextOrDefault("CustomData3");
                        info.SwVersion = node.SelectNodeInnerTextOrDefault("SwVersion");
                        info.OsVersion = node.SelectNodeInnerTextOrDefault("OsVersion");
                        info.ErrorMessage = node.SelectNodeInnerTextOrDefault("ErrorMessage");
                        info.InfoMessage = node.SelectNodeInnerTextOrDefault("InfoMessage");
                        info.WarningMessage = node.SelectNodeInnerTextOrDefault("WarningMessage");
                        // Missing or non-integer text gives 0: "3" becomes 3, while "" or "3.0"
                        // becomes 0.
                        info.MajorVersion = int.TryParse(node.SelectNodeInnerTextOrDefault("MajorVersion"), out var mj) ? mj : 0;
                        info.MinorVersion = int.TryParse(node.SelectNodeInnerTextOrDefault("MinorVersion"), out var mn) ? mn : 0;
                        // True only when the text parses as a boolean and is true; "TRUE" and
                        // "true" parse, but "1" or "yes" fail and give false.
                        info.Trial = bool.TryParse(node.SelectNodeInnerTextOrDefault("Trial"), out var trl) && trl;
                        info.ProductName = node.SelectNodeInnerTextOrDefault("ProductName");
                        info.IdleDays = int.TryParse(node.SelectNodeInnerTextOrDefault("IdleDays"), out var idle) ? idle : 0;
                        info.DaysInstalled = int.TryParse(node.SelectNodeInnerTextOrDefault("DaysInstalled"), out var di) ? di : 0;
                        info.DaysUsed = int.TryParse(node.SelectNodeInnerTextOrDefault("DaysUsed"), out var du) ? du : 0;

                        // The format has no fractional seconds and no zone, so text carrying
                        // either fails to parse and the field is left at default(DateTime); parsed
                        // values have an unspecified Kind.
                        const string dateFormat = "yyyy-MM-ddTHH:mm:ss";
                        info.InstallDate = System.DateTime.TryParseExact(node.SelectNodeInnerTextOrDefault("InstallDate"), dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var idt) ? idt : default(System.DateTime);
                        info.LastAccessedDate = System.DateTime.TryParseExact(node.SelectNodeInnerTextOrDefault("LastAccessedDate"), dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var ladt) ? ladt : default(System.DateTime);
                        info.UninstallDate = System.DateTime.TryParseExact(node.SelectNodeInnerTextOrDefault("UninstallDate"), dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var udt) ? udt : default(System.DateTime);
                        info.ExpiryDate = System.DateTime.TryParseExact(node.SelectNodeInnerTextOrDefault("ExpiryDate"), dateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var edt) ? edt : default(System.DateTime);
                    }

                    // Runs whether or not AnalyticsInfo was found, and an error element anywhere
                    // replaces the ErrorMessage read from AnalyticsInfo.
                    var error = xml.SelectSingleNode("//error");
                    if (error != null)
                    {
                        info.ErrorMessage = error.InnerText;
                    }
                }
                else
                {
                    // A reply that isn't XML is passed through unchanged as the error text.
                    info.ErrorMessage = response;
                }
            }
            catch (System.Exception ex)
            {
                // Malformed XML throws from LoadXml before any field is set; a later exception
                // keeps the fields already assigned.
                info.ErrorMessage = "Error parsing AnalyticsInfo: " + ex.Message;
            }

            return info;
        }

        /// <summary>
        /// nodeName is evaluated as an XPath relative to parent, and InnerText joins the text of
        /// all descendants of the first match.
        /// </summary>
        private static string SelectNodeInnerTextOrDefault(this System.Xml.XmlNode parent, string nodeName)
        {
            var node = parent.SelectSingleNode(nodeName);
            return node?.InnerText ?? string.Empty;
        }
    }
}
