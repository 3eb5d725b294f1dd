/*
 * Holds a dashboard license's status as reported by the server: license counts, validity, fraud
 * and server error details, registered computers, latest version and news items. ParseLicenseInfo
 * reads the DashboardLicense root. With a Messages child it copies attributes, ComputerName
 * entries, Latestversion and News items into this object; without one it takes FraudDetection or
 * ServerErrorCode text instead. Registered computers are kept in a list and passed to COM callers
 * as one semicolon-joined string through RegisteredComputers. Parsing only ever adds to the lists,
 * so parsing two replies into one object collects the entries of both.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
namespace QlmLicenseLib
{
    [Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
    [ComVisible(true)]
    [ProgId("Bratelor.DashboardLicenseInfo")]
    public class DashboardLicenseInfo : IDashboardLicenseInfo
    {
        /// <summary>
        /// The counts start at -1 and stay there when the server's value is missing or cannot be
        /// converted.
        /// </summary>
        int _totalLicenses = -1;
        /// <summary>
        /// Total number of licenses.
        /// </summary>
        public int TotalLicenses { get { return _totalLicenses; } set { _totalLicenses = value; } }
        int _usedLicenses = -1;
        /// <summary>
        /// Number of licenses in use.
        /// </summary>
        public int UsedLicenses { get { return _usedLicenses; } set { _usedLicenses = value; } }
        private bool _validLicense;
        public bool ValidLicense { get { return _validLicense; } set { _validLicense = value; } }
        private string _latestVersion = string.Empty;
        private string _fraudDetectionMessage = string.Empty;
        public string FraudDetectionMessage { get { return _fraudDetectionMessage; } set { _fraudDetectionMessage = value; } }
        public string LatestVersion { get { return _latestVersion; } set { _latestVersion = value; } }

        /// <summary>
        /// Starts true, and no code in this class changes it.
        /// </summary>
        private bool _internetConnection = true;
        public bool InternetConnection { get { return _internetConnection; } set { _internetConnection = value; } }

        private EServerErrorCode _serverErrorCode;
        /// <summary>
        /// ServerErrorCode
        /// </summary>
        public EServerErrorCode ServerErrorCode { get { return _serverErrorCode; } set { _serverErrorCode = value; } }

        private List<string> _computersRegistered = new List<string>();
        /// <summary>
        /// Computers Registered to the license.
        /// </summary>
        public string RegisteredComputers
        {
            // Appends each name followed by ';', so ["PC1", "PC2"] gives "PC1;PC2;" and an empty
            // list gives an empty string.
            get
            {
                string results = string.Empty; ;
                foreach (string result in _computersRegistered)
                    results += result + ";";
                return results;
            }
            set
            {
                // Setting the property appends to the current list rather than replacing it. Null
                // is ignored and empty pieces are dropped, so "A;;B" adds A and B.
                if (value != null)
                {
                    char[] split = { ';' };
                    string[] results = value.Split(split, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < results.Length; i++)
                    {
                        string result = results[i];
                        _computersRegistered.Add(result);
                    }
                }
            }
        }
        /// <summary>
        /// Dashboard News feed items.
        /// </summary>
        List<QlmNewsArticle> _news = new List<QlmNewsArticle>();
        /// <summary>
        /// Dashboard News feed items.
        /// </summary>
        [ComVisible(false)]
        public List<QlmNewsArticle> News { get { return _news; } set { _news = value; } }


        /// <summary>
        /// Processed the xml response.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool ParseLicenseInfo(string results, ref string errorMessage)
        {
            // The returned flag is separate from ValidLicense. It becomes false only on an
            // exception, or on a FraudDetection or ServerErrorCode element found where Messages is
            // absent. A reply whose ValidLicense attribute is "false" therefore still returns
            // true.
            bool validLicense = true;
            errorMessage = string.Empty;
            try
            {
                // A null or empty reply returns true and leaves every property as it was.
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null; //Prevent DTD download (hourglass issue);
                    doc.LoadXml(results);
                    XmlNode node = doc.SelectSingleNode("DashboardLicense");
                    if (node!=null)
                    {
                        XmlNode nodeMessages = node.SelectSingleNode("Messages");
                        if (nodeMessages != null)
                        {
                            // If FraudDetection, ValidLicense, TotalLicenses or UsedLicenses is
                            // missing, the attribute indexer yields null and reading Value throws.
                            // The outer catch then turns this into a false return carrying the
                            // exception text.
                            FraudDetectionMessage = nodeMessages.Attributes["FraudDetection"].Value;
                            string licenseValid = nodeMessages.Attributes["ValidLicense"].Value;
                            // These conversion errors are swallowed one by one: an unreadable
                            // value leaves only that property at its earlier value, and parsing
                            // goes on.
                            try
                            {
                                if (!string.IsNullOrEmpty(licenseValid))
                                    ValidLicense = Convert.ToBoolean(licenseValid);
                            }
                            catch { }
                            string strTotalLicenses = nodeMessages.Attributes["TotalLicenses"].Value;
                            string strUsedLicenses = nodeMessages.Attributes["UsedLicenses"].Value;
                            try
                            { TotalLicenses = Convert.ToInt32(strTotalLicenses); }
                            catch { }
                            try
                            { UsedLicenses = Convert.ToInt32(strUsedLicenses); }
                            catch { }

                            XmlNode container = nodeMessages.SelectSingleNode("ValidLicense");

                            // Each ComputerName child of Messages adds its value attribute, or its
                            // Name attribute when value is empty. Duplicates are kept.
                            IEnumerator ienum = nodeMessages.SelectNodes("ComputerName").GetEnumerator();
                            while (ienum.MoveNext())
                            {
                                XmlNode item = (XmlNode)ienum.Current;
                                string strValue = item.Attributes["value"].Value;
                                if (string.IsNullOrEmpty(strValue))
                                    strValue = item.Attributes["Name"].Value;
                                _computersRegistered.Add(strValue); 
                            }
                            // Latestversion and News are looked up under DashboardLicense, not
                            // under Messages, yet they are only read when Messages exists.
                            XmlNode nodeLatestVersion = node.SelectSingleNode("Latestversion");
                            if (nodeLatestVersion != null)
                                LatestVersion = nodeLatestVersion.InnerText;
                            XmlNodeList nodeNews = node.SelectNodes("News");
                            if (nodeNews != null)
                            {
                                ienum = nodeNews.GetEnumerator();
                                while (ienum.MoveNext())
                                {
                                    XmlNode item = (XmlNode)ienum.Current;
                                    // Each News element becomes one article built from its Item,
                                    // URL, NewsTitle and NewsSynopsis attributes, with "" passed
                                    // as the default for each. Both dates are DateTime.MinValue
                                    // and the last argument is 0.
                                    QlmNewsArticle news = new QlmNewsArticle(
                                        QlmMisc.GetStringAttribute(item, "Item", ""),
                                        QlmMisc.GetStringAttribute(item, "URL", ""),
                                        QlmMisc.GetStringAttribute(item, "NewsTitle", ""),
                                        QlmMisc.GetStringAttribute(item, "NewsSynopsis", ""),
                                        DateTime.MinValue,
                                        DateTime.MinValue,
                                        0);
                                    News.Add(news);
                                }
                            }
                        }
                        else
                        {
                            // With no Messages element the reply is treated as a refusal. Fraud
                            // text becomes both the error message and FraudDetectionMessage, and
                            // the result becomes false.
                            XmlNode nodeMessage = node.SelectSingleNode("FraudDetection");
                            if (nodeMessage != null)
                            {
                                errorMessage = nodeMessage.InnerText;
                                FraudDetectionMessage = errorMessage;
                                validLicense = false;
                            }
                            XmlNode nodeServerError = node.SelectSingleNode("ServerErrorCode");
                            if (nodeServerError != null)
                            {
                                try
                                {
                                    // The element text is converted to an integer and cast to the
                                    // enum. Text that does not convert leaves ServerErrorCode
                                    // unchanged, but the result is still false because the element
                                    // was present.
                                    ServerErrorCode = (EServerErrorCode)Convert.ToInt32(nodeServerError.InnerText);
                                }
                                catch { }
                                validLicense = false;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any other failure, such as malformed XML, returns false with the exception text
                // as the error message.
                validLicense = false;
                errorMessage = ex.Message;
            }
            return validLicense;
        }
    }
}
