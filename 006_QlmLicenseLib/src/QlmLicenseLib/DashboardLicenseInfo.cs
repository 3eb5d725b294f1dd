/*
 * Holds the license summary read from a server reply: validity, total and used license counts,
 * registered computers, latest version, news articles and any error. These values are exposed as
 * COM-visible properties. ParseLicenseInfo loads the reply XML and fills the properties. Counters
 * stay at -1, and ValidLicense stays false, when the reply does not set them. The
 * registered-computer list is shared by the RegisteredComputers property and the parser, and both
 * only append to it, so repeated parses or assignments add up entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace QlmLicenseLib
{
    //////////////////////////////////////////////////////
    /// For COM Purposes
    //////////////////////////////////////////////////////
    [ProgId("Bratelor.DashboardLicenseInfo"), Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD"), ComVisible(true)]
    public class DashboardLicenseInfo :
        IDashboardLicenseInfo
    {
        #region data mambers
        int _totalLicenses = -1;
        int _usedLicenses = -1;
        bool _validLicense = false;
        /// <summary>
        /// Starts true, and nothing in this class changes it.
        /// </summary>
        bool _internetConnection = true;
        string _latestVersion = string.Empty;
        EServerErrorCode _serverErrorCode = EServerErrorCode.NoError;
        string _fraudDetectionMessage = string.Empty;
        List<string> _registeredComputers = new List<string>();
        List<QlmNewsArticle> _news = new List<QlmNewsArticle>();
        #endregion

        #region common public methods
        public DashboardLicenseInfo()
        {

        }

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

        public bool ValidLicense
        {
            get { return _validLicense; }
            set { _validLicense = value; }
        }

        public EServerErrorCode ServerErrorCode
        {
            get { return _serverErrorCode; }
            set { _serverErrorCode = value; }
        }

        /// <summary>
        /// The getter joins the entries with a trailing separator, so ["A","B"] gives "A;B;" and an
        /// empty list gives "". The setter splits on ';' and drops empty parts, so "A;;B" appends A
        /// and B to the existing entries. A null value is ignored.
        /// </summary>
        public string RegisteredComputers
        {
            get
            {
                string computers = string.Empty;
                foreach (string c in _registeredComputers)
                {
                    computers = computers + c + ";";
                }
                return computers;
            }
            set
            {
                if (value != null)
                {
                    char[] delimiter = new char[] { ';' };
                    string[] parts = value.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string part in parts)
                    {
                        _registeredComputers.Add(part);
                    }
                }
            }
        }

        /// <summary>
        /// Generic List types cannot be exposed to COM, so this property is hidden from COM
        /// clients.
        /// </summary>
        [ComVisible(false)]
        public System.Collections.Generic.List<QlmNewsArticle> News
        {
            get { return _news; }
            set { _news = value; }
        }

        public bool InternetConnection
        {
            get { return _internetConnection; }
            set { _internetConnection = value; }
        }

        /// <summary>
        /// Parses the results string returned from a QLM server
        /// </summary>
        /// <param name="results"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool ParseLicenseInfo(string results, ref string errorMessage)
        {
            // Returns false for null or empty input, for XML that fails to load, for any exception
            // while reading, and for a reply carrying an error or errorCode node. Otherwise it
            // returns true, even when the expected root element is missing and nothing was set.
            bool retvalue = true;
            errorMessage = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    retvalue = false;
                    return retvalue;
                }

                XmlDocument xmldoc = new XmlDocument();
                // Clearing the resolver stops LoadXml from fetching external DTDs or entities
                // referenced by the reply.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(results);

                // Everything is read beneath this root element. Without it, no property changes
                // and the result stays true.
                XmlNode? root = xmldoc.SelectSingleNode("ZenvoTor");
                if (root != null)
                {
                    XmlNode? fd = root.SelectSingleNode("fraudDetection");
                    if (fd != null)
                    {
                        // Each of these four attributes must be present. A missing one gives null,
                        // and the .Value access throws. The outer catch turns that into a false
                        // return, and values set before that point remain.
                        FraudDetectionMessage = fd.Attributes["fraudDetectionMessage"].Value;
                        string licenseValid = fd.Attributes["licenseValid"].Value;
                        // Convert.ToBoolean accepts "true" or "false" in any letter case. Other
                        // text such as "yes" throws here and is ignored, which leaves ValidLicense
                        // unchanged.
                        try
                        {
                            if (!string.IsNullOrEmpty(licenseValid))
                            {
                                ValidLicense = Convert.ToBoolean(licenseValid);
                            }
                        }
                        catch
                        { }

                        string nolicenses = fd.Attributes["numberOfLicenses"].Value;
                        string installedlicenses = fd.Attributes["installedLicenses"].Value;

                        // A count that is not a number, such as an empty string, is ignored. For
                        // example, numberOfLicenses="5" with installedLicenses="" gives
                        // TotalLicenses 5, while UsedLicenses stays at its prior value.
                        try
                        {
                            TotalLicenses = Convert.ToInt32(nolicenses);
                        }
                        catch
                        { }

                        try
                        {
                            UsedLicenses = Convert.ToInt32(installedlicenses);
                        }
                        catch
                        { }

                        XmlNode? match = fd.SelectSingleNode("licenseValid");

                        XmlNodeList? computers = fd.SelectNodes("registeredComputers/computer");
                        // Each computer adds its name attribute, or its id when the name is empty.
                        // A computer element without a name attribute throws into the outer catch.
                        foreach (XmlNode computer in computers)
                        {
                            string name = computer.Attributes["name"].Value;
                            if (string.IsNullOrEmpty(name))
                            {
                                name = computer.Attributes["id"].Value;
                            }
                            _registeredComputers.Add(name);
                        }

                        // The latest version and the news are read from the root only when
                        // fraudDetection exists.
                        XmlNode? lv = root.SelectSingleNode("latestVersion/latestVersion");
                        if (lv != null)
                        {
                            LatestVersion = lv.InnerText;
                        }

                        XmlNodeList? newsitems = root.SelectNodes("news/article");
                        if (newsitems != null)
                        {
                            foreach (XmlNode item in newsitems)
                            {
                                // Only the four text attributes come from the reply, each with ""
                                // as its fallback. Both dates are DateTime.MinValue and the view
                                // order is 0.
                                QlmNewsArticle article = new QlmNewsArticle(
                                    QlmMisc.GetStringAttribute(item, "Title", ""),
                                    QlmMisc.GetStringAttribute(item, "Url", ""),
                                    QlmMisc.GetStringAttribute(item, "ImageUrl", ""),
                                    QlmMisc.GetStringAttribute(item, "Body", ""),
                                    DateTime.MinValue,
                                    DateTime.MinValue,
                                    0);
                                News.Add(article);
                            }
                        }
                    }
                    else
                    {
                        // A reply without fraudDetection is read as an error reply. The error text
                        // goes to both errorMessage and FraudDetectionMessage. Either node makes
                        // the result false, and a reply with neither node returns true.
                        XmlNode? errorMessageNode = root.SelectSingleNode("error");
                        if (errorMessageNode != null)
                        {
                            errorMessage = errorMessageNode.InnerText;
                            FraudDetectionMessage = errorMessage;
                            retvalue = false;
                        }

                        XmlNode? errorCode = root.SelectSingleNode("errorCode");
                        if (errorCode != null)
                        {
                            try
                            {
                                // Text that is not numeric keeps the previous ServerErrorCode, but
                                // the method still returns false below.
                                ServerErrorCode = (EServerErrorCode)Convert.ToInt32(errorCode.InnerText);
                            }
                            catch
                            { }
                            retvalue = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes errorMessage. Properties assigned before the
                // failure keep their new values.
                retvalue = false;
                errorMessage = ex.Message;
            }
            return retvalue;
        }
        #endregion
    }
}
