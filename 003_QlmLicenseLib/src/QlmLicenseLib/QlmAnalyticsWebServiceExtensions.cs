/*
 * Sends analytics requests to a web service on behalf of a QlmLicense. Each public method packs
 * its arguments into name/value pairs and passes them, with a service method name, to the private
 * AnalyticsRequest extension. AnalyticsRequest builds a case-insensitive dictionary from the pairs
 * and blocks on RunAsyncAsWS, using a new AnalyticsWebService for each call. The dataset queries
 * then pass the reply through the license's GetMemberSync, and GetAnalyticsInfo turns the reply
 * into an AnalyticsInfo through ParseAnalyticsInfo and GetNodeText. No state is kept between
 * calls.
 */
namespace QlmLicenseLib
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using QlmAspService;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.ServiceModel;
    using System.Xml;

    /// <summary>
    /// Provides a C# extension surface for the QLM Analytics web service.
    /// </summary>
    public static class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Adds a QLM analytics install record.
        /// </summary>
        public static string AnalyticsAddInstallEx(
            QlmLicense license,
            string webServiceUrl,
            string eSoftwareVersion,
            string osVersion,
            string computerName,
            string computerID,
            string activationKey,
            string computerKey,
            bool trial,
            string productName,
            int majorVersion,
            int minorVersion,
            string customData1,
            string customData2,
            string customData3)
        {
            // The first item of each tuple is the name sent to the service; the bool and int
            // arguments go into the request boxed as they are and are not turned into text here.
            return license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsAddInstall",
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
                ("eCustomData3", customData3));
        }

        /// <summary>
        /// Updates an existing analytics install record.
        /// </summary>
        public static string AnalyticsUpdateInstallEx(
            QlmLicense license,
            string webServiceUrl,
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
            string customData1,
            string customData2,
            string customData3)
        {
            // Same pairs as the add call, plus eInstallID first to pick the row; the
            // softwareVersion argument travels under the name eSoftwareVersion.
            return license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsUpdateInstall",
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
                ("eCustomData1", customData1),
                ("eCustomData2", customData2),
                ("eCustomData3", customData3));
        }

        /// <summary>
        /// Updates the last-accessed date for an analytics install.
        /// </summary>
        public static string AnalyticsUpdateLastAccessedDate(
            QlmLicense license,
            string webServiceUrl,
            string eInstallID)
        {
            // Only the install ID is sent, so the service alone decides which date value is
            // written.
            return license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsUpdateLastAccessedDate",
                ("eInstallID", eInstallID));
        }

        /// <summary>
        /// Removes an analytics install record.
        /// </summary>
        public static string AnalyticsRemoveInstall(
            QlmLicense license,
            string webServiceUrl,
            string eInstallID)
        {
            // The raw service reply is returned unchanged, with no parsing.
            return license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsRemoveInstall",
                ("eInstallID", eInstallID));
        }

        /// <summary>
        /// Returns the analytics install dataset that matches the supplied filter.
        /// </summary>
        public static string AnalyticsGetAllInstalls(
            QlmLicense license,
            string webServiceUrl,
            string eFilter,
            out string dataSet)
        {
            // The reply text is held in xml because it is then passed both by value and by
            // reference to GetMemberSync.
            string xml = license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsGetAllInstalls",
                ("eFilter", eFilter));
            // An out parameter must be assigned before it can be passed by ref, so dataSet starts
            // empty and keeps that value unless GetMemberSync changes it.
            dataSet = string.Empty;
            // The method returns whatever xml holds after this call; if GetMemberSync leaves it
            // unchanged, the caller gets the raw reply.
            license.GetMemberSync(xml, ref dataSet, ref xml);
            return xml;
        }

        /// <summary>
        /// Returns install counts grouped by day for the supplied filter and field.
        /// </summary>
        public static string AnalyticsGetInstallsByDay(
            QlmLicense license,
            string webServiceUrl,
            string eFilter,
            string dateField,
            out string dataSet)
        {
            // eDateField names the field to group by; the reply then goes through the same
            // GetMemberSync step as the all-installs query.
            string xml = license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsGetInstallsByDay",
                ("eFilter", eFilter),
                ("eDateField", dateField));
            dataSet = string.Empty;
            license.GetMemberSync(xml, ref dataSet, ref xml);
            return xml;
        }

        /// <summary>
        /// Returns per-day distinct-user counts for the supplied filter and field.
        /// </summary>
        public static string AnalyticsGetUsersPerDay(
            QlmLicense license,
            string webServiceUrl,
            string eFilter,
            string dateField,
            out string dataSet)
        {
            // Same request shape and post-processing as the installs-by-day query; only the
            // service method name differs.
            string xml = license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsGetUsersPerDay",
                ("eFilter", eFilter),
                ("eDateField", dateField));
            dataSet = string.Empty;
            license.GetMemberSync(xml, ref dataSet, ref xml);
            return xml;
        }

        /// <summary>
        /// Removes a specific analytics install row.
        /// </summary>
        public static string AnalyticsDeleteInstall(
            QlmLicense license,
            string webServiceUrl,
            string eInstallID)
        {
            // Sends the same single pair as the remove call but under a different service method
            // name.
            return license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsDeleteInstall",
                ("eInstallID", eInstallID));
        }

        /// <summary>
        /// Removes all analytics rows matching the supplied filter.
        /// </summary>
        public static string AnalyticsDeleteInstalls(
            QlmLicense license,
            string webServiceUrl,
            string eFilter)
        {
            // The filter string is passed through untouched; an empty filter is sent as is.
            return license.AnalyticsRequest(
                webServiceUrl,
                "AnalyticsDeleteInstalls",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Gets analytics info for one activation key/computer ID pair.
        /// </summary>
        public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(
            QlmLicense license,
            string webServiceUrl,
            string eActivationKey,
            string computerID)
        {
            // Both identifiers go in one request, and the reply is parsed rather than returned
            // raw.
            string xml = license.AnalyticsRequest(
                webServiceUrl,
                "GetAnalyticsInfo",
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID));

            // Parse failures do not throw here; they come back in the ErrorMessage field of the
            // result.
            return ParseAnalyticsInfo(xml);
        }

        /// <summary>
        /// Declared as an extension on QlmLicense so the public methods can call it as
        /// license.AnalyticsRequest; the params array lets each caller pass any number of named
        /// values.
        /// </summary>
        private static string AnalyticsRequest(
            this QlmLicense license,
            string webServiceUrl,
            string methodName,
            params (string Name, object Value)[] parameters)
        {
            // Keys ignore case, so ("eFilter", a) followed by ("EFILTER", b) leaves one entry
            // whose value is b.
            Dictionary<string, object> requestParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            foreach ((string Name, object Value) parameter in parameters)
            {
                // The indexer overwrites rather than throws on a repeated name, so the last pair
                // with that name wins.
                requestParams[parameter.Name] = parameter.Value;
            }

            // GetAwaiter().GetResult() blocks the calling thread until the reply arrives and
            // rethrows a failure as the original exception rather than wrapped in an
            // AggregateException.
            return license.RunAsyncAsWS(webServiceUrl, methodName, requestParams, new AnalyticsWebService()).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds an AnalyticsInfo from the reply text and always returns an object, never null;
        /// any problem is reported through ErrorMessage.
        /// </summary>
        private static QlmAspService.AnalyticsInfo ParseAnalyticsInfo(string response)
        {
            QlmAspService.AnalyticsInfo info = new QlmAspService.AnalyticsInfo();

            // A null or empty reply skips parsing, and every other field keeps its default value.
            if (string.IsNullOrEmpty(response))
            {
                info.ErrorMessage = ResourceStringLookup.GetString(46343);
                return info;
            }

            try
            {
                // A reply that doesn't start with this marker after trimming isn't parsed at all.
                // The caller then gets an AnalyticsInfo with default fields and the reply as its
                // ErrorMessage.
                if (response.Trim().StartsWith(ResourceStringLookup.GetString(46376), StringComparison.Ordinal))
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the reply.
                    document.XmlResolver = null;
                    document.LoadXml(response);

                    // The second path is tried only when the first finds no node; if neither
                    // matches, all fields stay at their defaults.
                    XmlNode node = document.SelectSingleNode(ResourceStringLookup.GetString(46369))
                        ?? document.SelectSingleNode(ResourceStringLookup.GetString(46385));

                    if (node != null)
                    {
                        // GetNodeText returns an empty string for any child that is missing, so
                        // each text field ends up either empty or filled in.
                        info.InstallID = GetNodeText(node, ResourceStringLookup.GetString(55727));
                        info.SoftwareVersion = GetNodeText(node, ResourceStringLookup.GetString(55624));
                        info.OSVersion = GetNodeText(node, ResourceStringLookup.GetString(43937));
                        info.ComputerName = GetNodeText(node, ResourceStringLookup.GetString(43962));
                        info.ComputerID = GetNodeText(node, ResourceStringLookup.GetString(43854));
                        info.ActivationKey = GetNodeText(node, ResourceStringLookup.GetString(45772));
                        info.ComputerKey = GetNodeText(node, ResourceStringLookup.GetString(42593));
                        info.ProductName = GetNodeText(node, ResourceStringLookup.GetString(55683));
                        info.CustomData1 = GetNodeText(node, ResourceStringLookup.GetString(43781));
                        info.CustomData2 = GetNodeText(node, ResourceStringLookup.GetString(43089));
                        // This value can be replaced further down when the document also contains
                        // the separate error node.
                        info.ErrorMessage = GetNodeText(node, ResourceStringLookup.GetString(43128));
                        info.CustomData3 = GetNodeText(node, ResourceStringLookup.GetString(45635));
                        info.UserCompany = GetNodeText(node, ResourceStringLookup.GetString(45760));

                        // TryParse leaves 0 when the text is empty or not a number: "7" gives 7,
                        // while "" or "7.0" gives 0.
                        int.TryParse(GetNodeText(node, ResourceStringLookup.GetString(45814)), out int majorVersion);
                        info.MajorVersion = majorVersion;

                        int.TryParse(GetNodeText(node, ResourceStringLookup.GetString(42587)), out int minorVersion);
                        info.MinorVersion = minorVersion;

                        // bool.TryParse accepts only "True" or "False" in any case, so "1" or
                        // "yes" leaves Trial false.
                        bool.TryParse(GetNodeText(node, ResourceStringLookup.GetString(45686)), out bool trial);
                        info.Trial = trial;

                        info.Country = GetNodeText(node, ResourceStringLookup.GetString(43889));

                        int.TryParse(GetNodeText(node, ResourceStringLookup.GetString(45742)), out int installCount);
                        info.InstallCount = installCount;

                        int.TryParse(GetNodeText(node, ResourceStringLookup.GetString(55670)), out int customerID);
                        info.CustomerID = customerID;

                        int.TryParse(GetNodeText(node, ResourceStringLookup.GetString(44022)), out int productID);
                        info.ProductID = productID;

                        // A single format string is used for all four date fields below.
                        string dateFormat = ResourceStringLookup.GetString(45751);

                        // A missing or mismatched date leaves DateTime.MinValue, the default that
                        // TryParseExact assigns when it fails.
                        DateTime.TryParseExact(GetNodeText(node, ResourceStringLookup.GetString(43901)), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime installDate);
                        info.InstallDate = installDate;

                        DateTime.TryParseExact(GetNodeText(node, ResourceStringLookup.GetString(55661)), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lastAccessedDate);
                        info.LastAccessedDate = lastAccessedDate;

                        DateTime.TryParseExact(GetNodeText(node, ResourceStringLookup.GetString(45729)), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lastUpdatedDate);
                        info.LastUpdatedDate = lastUpdatedDate;

                        DateTime.TryParseExact(GetNodeText(node, ResourceStringLookup.GetString(45655)), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime uninstallDate);
                        info.UninstallDate = uninstallDate;
                    }

                    // The error node is checked after the record fields and even when no record
                    // node was found, so it takes precedence for ErrorMessage.
                    XmlNode errorNode = document.SelectSingleNode(ResourceStringLookup.GetString(55579));
                    if (errorNode != null)
                    {
                        info.ErrorMessage = errorNode.InnerText;
                    }
                }
                else
                {
                    info.ErrorMessage = response;
                }
            }
            catch (Exception ex)
            {
                // XML and XPath exceptions end up here; any fields filled before the exception
                // keep their values, and ErrorMessage becomes a fixed prefix plus the exception
                // text.
                info.ErrorMessage = string.Concat(ResourceStringLookup.GetString(55039), ex.Message);
            }

            return info;
        }

        /// <summary>
        /// Reads the inner text of the first node that the path selects under parent.
        /// </summary>
        private static string GetNodeText(XmlNode parent, string xpath)
        {
            XmlNode node = parent.SelectSingleNode(xpath);
            // If the node is not found, the text becomes null at this point and is then replaced
            // with an empty string, so callers never receive null.
            string text = node != null ? node.InnerText : null;
            if (text == null)
            {
                text = string.Empty;
            }

            return text;
        }
    }
}
