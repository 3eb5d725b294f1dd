using System;
using QlmLicenseLib.QlmAspService;
using System.Collections.Generic;
using System.Xml;
using System.Threading;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides extension methods for <see cref="QlmLicense"/> objects
    /// to interact with the QLM Analytics web service, enabling recording
    /// and querying of product installation/activation data.
    /// </summary>
    public static class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Adds a new install record to the analytics web service, with optional
        /// custom data fields.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> associated with this product install.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eSoftwareVersion">Encoded product software version.</param>
        /// <param name="osVersion">Encoded operating system version.</param>
        /// <param name="computerName">Encoded local computer name on the machine.</param>
        /// <param name="computerID">Encoded hardware computer ID.</param>
        /// <param name="activationKey">Encoded activation key.</param>
        /// <param name="computerKey">Encoded computer key.</param>
        /// <param name="trial">Indicates whether the software was running in trial mode.</param>
        /// <param name="productName">Product name (up to 128 characters).</param>
        /// <param name="majorVersion">Product major version.</param>
        /// <param name="minorVersion">Product minor version.</param>
        /// <param name="customData1">Custom data field 1 (up to 128 characters).</param>
        /// <param name="customData2">Custom data field 2 (up to 128 characters).</param>
        /// <param name="customData3">Custom data field 3 (up to 128 characters).</param>
        /// <returns>
        /// The install record's encoded unique identifier, or an error string.
        /// </returns>
        public static string AnalyticsAddInstallEx(QlmLicense license, string webServiceUrl, string eSoftwareVersion,
            string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial,
            string productName, int majorVersion, int minorVersion,
            string customData1, string customData2, string customData3)
        {
            // The tuple names become the request argument names, so they must match the service's
            // parameter names exactly. The bool and int values are passed as objects and converted
            // later, not here.
            return license.InvokeWebService(webServiceUrl, "AnalyticsAddInstallEx",
                    ("eSoftwareVersion", eSoftwareVersion),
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
        }

        /// <summary>
        /// Updates an existing install record with optional custom data fields.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> associated with this install record.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eInstallID">Encoded install record identifier.</param>
        /// <param name="softwareVersion">Encoded software version.</param>
        /// <param name="osVersion">Encoded operating system version.</param>
        /// <param name="computerName">Encoded local computer name.</param>
        /// <param name="computerID">Encoded hardware computer ID.</param>
        /// <param name="activationKey">Encoded activation key.</param>
        /// <param name="computerKey">Encoded computer key.</param>
        /// <param name="trial">Indicates whether the software was running in trial mode.</param>
        /// <param name="productName">Product name (up to 128 characters).</param>
        /// <param name="majorVersion">Product major version.</param>
        /// <param name="minorVersion">Product minor version.</param>
        /// <param name="customData1">Custom data field 1 (up to 128 characters).</param>
        /// <param name="customData2">Custom data field 2 (up to 128 characters).</param>
        /// <param name="customData3">Custom data field 3 (up to 128 characters).</param>
        /// <returns>
        /// The install record's encoded unique identifier, or an error string.
        /// </returns>
        public static string AnalyticsUpdateInstallEx(QlmLicense license, string webServiceUrl,
            string eInstallID,
            string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial,
            string productName, int majorVersion, int minorVersion,
            string customData1, string customData2, string customData3)
        {
            // Unlike the add call, the version argument is named "softwareVersion" here, and the
            // install identifier goes first. Keep each name in step with its service command.
            return license.InvokeWebService(webServiceUrl, "AnalyticsUpdateInstallEx",
                    ("eInstallID", eInstallID),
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
        }

        /// <summary>
        /// Updates any existing install record with the current date and time.
        /// This will define when the software was last accessed by a user.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> associated with this install record.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eInstallID">Encoded install record identifier.</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsUpdateLastAccessedDate(QlmLicense license, string webServiceUrl,
            string eInstallID)
        {
            return license.InvokeWebService(webServiceUrl, "AnalyticsUpdateLastAccessedDate",
                ("eInstallID", eInstallID));
        }

        /// <summary>
        /// Removes an install record from the analytics web service.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> associated with this install record.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eInstallID">Encoded install record identifier.</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsRemoveInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.InvokeWebService(webServiceUrl, "AnalyticsRemoveInstall",
                ("eInstallID", eInstallID));
        }

        /// <summary>
        /// Retrieves all install records.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> used to authenticate the web service call.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eFilter">Optional filter string. Empty string for no filter.</param>
        /// <param name="dataSet">Encoded install records as a serialized <see cref="System.Data.DataSet"/>.</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsGetAllInstalls(QlmLicense license, string webServiceUrl, string eFilter,
            out string dataSet)
        {
            string eErrorString = license.InvokeWebService(webServiceUrl, "AnalyticsGetAllInstalls",
                ("eFilter", eFilter));

            // The out value starts empty, so callers get an empty string rather than null when the
            // reply is only an error.
            dataSet = string.Empty;
            // The raw reply is passed as both the source and the error reference. This lets the
            // helper either move a data set into the out value or leave the error text in place.
            ApiUtils.DeserializeDataSetIfNeeded(eErrorString, ref dataSet, ref eErrorString);

            return eErrorString;
        }

        /// <summary>
        /// Retrieves daily install counts grouped by a specified date field.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> used to authenticate the web service call.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eFilter">Optional filter string. Empty string for no filter.</param>
        /// <param name="dateField">Name of the date field used to group results: "firstInstallDate" or "lastAccessedDate".</param>
        /// <param name="dataSet">Encoded install records serialized as a <see cref="System.Data.DataSet"/>.
        /// The column name format is "mm/dd/yy HH:mm:ss count" or "mm/dd/yy HH:mm:ss duration count".</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsGetInstallsByDay(QlmLicense license, string webServiceUrl, string eFilter,
            string dateField, out string dataSet)
        {
            string eErrorString = license.InvokeWebService(webServiceUrl, "AnalyticsGetInstallsByDay",
                ("eFilter", eFilter), ("dateField", dateField));

            // Same pattern as AnalyticsGetAllInstalls: clear the out value first, then split the
            // reply into data or error.
            dataSet = string.Empty;
            ApiUtils.DeserializeDataSetIfNeeded(eErrorString, ref dataSet, ref eErrorString);

            return eErrorString;
        }

        /// <summary>
        /// Retrieves daily unique user counts and time spent grouped by a specified date field.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> used to authenticate the web service call.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eFilter">Optional filter string. Empty string for no filter.</param>
        /// <param name="dateField">Name of the date field used to group results: "firstInstallDate" or "lastAccessedDate".</param>
        /// <param name="dataSet">Encoded install records serialized as a <see cref="System.Data.DataSet"/>.
        /// The column name format is "mm/dd/yy HH:mm:ss userCount" or "mm/dd/yy HH:mm:ss duration userCount".</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsGetUsersPerDay(QlmLicense license, string webServiceUrl, string eFilter,
            string dateField, out string dataSet)
        {
            string eErrorString = license.InvokeWebService(webServiceUrl, "AnalyticsGetUsersPerDay",
                ("eFilter", eFilter), ("dateField", dateField));

            // Same pattern as AnalyticsGetAllInstalls: clear the out value first, then split the
            // reply into data or error.
            dataSet = string.Empty;
            ApiUtils.DeserializeDataSetIfNeeded(eErrorString, ref dataSet, ref eErrorString);

            return eErrorString;
        }

        /// <summary>
        /// Deletes an install record from the analytics web service.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> associated with this install record.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eInstallID">Encoded install record identifier.</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsDeleteInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.InvokeWebService(webServiceUrl, "AnalyticsDeleteInstall",
                ("eInstallID", eInstallID));
        }

        /// <summary>
        /// Deletes multiple install records from the analytics web service using a filter.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> used to authenticate the web service call.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eFilter">Optional filter string. Empty string for no filter.</param>
        /// <returns>Error string or empty string if the command was handled successfully.</returns>
        public static string AnalyticsDeleteInstalls(QlmLicense license, string webServiceUrl, string eFilter)
        {
            return license.InvokeWebService(webServiceUrl, "AnalyticsDeleteInstalls",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Gets activation and install statistics for an already activated product.
        /// Always returns a non-null <see cref="AnalyticsInfo"/> object; errors are
        /// reported via <see cref="AnalyticsInfo.Error"/>.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> representing the product that was already activated.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="eActivationKey">Encoded activation key.</param>
        /// <param name="computerID">Encoded hardware ID of the computer where the product is currently activated.</param>
        /// <returns>An <see cref="AnalyticsInfo"/> object containing activation and usage statistics.</returns>
        public static AnalyticsInfo GetAnalyticsInfo(QlmLicense license, string webServiceUrl,
            string eActivationKey, string computerID)
        {
            string eAnalytics = license.InvokeWebService(webServiceUrl, "GetAnalyticsInfo",
                ("eActivationKey", eActivationKey), ("computerID", computerID));

            // Parsing never returns null, so callers check info.Error rather than the return
            // value.
            return ParseAnalyticsXml(eAnalytics);
        }

        /// <summary>
        /// Sends a command to the QLM admin web service by collecting the provided arguments
        /// and invoking the specified endpoint asynchronously (blocking wait).
        /// </summary>
        /// <param name="license">The license used to sign the request.</param>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="commandName">Name of the web service command.</param>
        /// <param name="options">Key-value pairs representing the request parameters.</param>
        /// <returns>The encoded response string.</returns>
        private static string InvokeWebService(this QlmLicense license, string webServiceUrl, string commandName,
            params (string, object)[] options)
        {
            // Keys are matched case-insensitively, so two options whose names differ only in case
            // make Add throw ArgumentException before any request is sent.
            var arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach ((string key, object value) in options)
            {
                arguments.Add(key, value);
            }

            // The async call is blocked on, so the calling thread waits for the whole round trip.
            // GetAwaiter().GetResult() rethrows the original exception instead of wrapping it in
            // an AggregateException.
            return license.InvokeAdminWebServiceAsync(webServiceUrl, commandName, arguments, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Parses the XML string returned by the GetAnalyticsInfo web service command
        /// into an <see cref="AnalyticsInfo"/> object.
        /// </summary>
        /// <param name="eAnalytics">Encoded XML string from the web service.</param>
        /// <returns>An <see cref="AnalyticsInfo"/> object populated from the XML data.</returns>
        private static AnalyticsInfo ParseAnalyticsXml(string eAnalytics)
        {
            var info = new AnalyticsInfo();

            // An empty or null reply is reported as a localized error instead of being parsed.
            if (string.IsNullOrEmpty(eAnalytics))
            {
                info.Error = Loc.GetString("StringTableEntry717");
                return info;
            }

            try
            {
                // Only replies that look like XML are parsed. Any other non-empty text becomes the
                // Error of a result with default values.
                if (eAnalytics.Trim().StartsWith("<", StringComparison.Ordinal))
                {
                    var xmlDoc = new XmlDocument();
                    // With the resolver cleared, the reply cannot make the parser fetch external
                    // entities or DTDs.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(eAnalytics);

                    // Two root names are accepted, and the first one present wins. When neither is
                    // present, the fields stay at their defaults.
                    XmlNode root = xmlDoc.SelectSingleNode("QlmAspService/QlmResponse");

                    // If the primary root node is missing, try the alternative default name
                    if (root == null)
                        root = xmlDoc.SelectSingleNode("DefaultNamespace/QlmResponse");

                    if (root != null)
                    {
                        info.eActivationKey = GetAnalyticsXmlValue(root, "eActivationKey");
                        info.eComputerID = GetAnalyticsXmlValue(root, "eComputerID");
                        info.ComputerName = GetAnalyticsXmlValue(root, "computerName");
                        info.OsVersion = GetAnalyticsXmlValue(root, "osVersion");
                        info.SoftwareVersion = GetAnalyticsXmlValue(root, "softwareVersion");
                        info.ProductName = GetAnalyticsXmlValue(root, "productName");
                        info.ComputerKey = GetAnalyticsXmlValue(root, "computerKey");
                        info.CustomData1 = GetAnalyticsXmlValue(root, "customData1");
                        info.CustomData2 = GetAnalyticsXmlValue(root, "customData2");
                        info.CustomData3 = GetAnalyticsXmlValue(root, "customData3");
                        // Error is taken from errorDescription here. A DefaultNamespace/Response
                        // node found later overwrites it.
                        info.Error = GetAnalyticsXmlValue(root, "errorDescription");
                        info.errorLink = GetAnalyticsXmlValue(root, "errorLink");
                        info.InstallID = GetAnalyticsXmlValue(root, "installID");

                        // A missing or non-numeric value leaves 0 because the result of TryParse
                        // is ignored. For example, "" becomes 0 and "12" becomes 12.
                        int.TryParse(GetAnalyticsXmlValue(root, "totalInstalls"), out int totalInstalls);
                        info.TotalInstalls = totalInstalls;
                        int.TryParse(GetAnalyticsXmlValue(root, "totalActiveInstalls"), out int totalActiveInstalls);
                        info.TotalActiveInstalls = totalActiveInstalls;

                        // Only "true" or "false" in any case parse. Anything else, including "1",
                        // becomes false.
                        bool.TryParse(GetAnalyticsXmlValue(root, "isQLMConnectSubscription"), out bool isSubscription);
                        info.isQLMConnectSubscription = isSubscription;

                        info.Edition = GetAnalyticsXmlValue(root, "edition");
                        int.TryParse(GetAnalyticsXmlValue(root, "totalRunTime"), out int totalRunTime);
                        info.TotalRunTime = totalRunTime;
                        int.TryParse(GetAnalyticsXmlValue(root, "minRunTime"), out int minRunTime);
                        info.MinRunTime = minRunTime;
                        int.TryParse(GetAnalyticsXmlValue(root, "maxRunTime"), out int maxRunTime);
                        info.MaxRunTime = maxRunTime;

                        // Dates must match this exact US-culture pattern, for example "03/07/2024
                        // 14:05:09". Anything else leaves DateTime.MinValue.
                        DateTime.TryParseExact(GetAnalyticsXmlValue(root, "firstInstall"), "MM/dd/yyyy HH:mm:ss",
                            ApiUtils.CultureUS, System.Globalization.DateTimeStyles.None, out DateTime firstInstallTime);
                        info.FirstInstallTime = firstInstallTime;

                        DateTime.TryParseExact(GetAnalyticsXmlValue(root, "lastInstall"), "MM/dd/yyyy HH:mm:ss",
                            ApiUtils.CultureUS, System.Globalization.DateTimeStyles.None, out DateTime lastInstallTime);
                        info.LastInstallTime = lastInstallTime;

                        DateTime.TryParseExact(GetAnalyticsXmlValue(root, "lastActive"), "MM/dd/yyyy HH:mm:ss",
                            ApiUtils.CultureUS, System.Globalization.DateTimeStyles.None, out DateTime lastActiveTime);
                        info.LastActiveTime = lastActiveTime;

                        DateTime.TryParseExact(GetAnalyticsXmlValue(root, "maxRunTimeAsOf"), "MM/dd/yyyy HH:mm:ss",
                            ApiUtils.CultureUS, System.Globalization.DateTimeStyles.None, out DateTime maxRunTimeAsOfTime);
                        info.MaxRunTimeAsOf = maxRunTimeAsOfTime;
                    }

                    // This node is checked even when QlmResponse was found, and its text replaces
                    // any error read above.
                    XmlNode responseEL = xmlDoc.SelectSingleNode("DefaultNamespace/Response");

                    if (responseEL != null)
                    {
                        info.Error = responseEL.InnerText;
                    }
                }
                else
                {
                    info.Error = eAnalytics;
                }
            }
            catch (Exception ex)
            {
                // Parse or XPath failures are turned into an error message, so this method never
                // throws to its callers.
                info.Error = Loc.GetString("StringTableEntry343") + ": " + ex.ValidationSummaryOneLine();
            }
            return info;
        }

        /// <summary>Retrieves the inner text of a named child node.</summary>
        /// <param name="parentNode">Parent XML node to search within.</param>
        /// <param name="xmlNodeName">Name of the child node whose text is retrieved.</param>
        /// <returns>The inner text of the child node, or an empty string if not found.</returns>
        private static string GetAnalyticsXmlValue(XmlNode parentNode, string xmlNodeName)
        {
            XmlNode childNode = parentNode.SelectSingleNode(xmlNodeName);
            // A missing child node gives an empty string, so the TryParse calls get "" rather than
            // null.
            return (childNode == null ? null : childNode.InnerText) ?? string.Empty;
        }
    }
}
