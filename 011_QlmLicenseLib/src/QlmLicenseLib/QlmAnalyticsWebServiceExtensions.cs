using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods for the <see cref='QlmLicense'/> class to communicate with the Quick License Manager Analytics Web Service.
    /// </summary>
    public static partial class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Details of an install of an Add-In.
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eSoftwareVersion">The version number of the software.</param>
        /// <param name="osVersion">The operating system version of the computer.</param>
        /// <param name="computerName">The local computer name.</param>
        /// <param name="computerID">The Unique Computer ID.</param>        
        /// <param name="activationKey">The Activation Key, if any.</param>
        /// <param name="computerKey">The Computer Key, if any.</param>
        /// <param name="trial">True if trial, false otherwise.</param>
        /// <param name="productName">The name of the product.</param>
        /// <param name="majorVersion">The major version number.</param>
        /// <param name="minorVersion">The minor version number.</param>
        /// <param name="customData1">Custom data field 1.</param>
        /// <param name="customData2">Custom data field 2.</param>
        /// <param name="customData3">Custom data field 3.</param>
        /// <returns>The InstallID if succesful, which should be saved away for updates, otherwise an error.</returns>
        public static string AnalyticsAddInstallEx(this QlmLicense license, string webServiceUrl, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            // The trial flag and the version numbers are passed as bool and int objects.
            // Conversion to request text happens in the async request method.
            return license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsAddInstallEx",
                ("eSoftwareVersion", eSoftwareVersion),
                ("eOSVersion", osVersion),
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
        /// Update the LastAccessed date of an install of an Add-In.
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eInstallID">The InstallID (which is returned from the <paramref name="AnalyticsAddInstall"/> method).</param>
        /// <param name="softwareVersion">The version number of the software.</param>
        /// <param name="osVersion">The operating system version of the computer.</param>
        /// <param name="computerName">The local computer name.</param>
        /// <param name="computerID">The Unique Computer ID.</param>        
        /// <param name="activationKey">The Activation Key, if any.</param>
        /// <param name="computerKey">The Computer Key, if any.</param>
        /// <param name="trial">True if trial, false otherwise.</param>
        /// <param name="productName">The name of the product.</param>
        /// <param name="majorVersion">The major version number.</param>
        /// <param name="minorVersion">The minor version number.</param>
        /// <param name="customData1">Custom data field 1.</param>
        /// <param name="customData2">Custom data field 2.</param>
        /// <param name="customData3">Custom data field 3.</param>
        /// <returns>Empty if successful otherwise an error.</returns>
        public static string AnalyticsUpdateInstallEx(this QlmLicense license, string webServiceUrl,
            string eInstallID,
            string softwareVersion,
            string osVersion,
            string computerName,
            string computerID,
            string activationKey,
            string computerKey,
            bool trial,
            string productName,
            int majorVersion,
            int minorVersion,
            string customData1, string customData2, string customData3)
        {
            // Sends the same fields as the add call plus eInstallID, which identifies the record
            // being updated.
            return license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsUpdateInstallEx",
                ("eInstallID", eInstallID),
                ("eSoftwareVersion", softwareVersion),
                ("eOSVersion", osVersion),
                ("eComputerName", computerName),
                ("eComputerID", computerID),
                ("eActivationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eTrial", trial),
                ("eProductName", productName),
                ("eMajorVersion", majorVersion),
                ("eMinorVersion", minorVersion),
                ("eCustomData1",customData1),
                ("eCustomData2", customData2),
                ("eCustomData3", customData3)
                );
        }

        /// <summary>
        /// Update the LastAccessed date of an install of an Add-In.
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eInstallID">The InstallID (which is returned from the <paramref name="AnalyticsAddInstall"/> method).</param>
        /// <returns>Empty if successful otherwise an error.</returns>
        public static string AnalyticsUpdateLastAccessedDate(this QlmLicense license, string webServiceUrl, string eInstallID)
        {
            // Sends only the install ID.
            return license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsUpdateLastAccessedDate",
                ("eInstallID", eInstallID)
                );
        }

        /// <summary>
        /// Remove an install of an Add-In.
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eInstallID">The InstallID (which is returned from the <paramref name="AnalyticsAddInstall"/> method).</param>
        /// <returns>Empty if successful otherwise an error.</returns>
        public static string AnalyticsRemoveInstall(this QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsRemoveInstall",
                ("eInstallID", eInstallID)
                );
        }

        /// <summary>
        /// Return analytics for all installs of an Add-In
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eFilter">The SQL filter for the search.</param>
        /// <param name="dataSet">The count of categories on success.</param>
        /// <returns>The results in XML (or an error).</returns>
        public static string AnalyticsGetAllInstalls(this QlmLicense license, string webServiceUrl, string eFilter, out string dataSet)
        {
            // Filter, list and statistics replies pass through ProcessXmlCountResults. The
            // returned result and the dataSet out value come from that helper, not from the raw
            // reply.
            string results = license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsGetAllInstalls",
                ("eFilter", eFilter)
                );

            string result;
            // dataSet is always assigned by the helper before the result is returned, as the out
            // parameter requires.
            ProcessXmlCountResults(results, out dataSet, out result);
            return result;
        }

        /// <summary>
        /// Return analytics for all installs of an Add-In by Day
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eFilter">The SQL filter for the search.</param>
        /// <param name="dateField">Field to aggregate by date to one day</param>
        /// <param name="dataSet">The count of categories on success.</param>
        /// <returns>The results in XML (or an error).</returns>
        public static string AnalyticsGetInstallsByDay(this QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string results = license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsGetInstallsByDay",
                ("eFilter", eFilter),
                ("eDateField", dateField)
                );

            string result;
            ProcessXmlCountResults(results, out dataSet, out result);
            return result;
        }

        /// <summary>
        /// Return analytics for all installs of an Add-In by Day
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eFilter">The SQL filter for the search.</param>
        /// <param name="dateField">Field to aggregate by date to one day</param>
        /// <param name="dataSet">The count of categories on success.</param>
        /// <returns>The results in XML (or an error).</returns>
        public static string AnalyticsGetUsersPerDay(this QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string results = license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsGetUsersPerDay",
                ("eFilter", eFilter),
                ("eDateField", dateField)
                );

            string result;
            ProcessXmlCountResults(results, out dataSet, out result);
            return result;
        }

        /// <summary>
        /// Delete an existing Install
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eInstallID">The Install ID</param>
        /// <returns>The number of deleted Install.</returns>
        public static string AnalyticsDeleteInstall(this QlmLicense license, string webServiceUrl, string eInstallID)
        {
            // Takes a single install ID. Deleting many installs by filter is the job of
            // AnalyticsDeleteInstalls.
            return license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsDeleteInstall",
                ("eInstallID", eInstallID)
                );
        }

        /// <summary>
        /// Delete many of installs
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eFilter">The SQL filter for the search.</param>
        /// <returns>The success status.</returns>
        public static string AnalyticsDeleteInstalls(this QlmLicense license, string webServiceUrl, string eFilter)
        {
            // eFilter is forwarded unchanged, so its contents decide which records the service
            // deletes.
            return license.ProcessActivationEventHttpRequest(webServiceUrl,
                "AnalyticsDeleteInstalls",
                ("eFilter", eFilter)
                );
        }

        /// <summary>
        /// Get Analytics Info
        /// </summary>
        /// <param name="license">The <see cref='QlmLicense'/> object.</param>
        /// <param name="webServiceUrl">The URL of the Quick License Manager Analytics Web Service.</param>
        /// <param name="eActivationKey">The Activation Key.</param>
        /// <param name="computerID">The Computer ID.</param>
        /// <returns>The Analytics Info (or an error).</returns>
        public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(this QlmLicense license, string webServiceUrl, string eActivationKey, string computerID)
        {
            // Unlike the other calls, this returns a parsed object rather than the raw reply
            // string, so errors arrive in AnalyticsInfo.Result.
            string results = license.ProcessActivationEventHttpRequest(webServiceUrl,
                "GetAnalyticsInfo",
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID)
                );

            return GetAnalyticsInfoFromXML(results);
        }

        /// <summary>
        /// Every public call goes through here: the tuple list becomes a name-to-value dictionary
        /// for the async request. Parameter names must be unique, since Dictionary.Add throws
        /// ArgumentException on a duplicate key.
        /// </summary>
        private static string ProcessActivationEventHttpRequest(this QlmLicense license, string webServiceUrl, string command, params (string name, object Value)[] parameters)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            for (int i = 0; i < parameters.Length; i++)
            {
                var (Name, Value) = parameters[i];
                values.Add(Name, Value);
            }

            // Blocks the calling thread until the async request completes, so the public methods
            // stay synchronous. Calling this from a UI thread that has a synchronization context
            // can deadlock if the awaited code resumes on that context.
            return license.ProcessActivationEventHttpRequestAsync(webServiceUrl, command, values, Dispatcher.VersionNumber).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Turns the service reply into an AnalyticsInfo and never throws: a null or empty reply, a
        /// parse failure or any other exception is reported through Result instead.
        /// </summary>
        private static QlmAspService.AnalyticsInfo GetAnalyticsInfoFromXML(string content)
        {
            QlmAspService.AnalyticsInfo result = new QlmAspService.AnalyticsInfo();

            if (String.IsNullOrEmpty(content))
            {
                result.Result = "Error processing the Web Service response.";
                return result;
            }

            try
            {
                // Only content that looks like a response document is parsed. Any other text
                // returns an AnalyticsInfo with every field at its default and Result left null.
                if (content.ToLower().Contains("<response"))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null resolver stops the parser from fetching external DTDs or entities
                    // named in the reply.
                    xmlDoc.XmlResolver = null;

                    xmlDoc.LoadXml(content);

                    // The fields may sit under response/analyticsinfo or directly under response,
                    // so the nested form is tried first and the root is the fallback.
                    XmlNode node = xmlDoc.SelectSingleNode("//response/analyticsinfo");
                    if (node == null)
                    {
                        node = xmlDoc.SelectSingleNode("//response");
                    }

                    if ((node != null))
                    {
                        result.ProductName = ProcessAnalyticsInfoNodeText(node, "productname");
                        result.VersionNumber = ProcessAnalyticsInfoNodeText(node, "versionnumber");
                        result.LienseType = ProcessAnalyticsInfoNodeText(node, "licensetype");
                        // Element names are case-sensitive in XPath, so this child must be spelled
                        // eInstallID exactly, unlike the lower-case names around it.
                        result.InstallID = ProcessAnalyticsInfoNodeText(node, "eInstallID");
                        result.SoftwareVersion = ProcessAnalyticsInfoNodeText(node, "softwareversion");
                        result.OSVersion = ProcessAnalyticsInfoNodeText(node, "osversion");
                        result.ComputerName = ProcessAnalyticsInfoNodeText(node, "computername");
                        result.ComputerID = ProcessAnalyticsInfoNodeText(node, "computerid");
                        result.ActivationKey = ProcessAnalyticsInfoNodeText(node, "activationkeyetc");
                        result.ComputerKey = ProcessAnalyticsInfoNodeText(node, "computerkeyetc");
                        result.Result = ProcessAnalyticsInfoNodeText(node, "result");
                        // A name such as "customdata.1" is a plain XPath element name, because
                        // periods are legal in XML names.
                        result.CustomData1 = ProcessAnalyticsInfoNodeText(node, "customdata.1");
                        result.CustomData2 = ProcessAnalyticsInfoNodeText(node, "customdata.2");

                        // Each TryParse ignores its return value. A missing or non-numeric value
                        // leaves 0, so 0 cannot be told apart from an absent count.
                        int totalInstalls;
                        int.TryParse(ProcessAnalyticsInfoNodeText(node, "totalinstalls"), out totalInstalls);
                        result.TotalInstalls = totalInstalls;

                        int activations;
                        int.TryParse(ProcessAnalyticsInfoNodeText(node, "changecount"), out activations);
                        result.Activations = activations;

                        // bool.TryParse accepts only "True" or "False" in any case, with
                        // surrounding whitespace allowed. "1", "yes" or an empty value give false.
                        bool trial;
                        bool.TryParse(ProcessAnalyticsInfoNodeText(node, "trial"), out trial);
                        result.Trial = trial;

                        result.CustomData3 = ProcessAnalyticsInfoNodeText(node, "customdata.3");

                        int concurrentCount;
                        int.TryParse(ProcessAnalyticsInfoNodeText(node, "concurrentcount"), out concurrentCount);
                        result.ConcurrentCount = concurrentCount;

                        int liveCount;
                        int.TryParse(ProcessAnalyticsInfoNodeText(node, "livecount"), out liveCount);
                        result.LiveCount = liveCount;

                        int nodes;
                        int.TryParse(ProcessAnalyticsInfoNodeText(node, "nodes"), out nodes);
                        result.Nodes = nodes;

                        // The dates must match the exact pattern, for example "20240315T142530Z"
                        // for 15 March 2024 14:25:30. Anything else, including an empty value,
                        // leaves DateTime.MinValue. DateTimeStyles.None leaves Kind as Unspecified
                        // even though the text ends in 'Z'.
                        DateTime installDate;
                        DateTime.TryParseExact(ProcessAnalyticsInfoNodeText(node, "installdate"), "yyyyMMdd'T'HHmmss'Z'", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out installDate);
                        result.InstallDate = installDate;

                        DateTime expiry;
                        DateTime.TryParseExact(ProcessAnalyticsInfoNodeText(node, "expirydate"), "yyyyMMdd'T'HHmmss'Z'", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out expiry);
                        result.Expiry = expiry;

                        DateTime lastVersionDate;
                        DateTime.TryParseExact(ProcessAnalyticsInfoNodeText(node, "lastversiondate"), "yyyyMMdd'T'HHmmss'Z'",System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lastVersionDate);
                        result.LastVersionDate = lastVersionDate;

                        // The "lastupdated" element fills LastAccessed.
                        DateTime lastAccessed;
                        DateTime.TryParseExact(ProcessAnalyticsInfoNodeText(node, "lastupdated"), "yyyyMMdd'T'HHmmss'Z'", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lastAccessed);
                        result.LastAccessed = lastAccessed;
                    }

                    // A result element directly under response overrides any result read from the
                    // analyticsinfo node, including the empty string set when that node had none.
                    node = xmlDoc.SelectSingleNode("//response/result");
                    if (node != null)
                    {
                        result.Result = node.InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                // A malformed reply lands here, and so does an error in the field parsing. Fields
                // assigned before the failure keep their values.
                result.Result = String.Concat(@"Error processing the Web Service response: ", Dispatcher.ExceptionMessage(ex));
            }

            return result;
        }

        /// <summary>
        /// Utility to retrieve the inner text of a child node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="attributeName">The XPath of the child node</param>
        /// <returns>The node's inner text, or string.Empty if not found.</returns>
        private static string ProcessAnalyticsInfoNodeText(XmlNode node, string attributeName)
        {
            // attributeName is evaluated as an XPath relative to node, not as an attribute name. A
            // missing node and an empty node both give string.Empty, so callers never receive
            // null.
            XmlNode node1 = node.SelectSingleNode(attributeName);
            string text1 = (node1 != null) ? node1.InnerText : null;
            if (string.IsNullOrEmpty(text1))
            {
                text1 = string.Empty;
            }
            return text1;
        }
    }
}
