/*
 * Holds license usage for a dashboard and exposes it to COM clients. That covers total and used
 * licenses, validity, a fraud detection message, the registered computers, the latest software
 * version, news articles and a server error code. ParseLicenseInfo fills it from the
 * activation-manager XML. A stats node yields the figures and lists; without one, the OPERATION_OK
 * and NOT_OK nodes yield an error message and code. RegisteredComputers presents the list as text
 * in both directions. The two lists are never cleared, so repeated parses or setter calls keep
 * appending to them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using QlmAdminDotNet;

namespace QlmLicenseLib
{
    [ComVisible(true)]
    [ProgId("Bratelor.DashboardLicenseInfo")]
    [Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
    public class DashboardLicenseInfo : IDashboardLicenseInfo
	{
		/// <summary>
		/// TotalLicenses and UsedLicenses stay at -1 unless a parse or setter provides a value.
		/// </summary>
		int totalLicenses = -1;
        int usedLicenses = -1;
        /// <summary>
        /// Starts true; ParseLicenseInfo never changes it, so only a caller's setter does.
        /// </summary>
        bool internetConnection = true;
        public int TotalLicenses
        {
            get { return totalLicenses; }
            set { totalLicenses = value; }
        }

        public int UsedLicenses
        {
            get { return usedLicenses; }
            set { usedLicenses = value; }
        }

        string fraudDetectionMessage = string.Empty;
        public string FraudDetectionMessage
        {
            get { return fraudDetectionMessage; }
            set { fraudDetectionMessage = value; }
        }

        string latestVersion = string.Empty;
        public string LatestVersion
        {
            get { return latestVersion; }
            set { latestVersion = value; }
        }

        /// <summary>
        /// Appends the delimiter after every entry, including the last. For example, entries A and
        /// B give "A" + delimiter + "B" + delimiter, and an empty list gives "".
        /// </summary>
        public string RegisteredComputers
        {
            get
            {
                string results = string.Empty;
                foreach (string s in registeredComputers)
                {
                    results = string.Concat(results, s, SoftwareRegistration.DELIMITER_NEWLINE);
                }
                return results;
            }
            // Adds to the existing list rather than replacing it, so setting the same text twice
            // duplicates entries. "A;;B;" adds A and B because empty pieces are dropped, and null
            // is ignored.
            set
            {
                if (value != null)
                {
                    char[] delimiters = new char[] { ';' };
                    string[] strs = value.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < strs.Length; i++)
                    {
                        string s = strs[i];
                        registeredComputers.Add(s);
                    }
                }
            }
        }


        bool validLicense = false;
        public bool ValidLicense
        {
            get { return validLicense; }
            set { validLicense = value; }
        }

        /// <summary>
        /// Hidden from COM because a generic List cannot be exposed through COM interop.
        /// </summary>
        [ComVisible(false)]
        public List<QlmNewsArticle> News
        {
            get { return news; }
            set { news = value; }
        }

        /// <summary>
        /// Stays NONE unless a parse finds a NOT_OK node with a convertible value.
        /// </summary>
        EServerErrorCode _errorCode = EServerErrorCode.NONE;
        public EServerErrorCode ServerErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        public bool InternetConnection
        {
            get { return internetConnection; }
            set { internetConnection = value; }
        }

        /// <summary>
        /// Returns false with an empty errorMessage for null or empty input. Well-formed XML
        /// without the activation-manager node returns true and fills nothing.
        /// </summary>
        public bool ParseLicenseInfo(string results, ref string errorMessage)
        {
            bool ok = true;
            errorMessage = string.Empty;

            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    ok = false;
                }
                else
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(results);
                    XmlNode node = doc.SelectSingleNode(AdminResPathProps.MODULE_ACTIVATION_MANAGER);
                    if (node != null)
                    {
                        XmlNode node2 = node.SelectSingleNode(AdminResPathProps.STATS);
                        if (node2 != null)
                        {
                            // The Attributes indexer returns null for a missing attribute, so
                            // reading .Value throws. The outer catch then returns false and skips
                            // everything after this point.
                            FraudDetectionMessage = node2.Attributes[StringDecoder.GetMessage(305689)].Value;

                            string validLicenseValue = node2.Attributes[StringDecoder.GetMessage(305711)].Value;
                            // bool.Parse accepts "true" or "false" in any letter case; any other
                            // text is swallowed and leaves ValidLicense unchanged.
                            try
                            {
                                if (!String.IsNullOrEmpty(validLicenseValue))
                                    ValidLicense = bool.Parse(validLicenseValue);
                            }
                            catch { }

                            string totalLicensesValue = node2.Attributes[StringDecoder.GetMessage(305724)].Value;
                            string usedLicensesValue = node2.Attributes[StringDecoder.GetMessage(305741)].Value;
                            // Each count is converted in its own try, so a bad total does not stop
                            // the used count from being read; a failed conversion leaves the old
                            // value.
                            try
                            {
                                TotalLicenses = Utils.ConvertToInt(totalLicensesValue);
                            }
                            catch { }
                            try
                            {
                                UsedLicenses = Utils.ConvertToInt(usedLicensesValue);
                            }
                            catch { }

                            // Each matched node adds its computer key, or its computer name when
                            // the key is empty. A node missing the key attribute throws and ends
                            // the parse through the outer catch.
                            XmlNodeList nodes2 = node2.SelectNodes(StringDecoder.GetMessage(305759));
                            foreach (XmlNode node3 in nodes2)
                            {
                                string s = node3.Attributes[AdminResPathProps.COMPUTER_KEY].Value;
                                if (String.IsNullOrEmpty(s))
                                    s = node3.Attributes[AdminResPathProps.COMPUTER_NAME].Value;
                                registeredComputers.Add(s);
                            }

                            // The version and news come from the module node, not the stats node,
                            // yet they are read only when the stats node exists.
                            XmlNode versionNode = node.SelectSingleNode(AdminResPathProps.LATEST_SOFTWARE_VERSION);
                            if (versionNode != null)
                                LatestVersion = versionNode.InnerText;

                            XmlNodeList nodes = node.SelectNodes(StringDecoder.GetMessage(305831));
                            if (nodes != null)
                            {
                                foreach (XmlNode node3 in nodes)
                                {
                                    // Date, subject, URL and message default to "" when a child is
                                    // missing; the last three constructor arguments are always
                                    // MinValue, MinValue and 0.
                                    QlmNewsArticle article = new QlmNewsArticle(Utils.GetChildElementValue(node3, AdminResPathProps.DATE_TIME, "")
                                        , Utils.GetChildElementValue(node3, AdminResPathProps.SUBJECT, "")
                                        , Utils.GetChildElementValue(node3, AdminResPathProps.URL, "")
                                        , Utils.GetChildElementValue(node3, AdminResPathProps.MESSAGE, "")
                                        , DateTime.MinValue, DateTime.MinValue, 0);
                                    // Goes through the News property, so this throws into the
                                    // outer catch if a caller has set News to null.
                                    News.Add(article);
                                }
                            }
                        }
                        else
                        {
                            // Both checks run, so a reply with OPERATION_OK and NOT_OK sets the
                            // message and the error code. OPERATION_OK's text becomes the error
                            // and the fraud message. If neither node exists, the method returns
                            // true with nothing filled.
                            node2 = node.SelectSingleNode(AdminResPathProps.OPERATION_OK);
                            if (node2 != null)
                            {
                                errorMessage = node2.InnerText;
                                fraudDetectionMessage = errorMessage;
                                ok = false;
                            }
                            node2 = node.SelectSingleNode(AdminResPathProps.NOT_OK);
                            if (node2 != null)
                            {
                                try
                                {
                                    // Text that does not convert is swallowed, leaving
                                    // ServerErrorCode at its prior value, yet ok still becomes
                                    // false.
                                    ServerErrorCode = (EServerErrorCode)Utils.ConvertToInt(node2.InnerText);
                                }
                                catch { }
                                ok = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                ok = false;
                // Only the cleaned exception text is returned; the raw reply is not included.
                errorMessage = Utils.CheckForInvalidChars(e.Message);
            }

            return ok;
        }
        /// <summary>
        /// Shared by the parser, the RegisteredComputers setter and its getter.
        /// </summary>
        List<string> registeredComputers = new List<string>();
        List<QlmNewsArticle> news = new List<QlmNewsArticle>();
    }
}
