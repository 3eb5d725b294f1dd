/*
 * Wraps the license server's analytics endpoints as static methods. Each public method pairs its
 * arguments with the key names the server expects and sends them through the private Post
 * extension, which blocks until the response string arrives. The three query methods split that
 * response into a result and a data set. GetAnalyticsInfo instead parses it as XML into an
 * AnalyticsInfo object through DecodeAnalyticsInfo and GetNodeText. No state is kept between
 * calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml.XPath;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Only Post is declared with "this"; every public method takes the license as a plain first
    /// parameter and must be called as QlmAnalyticsWebServiceExtensions.Method(license, ...).
    /// </summary>
    public static class QlmAnalyticsWebServiceExtensions
    {
        #region Managing Analytics on the QLM Server

        /// <summary>
        /// Registers an install under the "analyticsaddinstall" endpoint. The version goes under
        /// the key "esoftwareVersion", while AnalyticsUpdateInstallEx uses "softwareVersion"; the
        /// key text reaches the server unchanged.
        /// </summary>
        public static string AnalyticsAddInstallEx(QlmLicense license, string webServiceUrl, string eSoftwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            // The bool and int arguments are boxed into the object slot of each tuple; turning
            // them into request text is left to PostAsync.
            return license.Post(
                webServiceUrl,
                "analyticsaddinstall",
                ("esoftwareVersion", eSoftwareVersion),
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
                ("customData3", customData3)
            );
        }

        /// <summary>
        /// Same fields as AnalyticsAddInstallEx, but the install is identified by eInstallID and
        /// sent to "analyticsupdateinstall".
        /// </summary>
        public static string AnalyticsUpdateInstallEx(QlmLicense license, string webServiceUrl, string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            return license.Post(
                webServiceUrl,
                "analyticsupdateinstall",
                ("einstallID", eInstallID),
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
                ("customData3", customData3)
            );
        }

        /// <summary>
        /// Sends only the install identifier; the server's raw reply is returned unparsed, as with
        /// the other non-query methods.
        /// </summary>
        public static string AnalyticsUpdateLastAccessedDate(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.Post(
                webServiceUrl,
                "analyticsupdatelastaccesseddate",
                ("einstallID", eInstallID)
            );
        }

        public static string AnalyticsRemoveInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.Post(
                webServiceUrl,
                "analyticsremoveinstall",
                ("einstallID", eInstallID)
            );
        }

        /// <summary>
        /// Returns the result part of the reply and passes the data part back through dataSet.
        /// </summary>
        public static string AnalyticsGetAllInstalls(QlmLicense license, string webServiceUrl, string eFilter, out string dataSet)
        {
            string result = license.Post(
                webServiceUrl,
                "analyticsgetallinstalls",
                ("efilter", eFilter)
            );
            dataSet = string.Empty;
            // The raw reply goes in as the first argument, and result is then overwritten by the
            // third output, so the method returns the split-off result rather than the full reply;
            // the second output lands in dataSet.
            QlmLicense.GetResultAndValue(result, out dataSet, out result);
            return result;
        }

        /// <summary>
        /// Like AnalyticsGetAllInstalls, but also sends dateField under "datefield" to choose the
        /// date column the server groups by.
        /// </summary>
        public static string AnalyticsGetInstallsByDay(QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string result = license.Post(
                webServiceUrl,
                "analyticsgetinstallsbyday",
                ("efilter", eFilter),
                ("datefield", dateField)
            );
            dataSet = string.Empty;
            QlmLicense.GetResultAndValue(result, out dataSet, out result);
            return result;
        }

        /// <summary>
        /// Same request shape and reply split as AnalyticsGetInstallsByDay, aimed at
        /// "analyticsgetusersperday".
        /// </summary>
        public static string AnalyticsGetUsersPerDay(QlmLicense license, string webServiceUrl, string eFilter, string dateField, out string dataSet)
        {
            string result = license.Post(
                webServiceUrl,
                "analyticsgetusersperday",
                ("efilter", eFilter),
                ("datefield", dateField)
            );
            dataSet = string.Empty;
            QlmLicense.GetResultAndValue(result, out dataSet, out result);
            return result;
        }

        public static string AnalyticsDeleteInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.Post(
                webServiceUrl,
                "analyticsdeleteinstall",
                ("einstallID", eInstallID)
            );
        }

        /// <summary>
        /// Deletes every install the filter matches, unlike AnalyticsDeleteInstall, which targets
        /// one identifier.
        /// </summary>
        public static string AnalyticsDeleteInstalls(QlmLicense license, string webServiceUrl, string eFilter)
        {
            return license.Post(
                webServiceUrl,
                "analyticsdeleteinstalls",
                ("efilter", eFilter)
            );
        }

        /// <summary>
        /// The reply is never returned raw; DecodeAnalyticsInfo turns it into an AnalyticsInfo
        /// object, including on failure.
        /// </summary>
        public static QlmAspService.AnalyticsInfo GetAnalyticsInfo(QlmLicense license, string webServiceUrl, string eActivationKey, string computerID)
        {
            return DecodeAnalyticsInfo(license.Post(
                webServiceUrl,
                "getanalyticsinfo",
                ("eactivationKey", eActivationKey),
                ("computerID", computerID)
            ));
        }

        /// <summary>
        /// Blocks the calling thread on PostAsync with no cancellation. GetAwaiter().GetResult()
        /// rethrows the task's own exception rather than an AggregateException.
        /// </summary>
        private static string Post(this QlmLicense license, string webServiceUrl, string apiEndpoint, params (string, object)[] args)
        {
            // Keys compare case-insensitively, so "computerID" and "ComputerId" would share one
            // entry and the later tuple would win.
            var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string key = null;
            object val = null;

            for (int i = 0; i < args.Length; i++)
            {
                key = args[i].Item1;
                val = args[i].Item2;
                d[key] = val;
            }

            return license.PostAsync(webServiceUrl, apiEndpoint, d, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Does not let parse exceptions escape: they are caught and recorded in ErrorMessage.
        /// Numeric, boolean and date fields fall back to 0, false or DateTime.MinValue.
        /// </summary>
        private static QlmAspService.AnalyticsInfo DecodeAnalyticsInfo(string xmlString)
        {
            var analyticsInfo = new QlmAspService.AnalyticsInfo();

            try
            {
                if (String.IsNullOrEmpty(xmlString))
                {
                    analyticsInfo.ErrorMessage = "Error decoding analytics info. The XML string is empty.";
                    return analyticsInfo;
                }
                // Only a reply whose trimmed text begins with "<Info>" is parsed. Anything else,
                // including one that starts with an XML declaration, returns an object with
                // default fields and no ErrorMessage.
                if (xmlString.Trim().StartsWith("<Info>"))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, DTDs and external entities referenced by the reply are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlString);
                    // Looks for Info under a QlmLicenseServer element first, then as the document
                    // element.
                    XmlNode root = doc.SelectSingleNode("QlmLicenseServer/Info");
                    if (root == null)
                        root = doc.SelectSingleNode("Info");
                    if (root != null)
                    {
                        analyticsInfo.EAnalyticsInstallID = GetNodeText(root, "EAnalyticsInstallID");
                        analyticsInfo.WasSuccessful = GetNodeText(root, "WasSuccessful");
                        analyticsInfo.IPAddress = GetNodeText(root, "IPAddress");
                        analyticsInfo.SoftwareVersion = GetNodeText(root, "SoftwareVersion");
                        analyticsInfo.OSVersion = GetNodeText(root, "OSVersion");
                        analyticsInfo.ComputerName = GetNodeText(root, "ComputerName");
                        analyticsInfo.ComputerID = GetNodeText(root, "ComputerID");
                        analyticsInfo.ActivationKey = GetNodeText(root, "ActivationKey");
                        analyticsInfo.ComputerKey = GetNodeText(root, "ComputerKey");
                        analyticsInfo.ProductName = GetNodeText(root, "ProductName");
                        analyticsInfo.ErrorMessage = GetNodeText(root, "ErrorMessage");
                        analyticsInfo.CustomData1 = GetNodeText(root, "CustomData1");
                        analyticsInfo.CustomData2 = GetNodeText(root, "CustomData2");

                        // TryParse sets the out value to 0 when it fails, so a missing
                        // MajorVersion (GetNodeText gives "") or text such as "abc" stores 0.
                        Int32 iMajorVersion;
                        Int32.TryParse(GetNodeText(root, "MajorVersion"), out iMajorVersion);
                        analyticsInfo.MajorVersion = iMajorVersion;
                        Int32 iMinorVersion;
                        Int32.TryParse(GetNodeText(root, "MinorVersion"), out iMinorVersion);
                        analyticsInfo.MinorVersion = iMinorVersion;
                        Boolean bTrial;
                        // Boolean.TryParse accepts only "true" or "false", ignoring case; "1" or
                        // "yes" store false.
                        Boolean.TryParse(GetNodeText(root, "Trial"), out bTrial);
                        analyticsInfo.Trial = bTrial;

                        analyticsInfo.CustomData3 = GetNodeText(root, "CustomData3");
                        Int32 iTimesRegistered;
                        Int32.TryParse(GetNodeText(root, "TimesRegistered"), out iTimesRegistered);
                        analyticsInfo.TimesRegistered = iTimesRegistered;
                        Int32 iTotalVersions;
                        Int32.TryParse(GetNodeText(root, "TotalVersions"), out iTotalVersions);
                        analyticsInfo.TotalVersions = iTotalVersions;
                        Int32 iMatchedProduct;
                        Int32.TryParse(GetNodeText(root, "MatchedProduct"), out iMatchedProduct);
                        analyticsInfo.MatchedProduct = iMatchedProduct;

                        DateTime dt;
                        // Each TryParseExact resets dt, to DateTime.MinValue on failure, so one
                        // field never inherits another's value. The pattern needs a four-digit
                        // year, a space separator, 24-hour time and no fraction; a "T" separator
                        // or trailing milliseconds gives MinValue.
                        DateTime.TryParseExact(GetNodeText(root, "Created"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                        analyticsInfo.Created = dt;
                        DateTime.TryParseExact(GetNodeText(root, "Accessed"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                        analyticsInfo.Accessed = dt;
                        DateTime.TryParseExact(GetNodeText(root, "Registered"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                        analyticsInfo.Registered = dt;
                        DateTime.TryParseExact(GetNodeText(root, "Updated"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                        analyticsInfo.Updated = dt;
                    }
                    // Checked after the Info fields, so a top-level ErrorMessage replaces the one
                    // read from Info.
                    var errorMessageNode = doc.SelectSingleNode("QlmLicenseServer/ErrorMessage");
                    if (errorMessageNode != null)
                        analyticsInfo.ErrorMessage = errorMessageNode.InnerText;
                }
            }
            catch (Exception ex)
            {
                // Stores the full exception text, including the stack trace, so callers see why
                // decoding failed instead of getting an exception.
                analyticsInfo.ErrorMessage = "Error decoding analytics info: " + ex.ToString();
            }
            return analyticsInfo;
        }

        /// <summary>
        /// The XPath is relative to node. InnerText joins the text of all descendants, and a
        /// missing child yields an empty string, so callers never receive null.
        /// </summary>
        private static string GetNodeText(XmlNode node, string xpath)
        {
            XmlNode child = node.SelectSingleNode(xpath);
            string text = child == null ? null : child.InnerText;
            if (text == null)
                text = string.Empty;
            return text;
        }
        #endregion
    }
}
