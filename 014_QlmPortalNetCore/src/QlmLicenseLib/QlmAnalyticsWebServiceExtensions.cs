using Newtonsoft.Json.Linq;
using QlmAspService;
using QlmUtils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Methods for QlmLicense to support Software Analytics features
    /// </summary>
    public static class QlmAnalyticsWebServiceExtensions
    {
        #region Software Analytics APIs

        /// <summary>
        /// Add an installation of the product
        /// </summary>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="eSoftwareVersion">Application software version</param>
        /// <param name="osVersion">Current Operating System Version</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="activationKey">Product Activation Key</param>
        /// <param name="computerKey">Computer Floating License Key</param>
        /// <param name="trial">Is trial software</param>
        /// <param name="productName">Product Name</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="customData1">Custom data1</param>
        /// <param name="customData2">Custom data2</param>
        /// <param name="customData3">Custom data3</param>
        /// <returns>The response from the server</returns>
        public static string AnalyticsAddInstallEx(QlmLicense license, string webServiceUrl,
            string eSoftwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial, string productName,
            int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            // The first item of each pair is the parameter name the service expects, not the C#
            // name (osVersion goes out as "eOsVersion"). Rename only the C# side unless the
            // service changes too.
            return license.AnalyticsCall(webServiceUrl, "AnalyticsAddInstallEx",
                ("eSoftwareVersion", eSoftwareVersion),
                ("eOsVersion", osVersion),
                ("eComputerName", computerName),
                ("eComputerID", computerID),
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
        /// Update an existing installation matching the InstallID
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eInstallID">InstallID of the existing install to update</param>
        /// <param name="softwareVersion">Software version of installation</param>
        /// <param name="osVersion">Current Operating System Version</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="activationKey">Product activation key</param>
        /// <param name="computerKey">Computer Floating License Key</param>
        /// <param name="trial">Is trial software</param>
        /// <param name="productName">Product Name</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="customData1">Custom data1</param>
        /// <param name="customData2">Custom data2</param>
        /// <param name="customData3">Custom data3</param>
        /// <returns>In case of fault, an error message is returned</returns>
        public static string AnalyticsUpdateInstallEx(QlmLicense license, string webServiceUrl,
            string eInstallID, string softwareVersion, string osVersion,
            string computerName, string computerID, string activationKey, string computerKey, bool trial,
            string productName, int majorVersion, int minorVersion,
            string customData1, string customData2, string customData3)
        {
            // eInstallID picks the existing install to update. Every other field is sent as well,
            // so pass current values for fields that should stay the same.
            return license.AnalyticsCall(webServiceUrl, "AnalyticsUpdateInstallEx",
                ("eInstallID", eInstallID),
                ("eSoftwareVersion", softwareVersion),
                ("eOsVersion", osVersion),
                ("eComputerName", computerName),
                ("eComputerID", computerID),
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
        /// Update an existing analytics data based on the install ID
        /// </summary>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="eInstallID">InstallID to update</param>
        /// <returns>Faults or InstallID if no errors</returns>
        public static string AnalyticsUpdateLastAccessedDate(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.AnalyticsCall(webServiceUrl, "AnalyticsUpdateLastAccessedDate",
                ("eInstallID", eInstallID)
            );
        }

        /// <summary>
        /// Remove a product install
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eInstallID">Install ID</param>
        public static string AnalyticsRemoveInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.AnalyticsCall(webServiceUrl, "AnalyticsRemoveInstall",
                ("eInstallID", eInstallID)
            );
        }

        /// <summary>
        /// Get all installed copies of the product
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        public static string AnalyticsGetAllInstalls(QlmLicense license, string webServiceUrl, string eFilter, out string dataSet)
        {
            // The request names ("eFilter") follow the same wire naming as the other calls.
            string response = license.AnalyticsCall(webServiceUrl, "AnalyticsGetAllInstalls",
                ("eFilter", eFilter)
            );

            // An out parameter must be definitely assigned before it is passed by ref.
            // string.Empty is also what the caller gets if the parser leaves it untouched.
            dataSet = string.Empty;
            // response is both input and out target, so the raw server reply is replaced by
            // whatever the parser hands back.
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Get the today, week, month, quarter and year installed copies of the product
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eFilter">Internal filter to filter on platform server side. Supported filters vary between platforms.</param>
        /// <param name="dateField">0=InstallDate, 1=LastAccessedDate, availabe for web services >20.1.26</param>
        /// <param name="dataSet">Serialized data table containg the results or null</param>
        public static string AnalyticsGetInstallsByDay(QlmLicense license, string webServiceUrl, string eFilter,
            string dateField, out string dataSet)
        {
            // The server method is "AnalyticsGetInstallsPerDay" although this wrapper is named
            // ByDay. dateField goes out without the "e" prefix.
            string response = license.AnalyticsCall(webServiceUrl, "AnalyticsGetInstallsPerDay",
                ("eFilter", eFilter),
                ("dateField", dateField)
            );

            dataSet = string.Empty;
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Get the today, week, month, quarter and year installed copies of the product, grouped by day, Analytics 1.3+ is required for unique users. Unique users or conversion is the users who have used the product once.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eFilter">Internal filter to filter on platform server side. Supported filters vary between platforms.</param>
        /// <param name="dateField">0=InstallDate, 1=LastAccessedDate, availabe for web services >20.1.26</param>
        /// <param name="dataSet">Serialized data table containing Day,Users,Installs,UniqueUsers,Conversion</param>
        /// <returns>Faults or empty string if no errors</returns>
        public static string AnalyticsGetUsersPerDay(QlmLicense license, string webServiceUrl, string eFilter,
            string dateField, out string dataSet)
        {
            string response = license.AnalyticsCall(webServiceUrl, "AnalyticsGetUsersPerDay",
                ("eFilter", eFilter),
                ("dateField", dateField)
            );

            dataSet = string.Empty;
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Deletes an installed copy of the product
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eInstallID">Analytics InstallID to delete</param>
        public static string AnalyticsDeleteInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            // "AnalyticsDeleteInstall" and "AnalyticsRemoveInstall" are separate server methods,
            // so they are not interchangeable.
            return license.AnalyticsCall(webServiceUrl, "AnalyticsDeleteInstall",
                ("eInstallID", eInstallID)
            );
        }

        /// <summary>
        /// Deletes an installed copy of the product
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eFilter">eg Day, Week, Month, Quarter, Year</param>
        public static string AnalyticsDeleteInstalls(QlmLicense license, string webServiceUrl, string eFilter)
        {
            return license.AnalyticsCall(webServiceUrl, "AnalyticsDeleteInstalls",
                ("eFilter", eFilter)
            );
        }

        /// <summary>
        /// Gets analytics information for the current computer
        /// </summary>
        /// <param name="webServiceUrl">The URL of the analytics web service</param>
        /// <param name="license">The QlmLicense object</param>
        /// <param name="eActivationKey">Base64-encoded encrypted activation key</param>
        /// <param name="computerID">Computer ID</param>
        /// <returns>Analytics information object</returns>
        public static AnalyticsInfo GetAnalyticsInfo(QlmLicense license, string webServiceUrl, string eActivationKey, string computerID)
        {
            // "computerID" is sent without the "e" prefix, unlike eActivationKey.
            string response = license.AnalyticsCall(webServiceUrl, "GetAnalyticsInfo",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID)
            );

            // Parse failures come back in AnalyticsInfo.ErrorMessage rather than as exceptions.
            // Failures inside the call itself still propagate.
            return ParseAnalyticsInfoFromResponse(response);
        }

        /// <summary>
        /// Helper method to make analytics calls
        /// </summary>
        private static string AnalyticsCall(this QlmLicense license, string webServiceUrl, string methodName, params (string Name, object Value)[] parameters)
        {
            // Names are matched ignoring case, so two parameters differing only in case collapse
            // into one entry.
            var dict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in parameters)
            {
                // The indexer is used instead of Add, so a repeated name keeps the last value
                // rather than throwing.
                dict[p.Name] = p.Value;
            }
            // Blocks the calling thread until the request finishes and cannot be cancelled.
            // GetAwaiter().GetResult() rethrows the original exception instead of an
            // AggregateException.
            return Conversions.InvokeAnalyticsMethodAsync(license, webServiceUrl, methodName, dict, CancellationToken.None).GetAwaiter().GetResult();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Parses the AnalyticsInfo from the server response
        /// </summary>
        private static AnalyticsInfo ParseAnalyticsInfoFromResponse(string response)
        {
            // The result is never null: errors are reported through ErrorMessage on this object.
            var analyticsInfo = new AnalyticsInfo();

            if (string.IsNullOrEmpty(response))
            {
                analyticsInfo.ErrorMessage = "Empty response from server";
                return analyticsInfo;
            }

            // A non-empty response that does not start with '<' comes back as the ErrorMessage of
            // a blank AnalyticsInfo.
            try
            {
                // Check if this is XML (AnalyticsInfo structure)
                if (response.TrimStart().StartsWith("<"))
                {
                    var doc = new XmlDocument();
                    // With no resolver, the document cannot pull in external entities or DTD
                    // references while loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(response);

                    // Try to read as AnalyticsInfo XML structure
                    var infoNode = doc.SelectSingleNode("//AnalyticsInfo") ?? doc.SelectSingleNode("//ai");
                    // The info element may be named AnalyticsInfo or ai and may sit anywhere in
                    // the document. If both names occur, the first AnalyticsInfo wins.
                    if (infoNode != null)
                    {
                        analyticsInfo.InstallID = GetNodeValue(infoNode, "InstallID");
                        analyticsInfo.ActivationKey = GetNodeValue(infoNode, "ActivationKey");
                        analyticsInfo.ComputerID = GetNodeValue(infoNode, "ComputerID");
                        analyticsInfo.ComputerKey = GetNodeValue(infoNode, "ComputerKey");
                        analyticsInfo.ComputerName = GetNodeValue(infoNode, "ComputerName");
                        analyticsInfo.CustomData1 = GetNodeValue(infoNode, "CustomData1");
                        analyticsInfo.CustomData2 = GetNodeValue(infoNode, "CustomData2");
                        analyticsInfo.CustomData3 = GetNodeValue(infoNode, "CustomData3");
                        analyticsInfo.SwVersion = GetNodeValue(infoNode, "SwVersion");
                        analyticsInfo.OsVersion = GetNodeValue(infoNode, "OsVersion");
                        // This value can be overwritten below when the document also holds an
                        // error element.
                        analyticsInfo.ErrorMessage = GetNodeValue(infoNode, "ErrorMessage");
                        analyticsInfo.InfoMessage = GetNodeValue(infoNode, "InfoMessage");
                        analyticsInfo.WarningMessage = GetNodeValue(infoNode, "WarningMessage");

                        // A missing or non-numeric value leaves 0, so 0 cannot be told apart from
                        // an absent field. The same holds for the other integer fields.
                        int.TryParse(GetNodeValue(infoNode, "MajorVersion"), out var major);
                        analyticsInfo.MajorVersion = major;

                        int.TryParse(GetNodeValue(infoNode, "MinorVersion"), out var minor);
                        analyticsInfo.MinorVersion = minor;

                        // Only "true" or "false" in any case parses; "1", "yes" or a missing
                        // element give false.
                        bool.TryParse(GetNodeValue(infoNode, "Trial"), out var trial);
                        analyticsInfo.Trial = trial;

                        analyticsInfo.ProductName = GetNodeValue(infoNode, "ProductName");

                        int.TryParse(GetNodeValue(infoNode, "IdleDays"), out var idleDays);
                        analyticsInfo.IdleDays = idleDays;

                        int.TryParse(GetNodeValue(infoNode, "DaysInstalled"), out var daysInstalled);
                        analyticsInfo.DaysInstalled = daysInstalled;

                        int.TryParse(GetNodeValue(infoNode, "DaysUsed"), out var daysUsed);
                        analyticsInfo.DaysUsed = daysUsed;

                        // The text must match the pattern exactly in the invariant culture.
                        // Anything else yields DateTime.MinValue, and the Kind is Unspecified.
                        DateTime.TryParseExact(GetNodeValue(infoNode, "InstallDate"), "yyyy-MM-dd HH:mm:ss",
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out var installDate);
                        analyticsInfo.InstallDate = installDate;

                        DateTime.TryParseExact(GetNodeValue(infoNode, "LastAccessedDate"), "yyyy-MM-dd HH:mm:ss",
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out var lastAccessedDate);
                        analyticsInfo.LastAccessedDate = lastAccessedDate;

                        DateTime.TryParseExact(GetNodeValue(infoNode, "UninstallDate"), "yyyy-MM-dd HH:mm:ss",
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out var uninstallDate);
                        analyticsInfo.UninstallDate = uninstallDate;

                        DateTime.TryParseExact(GetNodeValue(infoNode, "ExpiryDate"), "yyyy-MM-dd HH:mm:ss",
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out var expiryDate);
                        analyticsInfo.ExpiryDate = expiryDate;
                    }

                    // An error element anywhere in the document sets ErrorMessage, even when no
                    // info element was found.
                    var root = doc.SelectSingleNode("//error");
                    if (root != null)
                    {
                        analyticsInfo.ErrorMessage = root.InnerText;
                    }
                }
                else
                {
                    analyticsInfo.ErrorMessage = response;
                }
            }
            catch (Exception ex)
            {
                // Fields assigned before the failure keep their values. Malformed XML lands here
                // as an XmlException.
                analyticsInfo.ErrorMessage = "Error parsing response: " + ex.Message;
            }

            return analyticsInfo;
        }

        /// <summary>
        /// Safely extracts a value from an XML node
        /// </summary>
        private static string GetNodeValue(XmlNode parent, string nodeName)
        {
            // nodeName is evaluated as an XPath relative to parent, so only the first matching
            // child is read.
            var node = parent.SelectSingleNode(nodeName);
            // A missing element gives an empty string, never null.
            return node?.InnerText ?? string.Empty;
        }

        #endregion
    }
}
