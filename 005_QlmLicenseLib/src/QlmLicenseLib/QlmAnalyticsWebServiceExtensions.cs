using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class to call QLM analytics web service using the QlmLicenseLib.dll.
    /// </summary>
    public static partial class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Add an analytics install via the QLM analytics web service
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eSoftwareVersion">Software version string, for instance : "1.2"</param>
        /// <param name="osVersion">OS version string, for instance : "Windows 11"</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">ComputerID</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="trial">True if the software is a trial</param>
        /// <param name="productName">Software product name</param>
        /// <param name="majorVersion">Major Version number (XX.0)</param>
        /// <param name="minorVersion">Minor Version number (0,any available int value)</param>
        /// <param name="customData1">Custom data 1 you define what it contains in your portal</param>
        /// <param name="customData2">Custom data 2 you define what it contains in your portal</param>
        /// <param name="customData3">Custom data 3 you define what it contains in your portal</param>
        /// <returns>A EInstallID value for this installation or null if an error occured</returns>
        public static string AnalyticsAddInstallEx(QlmLicense license, string webServiceUrl, string eSoftwareVersion,
            string osVersion, string computerName, string computerID, string activationKey, string computerKey,
            bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            // The first item of each tuple is the parameter name sent to the web service and must
            // match it exactly. The bool and int values are passed boxed, and their conversion to
            // text happens in license.Call.
            return Call(license, webServiceUrl, "AddInstallEx",
                ("eSoftwareVersion", eSoftwareVersion),
                ("eOSVersion", osVersion),
                ("eComputerName", computerName),
                ("eComputerId", computerID),
                ("eActivationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eTrial", trial),
                ("eProductName", productName),
                ("eMajorVersion", majorVersion),
                ("eMinorVersion", minorVersion),
                ("eCustomData1", customData1),
                ("eCustomData2", customData2),
                ("eCustomData3", customData3)
            );
        }

        /// <summary>
        /// Update an install via the QLM analytics web service
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eInstallID">Value returned by AddInstall webservice method</param>
        /// <param name="softwareVersion">Software version string, for instance : "1.2"</param>
        /// <param name="osVersion">OS version string, for instance : "Windows 11"</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">ComputerID</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="trial">True if the software is a trial</param>
        /// <param name="productName">Software product name</param>
        /// <param name="majorVersion">Major Version number (XX.0)</param>
        /// <param name="minorVersion">Minor Version number (0,any available int value)</param>
        /// <param name="customData1">Custom data 1 you define what it contains in your portal</param>
        /// <param name="customData2">Custom data 2 you define what it contains in your portal</param>
        /// <param name="customData3">Custom data 3 you define what it contains in your portal</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsUpdateInstallEx(QlmLicense license, string webServiceUrl, string eInstallID, string softwareVersion,
            string osVersion, string computerName, string computerID, string activationKey, string computerKey,
            bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            // The install ID comes first, and the remaining fields use the same names as
            // AnalyticsAddInstallEx. Renaming a key here without the server side breaks the call.
            return Call(license, webServiceUrl, "UpdateInstallEx",
                ("eInstallID", eInstallID),
                ("eSoftwareVersion", softwareVersion),
                ("eOSVersion", osVersion),
                ("eComputerName", computerName),
                ("eComputerId", computerID),
                ("eActivationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eTrial", trial),
                ("eProductName", productName),
                ("eMajorVersion", majorVersion),
                ("eMinorVersion", minorVersion),
                ("eCustomData1", customData1),
                ("eCustomData2", customData2),
                ("eCustomData3", customData3)
            );
        }

        /// <summary>
        /// Update LastAccessedDate via the QLM analytics web service
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eInstallID">Value returned by AddInstall webservice method</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsUpdateLastAccessedDate(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return Call(license, webServiceUrl, "UpdateLastAccessedDate",
                ("eInstallID", eInstallID)
             );
        }

        /// <summary>
        /// Remove analytics install via the QLM analytics web service
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eInstallID">Value returned by AddInstall webservice method</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsRemoveInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return Call(license, webServiceUrl, "RemoveInstall",
                ("eInstallID", eInstallID)
             );
        }

        /// <summary>
        /// Get a list of installs via the QLM analytics web service.
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eFilter">SQL clause used to filter results. You can for instance filter by ActivationKey using "ActivationKey='AAAA-BBBB-CCCC-DDDD'"</param>
        /// <param name="dataSet">Data set in dataset xml format</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsGetAllInstalls(QlmLicense license, string webServiceUrl, string eFilter, out string dataSet)
        {
            string webServiceResult = Call(license, webServiceUrl, "GetAllInstalls",
                ("eFilter", eFilter)
            );

            // Outputs that start with "ERROR" are passed back unchanged with an empty dataSet and
            // are never parsed. The check uses the current culture because no StringComparison is
            // given.
            if (webServiceResult.StartsWith("ERROR"))
            {
                dataSet = String.Empty;
                return webServiceResult;
            }

            // Only non-error output reaches the dataset reader. It sets dataSet and chooses the
            // message this method returns.
            return DeserializeResultFromString(webServiceResult, out dataSet);
        }

        /// <summary>
        /// Get for each day the count of installs matching the filter via the QLM analytics web service.
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eFilter">SQL clause used to filter results. You can for instance filter by ActivationKey using "ActivationKey='AAAA-BBBB-CCCC-DDDD'"</param>
        /// <param name="dateField">Name of the date field to use, either "InstallDate", or "LastAccessedDate"</param>
        /// <param name="dataSet">Data set in dataset xml format</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsGetInstallsByDay(QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            // dateField is sent as eDate. The documented values are InstallDate and
            // LastAccessedDate; other strings are passed on unchanged.
            string webServiceResult = Call(license, webServiceUrl, "GetInstallsByDay",
                ("eFilter", eFilter),
                ("eDate", dateField)
            );

            // Same error short-circuit as AnalyticsGetAllInstalls: dataSet is emptied and the
            // server text is returned.
            if (webServiceResult.StartsWith("ERROR"))
            {
                dataSet = String.Empty;
                return webServiceResult;
            }

            return DeserializeResultFromString(webServiceResult, out dataSet);
        }

        /// <summary>
        /// Get for each day the count of unique users matching the filter via the QLM analytics web service.
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eFilter">SQL clause used to filter results. You can for instance filter by ActivationKey using "ActivationKey='AAAA-BBBB-CCCC-DDDD'"</param>
        /// <param name="dateField">Name of the date field to use, either "InstallDate", or "LastAccessedDate"</param>
        /// <param name="dataSet">Data set in dataset xml format</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsGetUsersPerDay(QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string webServiceResult = Call(license, webServiceUrl, "GetUsersPerDay",
                ("eFilter", eFilter),
                ("eDate", dateField)
            );

            // Same error short-circuit as AnalyticsGetAllInstalls: dataSet is emptied and the
            // server text is returned.
            if (webServiceResult.StartsWith("ERROR"))
            {
                dataSet = String.Empty;
                return webServiceResult;
            }

            return DeserializeResultFromString(webServiceResult, out dataSet);
        }

        /// <summary>
        /// Delete analytics install via the QLM analytics web service
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eInstallID">Value returned by AddInstall webservice method</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsDeleteInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return Call(license, webServiceUrl, "DeleteInstall",
                ("eInstallID", eInstallID)
             );
        }

        /// <summary>
        /// Delete installs matching a specific filter
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eFilter">SQL clause used to filter results. You can for instance filter by ActivationKey using "ActivationKey='AAAA-BBBB-CCCC-DDDD'"</param>
        /// <returns>The message returned by the web service</returns>
        public static string AnalyticsDeleteInstalls(QlmLicense license, string webServiceUrl, string eFilter)
        {
            // The filter is sent as given, and an empty string is passed on as is. What it matches
            // is decided by the server, so this call can remove many installs at once.
            return Call(license, webServiceUrl, "DeleteInstalls",
                ("eFilter", eFilter)
             );
        }

        /// <summary>
        /// Get analytics configuration variables
        /// </summary>
        /// <param name="license">QlmLicense object</param>
        /// <param name="webServiceUrl">Url to the web service : for instance https://www.mycomapnyname.com/QlmAnalyticsService.asmx</param>
        /// <param name="eActivationKey">Activation Key</param>
        /// <param name="computerID">Computer ID</param>
        public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(QlmLicense license, string webServiceUrl, string eActivationKey, string computerID)
        {
            // This key is spelled eComputerID, while the install methods send eComputerId. Each
            // spelling is sent exactly as written, so keep it unchanged.
            string result = Call(license, webServiceUrl, "GetAnalyticsInfo",
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID)
             );

            // The raw result goes straight to the parser without the "ERROR" prefix check used
            // elsewhere. A plain-text error does not start with "<", so it yields a default
            // AnalyticsInfo with that text as its general error.
            return DeserializeAnalyticsInfo(result);
        }

        #region Helper functions
        /// <summary>
        /// Turns the name/value tuples into the dictionary that license.Call takes. Every public
        /// method goes through here, so all requests share the same blocking behaviour and the same
        /// XML output format.
        /// </summary>
        static string Call(this QlmLicense license, string webServiceUrl, string methodName, params (string Name, object Value)[] parameters)
        {
            var values = new Dictionary<string, object>();
            foreach (var (Name, Value) in parameters)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so each wrapper must
                // pass every parameter name once. Null values are still added as entries and are
                // sent as they stand.
                values.Add(Name, Value);
            }

            // Blocks until the asynchronous call finishes. GetAwaiter().GetResult() rethrows the
            // original exception rather than wrapping it in an AggregateException, so callers see
            // failures from license.Call directly. The result is always requested as XML, which
            // DeserializeAnalyticsInfo and the dataset readers expect.
            return license.Call(webServiceUrl, methodName, values, OutputFormat.Xml).GetAwaiter().GetResult();
        }

        static QlmAspService.AnalyticsInfo DeserializeAnalyticsInfo(string result)
        {
            QlmAspService.AnalyticsInfo analyticsInfo = new QlmAspService.AnalyticsInfo();
            // Null or empty output is reported through m_generalError rather than an exception.
            // Callers check that field instead of catching.
            if (result == null || result == String.Empty)
            {
                analyticsInfo.m_generalError = "Unable to parse API result";
                return analyticsInfo;
            }

            try
            {
                // A non-empty result that does not start with "<" after trimming is not parsed.
                // The caller then gets a default AnalyticsInfo with the result text as its general error.
                if (result.Trim().StartsWith("<"))
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities named in
                    // the response. Parsing uses only the text the server returned.
                    document.XmlResolver = null;
                    document.LoadXml(result);

                    // An XPath name with no slash, run from the document, matches only the root
                    // element. The settings must sit directly under a root named
                    // GetAnalyticsInfoResult.
                    XmlNode node = document.SelectSingleNode("GetAnalyticsInfoResult");
                    if (node == null)
                    {
                        // Falls back to a root named "string", which holds the same child
                        // elements. If neither root matches, every field keeps its default and
                        // only the Error check below can set a message.
                        node = document.SelectSingleNode("string");
                    }
                    if (node != null)
                    {
                        analyticsInfo.m_url = GetValueFromNode(node, "eUrl");
                        analyticsInfo.m_name = GetValueFromNode(node, "eName");
                        analyticsInfo.m_status = GetValueFromNode(node, "eStatus");
                        analyticsInfo.m_dateRange = GetValueFromNode(node, "eDateRange");
                        analyticsInfo.m_count = GetValueFromNode(node, "eCount");
                        analyticsInfo.m_title = GetValueFromNode(node, "eTitle");
                        analyticsInfo.m_version = GetValueFromNode(node, "eVersion");
                        analyticsInfo.m_build = GetValueFromNode(node, "eBuild");
                        analyticsInfo.m_analyticsFeatures = GetValueFromNode(node, "nAnalyticsFeatures");
                        analyticsInfo.m_owner = GetValueFromNode(node, "eOwner");
                        analyticsInfo.m_generalError = GetValueFromNode(node, "eError");
                        analyticsInfo.m_note = GetValueFromNode(node, "eNote");
                        analyticsInfo.m_path = GetValueFromNode(node, "ePath");

                        // Each TryParse result is ignored. A missing or non-numeric value leaves
                        // 0, and for eActive anything other than "true" or "false" (any case)
                        // leaves false. A real 0 cannot be told apart from a missing field.
                        Int32.TryParse(GetValueFromNode(node, "nToken"), out int token);
                        analyticsInfo.m_token = token;
                        Int32.TryParse(GetValueFromNode(node, "nKey"), out int key);
                        analyticsInfo.m_key = key;
                        Boolean.TryParse(GetValueFromNode(node, "eActive"), out bool active);
                        analyticsInfo.m_active = active;
                        analyticsInfo.m_total = GetValueFromNode(node, "eTotal");
                        Int32.TryParse(GetValueFromNode(node, "nCode"), out int code);
                        analyticsInfo.m_code = code;
                        Int32.TryParse(GetValueFromNode(node, "nSize"), out int size);
                        analyticsInfo.m_size = size;
                        Int32.TryParse(GetValueFromNode(node, "nMaxWSEventCount"), out int maxWSEventCount);
                        analyticsInfo.m_maxWSEventCount = maxWSEventCount;

                        // The pattern needs the exact form year-month-dayThour:minute:second. A
                        // value with fractional seconds, a zone suffix or another layout fails and
                        // leaves DateTime.MinValue. The parse uses the invariant culture, so
                        // results do not depend on the machine's locale.
                        DateTime.TryParseExact(GetValueFromNode(node, "eDate"), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date);
                        analyticsInfo.m_date = date;
                        DateTime.TryParseExact(GetValueFromNode(node, "eStartDate"), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime startDate);
                        analyticsInfo.m_startDate = startDate;
                        DateTime.TryParseExact(GetValueFromNode(node, "eWSLastEventDate"), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime wsLastEventDate);
                        analyticsInfo.m_wsLastEventDate = wsLastEventDate;
                        DateTime.TryParseExact(GetValueFromNode(node, "eEndDate"), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime endDate);
                        analyticsInfo.m_endDate = endDate;
                    }

                    // Runs even when a result node was found. A root Error element overwrites any
                    // eError value read above, so the server's error text wins.
                    XmlNode error = document.SelectSingleNode("Error");
                    if (error != null)
                    {
                        analyticsInfo.m_generalError = error.InnerText;
                    }
                }
                else
                {
                    analyticsInfo.m_generalError = result;
                }
            }
            catch (Exception e)
            {
                // Malformed XML (XmlException) or any other failure while reading is reported in
                // m_generalError, and the partly filled object is still returned. Fields already
                // set before the failure keep their values.
                analyticsInfo.m_generalError = "An exception occured during deserialization of a web service result" + " : " + e.Message;
            }

            return analyticsInfo;
        }

        static string GetValueFromNode(XmlNode node, string fieldName)
        {
            XmlNode item = node.SelectSingleNode(fieldName);
            // A missing child element becomes String.Empty, so callers never receive null. An
            // element that is present but empty gives the same result.
            String value = (item != null ? item.InnerText : null);
            if (value == null)
            {
                value = String.Empty;
            }
            return value;
        }
        #endregion
    }
}
