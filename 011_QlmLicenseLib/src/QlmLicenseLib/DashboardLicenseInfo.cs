/*
 * Holds license-usage figures for a dashboard and fills them by parsing an XML reply.
 * ParseLicenseInfo reads the data element. When it has a licenses child, the method sets the fraud
 * message, validity flag and total and used counts, then appends computer names and news articles.
 * Otherwise it reads a message and a server error code and reports failure. Both parsing and the
 * RegisteredComputers setter append to one computer list without clearing it, so repeated calls
 * add up.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.DashboardLicenseInfo")]
    [Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
    [ComVisible(true)]
    public class DashboardLicenseInfo : IDashboardLicenseInfo
    {
        /// <summary>
        /// -1 marks a count that no reply has set. It also stays -1 when the parsed attribute text
        /// is not an integer.
        /// </summary>
        private int _totalLicenses = -1;
        private int _usedLicenses = -1;
        private bool _fraudDetect = false;
        private bool _internet = true;
        private string _latestVersion = string.Empty;
        private EServerErrorCode _serverErrorCode = EServerErrorCode.NoError;
        private string _fraudDetectionMessage = string.Empty;

        /// <summary>
        /// Appended to by both ParseLicenseInfo and the RegisteredComputers setter, and never
        /// cleared in this class.
        /// </summary>
        private List<string> _registeredComputers = new List<string>();
        private List<QlmNewsArticle> _news = new List<QlmNewsArticle>();

        public int TotalLicenses
        {
            get { return _totalLicenses; }
            set { _totalLicenses = value; }
        }

        public int UsedLicenses
        {
            get { return _usedLicenses; }
            set { _usedLicenses = value; }
        }

        public string FraudDetectionMessage
        {
            get { return _fraudDetectionMessage; }
            set { _fraudDetectionMessage = value; }
        }

        public string LatestVersion
        {
            get { return _latestVersion; }
            set { _latestVersion = value; }
        }

        /// <summary>
        /// Backed by _fraudDetect and filled from the usagestatus attribute.
        /// </summary>
        public bool ValidLicense
        {
            get { return _fraudDetect; }
            set { _fraudDetect = value; }
        }

        public EServerErrorCode ServerErrorCode
        {
            get { return _serverErrorCode; }
            set { _serverErrorCode = value; }
        }

        // Registered PC names
        public string RegisteredComputers
        {
            // Puts a space after every name, so entries "A" and "B" give "A B ". An empty list
            // gives an empty string.
            get
            {
                string result = string.Empty;
                foreach (var pc in _registeredComputers)
                {
                    result = $"{result}{pc} ";
                }
                return result;
            }
            set
            {
                // A null value leaves the list unchanged. Any other value adds to the existing
                // entries rather than replacing them; for example, "A;;B" adds A and B because
                // empty entries are dropped.
                if (value != null)
                {
                    // Split is required to convert the ';' separated string into a List<string>
                    char[] separator = new char[] { ';' };
                    string[] names = value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < names.Length; ++i)
                    {
                        _registeredComputers.Add(names[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Kept out of COM view while the class's other members stay visible.
        /// </summary>
        [ComVisible(false)]
        public List<QlmNewsArticle> News
        {
            get { return _news; }
            set { _news = value; }
        }

        public bool InternetConnection
        {
            get { return _internet; }
            set { _internet = value; }
        }

        /// <summary>
        /// Returns false with an empty errorMessage for null or empty input. Any exception is
        /// caught and returned as false with its message, for example malformed XML or a missing
        /// attribute read through Attributes[...].Value.
        /// </summary>
        public bool ParseLicenseInfo(string results, ref string errorMessage)
        {
            bool success = true;
            errorMessage = String.Empty;

            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    return false;
                }

                XmlDocument doc = new XmlDocument();
                // A null resolver stops the load from fetching external entities or DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(results);

                // "//data" matches the first data element anywhere in the document. If there is
                // none, the method returns true having set nothing.
                XmlNode eNode = doc.SelectSingleNode("//data");
                if (eNode != null)
                {
                    XmlNode node = eNode.SelectSingleNode("licenses");
                    if (node != null)
                    {
                        FraudDetectionMessage = node.Attributes["fraudmessage"].Value;

                        string usageStatus = node.Attributes["usagestatus"].Value;
                        // A usagestatus other than true or false (case-insensitive) leaves
                        // ValidLicense unchanged.
                        try
                        {
                            if (!string.IsNullOrEmpty(usageStatus))
                            {
                                this.ValidLicense = bool.Parse(usageStatus);
                            }
                        }
                        catch { }

                        string total = node.Attributes["total"].Value;
                        string used = node.Attributes["used"].Value;

                        // Each count is parsed on its own, so one bad value does not block the
                        // other.
                        try
                        {
                            TotalLicenses = int.Parse(total);
                        }
                        catch { }

                        try
                        {
                            UsedLicenses = int.Parse(used);
                        }
                        catch { }

                        string result = string.Empty;

                        XmlNodeList nodeList = node.SelectNodes("computer");
                        foreach (XmlNode aNode in nodeList)
                        {
                            // Falls back to the obfuscictname attribute when name is empty.
                            result = aNode.Attributes["name"].Value;
                            if (string.IsNullOrEmpty(result))
                            {
                                result = aNode.Attributes["obfuscictname"].Value;
                            }
                            _registeredComputers.Add(result);
                        }

                        // registeredcomputers is looked up under data, not under licenses. The
                        // setter splits its text on ';'.
                        XmlNode bNode = eNode.SelectSingleNode("registeredcomputers");
                        if (bNode != null)
                        {
                            RegisteredComputers = bNode.InnerText;
                        }

                        XmlNodeList newsList = eNode.SelectNodes("news");
                        if (newsList != null)
                        {
                            foreach (XmlNode aNode in newsList)
                            {
                                // Only date, region, title and body are read from the node, and a
                                // missing child becomes an empty string. The remaining arguments
                                // are fixed: DateTime.MinValue twice, then 0.
                                QlmNewsArticle article = new QlmNewsArticle(GetChildText(aNode, "date", ""),
                                    GetChildText(aNode, "region", ""),
                                    GetChildText(aNode, "title", ""),
                                    GetChildText(aNode, "body", ""),
                                    DateTime.MinValue,
                                    DateTime.MinValue,
                                    0);
                                News.Add(article);
                            }
                        }
                    }
                    else
                    {
                        // A reply without a licenses element is treated as an error. Either a
                        // message or a servererrorcode element makes the result false.
                        node = eNode.SelectSingleNode("message");
                        if (node != null)
                        {
                            errorMessage = node.InnerText;
                            FraudDetectionMessage = errorMessage;
                            success = false;
                        }

                        node = eNode.SelectSingleNode("servererrorcode");
                        if (node != null)
                        {
                            try
                            {
                                // The integer is cast to the enum without checking that it names a
                                // defined member. Unparsable text keeps the previous code, but the
                                // result is still false.
                                ServerErrorCode = (EServerErrorCode)(int.Parse(node.InnerText));
                            }
                            catch { }

                            success = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                errorMessage = ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Returns the named child's InnerText, or defaultValue when that child is absent.
        /// </summary>
        private static string GetChildText(XmlNode node, string name, string defaultValue)
        {
            XmlNode child = node.SelectSingleNode(name);
            if (child == null)
            {
                return defaultValue;
            }
            return child.InnerText;
        }

    }

}
