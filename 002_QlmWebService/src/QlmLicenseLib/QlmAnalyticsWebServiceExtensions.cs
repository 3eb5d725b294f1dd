/*
 * Wraps analytics calls to a remote web service as static methods that each take a QlmLicense and
 * a service URL. Every call goes through CallAnalyticsWebMethod, which copies the default
 * arguments from NetUtils, adds the named values, posts them through FormEncoding.CallMethodAsync
 * and blocks until the string reply arrives. Methods that return tabular data pass that reply to
 * QlmLicenseWebServiceExtensions.ParseDataSetResponse, which splits it into a data set and a
 * result string. GetAnalyticsInfo instead turns an XML reply into an AnalyticsInfo object. The
 * class has no fields of its own, so the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Methods for QlmLicense to call Analytics web service methods
    /// </summary>
    public static class QlmAnalyticsWebServiceExtensions
    {
        /// <summary>
        /// Sends the install details under the key names written below and returns the service's
        /// raw reply unparsed. The version key here is eSoftwareVersion, while the update call uses
        /// softwareVersion. Keys go out exactly as written, so renaming one changes the form field
        /// the service receives.
        /// </summary>
        public static string AnalyticsAddInstallEx(QlmLicense license, string webServiceUrl, 
            string eSoftwareVersion, string osVersion, string computerName, string computerID, 
            string activationKey, string computerKey, bool trial, string productName, 
            int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            return license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsAddInstallEx",
                new KeyValuePair<string, object>("eSoftwareVersion", eSoftwareVersion),
                new KeyValuePair<string, object>("osVersion", osVersion),
                new KeyValuePair<string, object>("computerName", computerName),
                new KeyValuePair<string, object>("computerID", computerID),
                new KeyValuePair<string, object>("activationKey", activationKey),
                new KeyValuePair<string, object>("computerKey", computerKey),
                new KeyValuePair<string, object>("trial", trial),
                new KeyValuePair<string, object>("productName", productName),
                new KeyValuePair<string, object>("majorVersion", majorVersion),
                new KeyValuePair<string, object>("minorVersion", minorVersion),
                new KeyValuePair<string, object>("customData1", customData1),
                new KeyValuePair<string, object>("customData2", customData2),
                new KeyValuePair<string, object>("customData3", customData3)
            );
        }

        /// <summary>
        /// Sends the same argument set as AnalyticsAddInstallEx, plus eInstallID to name the
        /// record, and returns the raw reply as is.
        /// </summary>
        public static string AnalyticsUpdateInstallEx(QlmLicense license, string webServiceUrl,
            string eInstallID, string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial, string productName, 
            int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            return license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsUpdateInstallEx",
                new KeyValuePair<string, object>("eInstallID", eInstallID),
                new KeyValuePair<string, object>("softwareVersion", softwareVersion),
                new KeyValuePair<string, object>("osVersion", osVersion),
                new KeyValuePair<string, object>("computerName", computerName),
                new KeyValuePair<string, object>("computerID", computerID),
                new KeyValuePair<string, object>("activationKey", activationKey),
                new KeyValuePair<string, object>("computerKey", computerKey),
                new KeyValuePair<string, object>("trial", trial),
                new KeyValuePair<string, object>("productName", productName),
                new KeyValuePair<string, object>("majorVersion", majorVersion),
                new KeyValuePair<string, object>("minorVersion", minorVersion),
                new KeyValuePair<string, object>("customData1", customData1),
                new KeyValuePair<string, object>("customData2", customData2),
                new KeyValuePair<string, object>("customData3", customData3)
            );
        }

        /// <summary>
        /// Sends only the install ID and returns the reply unchanged. This method,
        /// AnalyticsRemoveInstall and AnalyticsDeleteInstall differ only in the method name they
        /// send.
        /// </summary>
        public static string AnalyticsUpdateLastAccessedDate(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsUpdateLastAccessedDate",
                new KeyValuePair<string, object>("eInstallID", eInstallID)
            );
        }

        public static string AnalyticsRemoveInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsRemoveInstall",
                new KeyValuePair<string, object>("eInstallID", eInstallID)
            );
        }

        /// <summary>
        /// Posts the filter, then passes the raw reply to ParseDataSetResponse, which fills dataSet
        /// and supplies the string this method returns.
        /// </summary>
        public static string AnalyticsGetAllInstalls(QlmLicense license, string webServiceUrl, 
            string eFilter, out string dataSet)
        {
            string res = license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsGetAllInstalls",
                new KeyValuePair<string, object>("eFilter", eFilter)
            );
            // A ref argument must be definitely assigned, and an out parameter must be assigned
            // before return. Starting dataSet empty covers both, even if the parser leaves it
            // untouched.
            dataSet = string.Empty;
            // res goes in by value as the first argument, so the raw reply is captured before the
            // out argument replaces res with the parser's result.
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(res, ref dataSet, out res);
            return res;
        }

        /// <summary>
        /// Follows the same flow as AnalyticsGetAllInstalls, with an extra dateField key; the reply
        /// is split the same way.
        /// </summary>
        public static string AnalyticsGetInstallsByDay(QlmLicense license, string webServiceUrl,
            string eFilter, string dateField, out string dataSet)
        {
            string res = license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsGetInstallsByDay",
                new KeyValuePair<string, object>("eFilter", eFilter),
                new KeyValuePair<string, object>("dateField", dateField)
            );
            dataSet = string.Empty;
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(res, ref dataSet, out res);
            return res;
        }

        /// <summary>
        /// Same shape as AnalyticsGetInstallsByDay; only the method name sent differs.
        /// </summary>
        public static string AnalyticsGetUsersPerDay(QlmLicense license, string webServiceUrl,
            string eFilter, string dateField, out string dataSet)
        {
            string res = license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsGetUsersPerDay",
                new KeyValuePair<string, object>("eFilter", eFilter),
                new KeyValuePair<string, object>("dateField", dateField)
            );
            dataSet = string.Empty;
            QlmLicenseWebServiceExtensions.ParseDataSetResponse(res, ref dataSet, out res);
            return res;
        }

        public static string AnalyticsDeleteInstall(QlmLicense license, string webServiceUrl, string eInstallID)
        {
            return license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsDeleteInstall",
                new KeyValuePair<string, object>("eInstallID", eInstallID)
            );
        }

        /// <summary>
        /// Sends eFilter instead of an install ID, unlike AnalyticsDeleteInstall, and returns the
        /// reply unparsed.
        /// </summary>
        public static string AnalyticsDeleteInstalls(QlmLicense license, string webServiceUrl, string eFilter)
        {
            return license.CallAnalyticsWebMethod(webServiceUrl, "AnalyticsDeleteInstalls",
                new KeyValuePair<string, object>("eFilter", eFilter)
            );
        }

        /// <summary>
        /// Gets analytics information for an installation
        /// Returns a structured analytics info object with installation details
        /// </summary>
        public static AnalyticsInfo GetAnalyticsInfo(QlmLicense license, string webServiceUrl, 
            string eActivationKey, string computerID)
        {
            // Nothing is checked here: empty, non-XML or malformed replies become an ErrorMessage
            // inside the parser. Parsing therefore never throws, but exceptions from the call
            // itself are not caught.
            string response = license.CallAnalyticsWebMethod(webServiceUrl, "GetAnalyticsInfo",
                new KeyValuePair<string, object>("eActivationKey", eActivationKey),
                new KeyValuePair<string, object>("computerID", computerID)
            );
            
            return ParseAnalyticsInfoFromResponse(response);
        }

        /// <summary>
        /// Declared as an extension on QlmLicense, so the public methods above call it as
        /// license.CallAnalyticsWebMethod(...).
        /// </summary>
        private static string CallAnalyticsWebMethod(this QlmLicense license, string webServiceUrl, 
            string methodName, params KeyValuePair<string, object>[] parameters)
        {
            // The copy constructor gives each call its own dictionary, so the Add calls below
            // never modify the one DefaultArgumentsDictionary returned.
            Dictionary<string, object> arguments = new Dictionary<string, object>(NetUtils.DefaultArgumentsDictionary());
            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    // Add throws ArgumentException on a duplicate key. A parameter whose name
                    // already appears among the defaults, or appears twice in parameters, fails
                    // the whole call instead of overwriting the earlier value.
                    arguments.Add(param.Key, param.Value);
                }
            }
            
            var taskCall = FormEncoding.CallMethodAsync(license, webServiceUrl, methodName, arguments, System.Threading.CancellationToken.None);
            // Blocks the calling thread until the async call completes. GetResult rethrows the
            // task's exception directly rather than wrapping it in an AggregateException, and
            // CancellationToken.None means the call cannot be cancelled.
            return taskCall.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Every failure path fills ErrorMessage and returns the object with whatever was read, so
        /// callers check ErrorMessage rather than catch.
        /// </summary>
        private static AnalyticsInfo ParseAnalyticsInfoFromResponse(string response)
        {
            var analyticsInfo = new AnalyticsInfo();

            // A null reply and an empty reply both stop here with a fixed message.
            if (string.IsNullOrEmpty(response))
            {
                analyticsInfo.ErrorMessage = "Empty response from server";
                return analyticsInfo;
            }

            try
            {
                // Parse XML response
                if (response.TrimStart().StartsWith("<"))
                {
                    // The first character after leading whitespace decides the branch: a reply
                    // like "  <ai>" is parsed as XML, and any other text goes to the else branch.
                    var doc = new XmlDocument();
                    doc.XmlResolver = null; // Security: prevent XXE attacks
                    doc.LoadXml(response);

                    // Try to find AnalyticsInfo node
                    var node = doc.SelectSingleNode("//AnalyticsInfo") ?? doc.SelectSingleNode("//ai");
                    // The first AnalyticsInfo element anywhere in the document wins; ai is tried
                    // only when none exists. If neither is found, all fields keep their defaults
                    // and only the error check below can set anything.
                    if (node != null)
                    {
                        // Each field is read from a direct child element matched by exact,
                        // case-sensitive name. A missing child gives an empty string, not null.
                        analyticsInfo.InstallID = GetXmlNodeValue(node, "InstallID");
                        analyticsInfo.ActivationKey = GetXmlNodeValue(node, "ActivationKey");
                        analyticsInfo.ComputerID = GetXmlNodeValue(node, "ComputerID");
                        analyticsInfo.ComputerKey = GetXmlNodeValue(node, "ComputerKey");
                        analyticsInfo.ComputerName = GetXmlNodeValue(node, "ComputerName");
                        analyticsInfo.CustomData1 = GetXmlNodeValue(node, "CustomData1");
                        analyticsInfo.CustomData2 = GetXmlNodeValue(node, "CustomData2");
                        analyticsInfo.CustomData3 = GetXmlNodeValue(node, "CustomData3");
                        analyticsInfo.SwVersion = GetXmlNodeValue(node, "SwVersion");
                        analyticsInfo.OsVersion = GetXmlNodeValue(node, "OsVersion");
                        analyticsInfo.ErrorMessage = GetXmlNodeValue(node, "ErrorMessage");
                        analyticsInfo.InfoMessage = GetXmlNodeValue(node, "InfoMessage");
                        analyticsInfo.WarningMessage = GetXmlNodeValue(node, "WarningMessage");
                        
                        // The TryParse results are ignored: a missing or non-numeric value such as
                        // "" or "3a" leaves 0. A stored 0 therefore cannot be told apart from a
                        // failed parse.
                        int.TryParse(GetXmlNodeValue(node, "MajorVersion"), out int mVer);
                        analyticsInfo.MajorVersion = mVer;
                        int.TryParse(GetXmlNodeValue(node, "MinorVersion"), out int nVer);
                        analyticsInfo.MinorVersion = nVer;
                        
                        // bool.TryParse accepts "true" or "false" in any case. "1" or a missing
                        // node both yield false.
                        bool.TryParse(GetXmlNodeValue(node, "Trial"), out bool trial);
                        analyticsInfo.Trial = trial;
                        analyticsInfo.ProductName = GetXmlNodeValue(node, "ProductName");
                        
                        int.TryParse(GetXmlNodeValue(node, "IdleDays"), out int idleDays);
                        analyticsInfo.IdleDays = idleDays;
                        int.TryParse(GetXmlNodeValue(node, "DaysInstalled"), out int daysInst);
                        analyticsInfo.DaysInstalled = daysInst;
                        int.TryParse(GetXmlNodeValue(node, "DaysUsed"), out int daysUsed);
                        analyticsInfo.DaysUsed = daysUsed;

                        // The text must match this exact pattern, with a 24-hour clock and no
                        // fractional seconds. A date without the time part, or with another
                        // separator, fails and leaves DateTime.MinValue. The three dates below
                        // follow the same rule.
                        DateTime.TryParseExact(GetXmlNodeValue(node, "InstallDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out DateTime idDate);
                        analyticsInfo.InstallDate = idDate;
                        
                        DateTime.TryParseExact(GetXmlNodeValue(node, "LastAccessedDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out DateTime lDate);
                        analyticsInfo.LastAccessedDate = lDate;
                        
                        DateTime.TryParseExact(GetXmlNodeValue(node, "UninstallDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out DateTime uDate);
                        analyticsInfo.UninstallDate = uDate;
                        
                        DateTime.TryParseExact(GetXmlNodeValue(node, "ExpiryDate"), "yyyy-MM-dd HH:mm:ss", 
                            System.Globalization.CultureInfo.InvariantCulture, 
                            System.Globalization.DateTimeStyles.None, out DateTime expDate);
                        analyticsInfo.ExpiryDate = expDate;
                    }

                    // Check for error in response
                    var errorNode = doc.SelectSingleNode("//error");
                    // A lowercase error element anywhere in the document overrides any
                    // ErrorMessage read from the info node, even when the other fields were
                    // filled.
                    if (errorNode != null)
                    {
                        analyticsInfo.ErrorMessage = errorNode.InnerText;
                    }
                }
                else
                {
                    // A non-XML reply is passed through whole as the error text.
                    analyticsInfo.ErrorMessage = response;
                }
            }
            catch (Exception ex)
            {
                // Text that starts with "<" but is not well-formed XML makes LoadXml throw and
                // ends up here, with the exception message appended.
                analyticsInfo.ErrorMessage = "Error parsing response: " + ex.Message;
            }

            return analyticsInfo;
        }

        private static string GetXmlNodeValue(XmlNode parent, string nodeName)
        {
            var node = parent.SelectSingleNode(nodeName);
            // A present but empty element and an absent one both give string.Empty.
            return node?.InnerText ?? string.Empty;
        }
    }
}
