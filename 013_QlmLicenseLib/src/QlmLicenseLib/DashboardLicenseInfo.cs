/*
 * Holds the license-server summary for one license key and fills it from an XML reply.
 * ParseLicenseInfo reads a NewDataSet root. From a LicenseInfo element it takes counts, validity,
 * fraud text and registered computers, and from the root it takes the latest version and news;
 * without LicenseInfo it takes an error text and code instead. The class is exposed to COM, so
 * callers there read the properties after parsing, and the computer list crosses that boundary as
 * one semicolon-joined string. Parsing and the RegisteredComputers setter only append to the
 * computer and news lists, so reusing one instance adds to earlier entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data;
using System.Runtime.InteropServices;

using System.Runtime.InteropServices.ComTypes;
using static System.Net.Mime.MediaTypeNames;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients create the object through this ProgId, and the fixed Guid keeps the class ID the
    /// same for registered clients.
    /// </summary>
    [ProgId("Bratelor.DashboardLicenseInfo")]
    [Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
    [ComVisible(true)]
    public class DashboardLicenseInfo : IDashboardLicenseInfo
    {
        public DashboardLicenseInfo()
        {

        }
        //
        // properties
        //
        private int _TotalLicenses = -1;
        /// <summary>
        /// Both counts start at -1, which stays when the reply has no LicenseInfo element or a
        /// count fails to parse.
        /// </summary>
        private int _UsedLicenses = -1;
        private string _FraudDetectionMessage = "";
        private string _LatestVersion = "";
        private Boolean _ValidLicense = false;
        /// <summary>
        /// ParseLicenseInfo never changes this flag; only the setter does.
        /// </summary>
        private Boolean _InternetConnection = true;
        private List<string> _RegisteredComputers = new List<string>();
        private EServerErrorCode _ServerErrorCode = EServerErrorCode.NoError;

        public int TotalLicenses
        {
            get { return _TotalLicenses; }
            set { _TotalLicenses = value; }
        }

        public int UsedLicenses
        {
            get { return _UsedLicenses; }
            set { _UsedLicenses = value; }
        }

        public string FraudDetectionMessage
        {
            get { return _FraudDetectionMessage; }
            set { _FraudDetectionMessage = value; }
        }

        public string LatestVersion
        {
            get { return _LatestVersion; }
            set { _LatestVersion = value; }
        }

        public Boolean ValidLicense
        {
            get { return _ValidLicense; }
            set { _ValidLicense = value; }
        }

        public EServerErrorCode ServerErrorCode
        {
            get { return _ServerErrorCode; }
            set { _ServerErrorCode = value; }
        }

        /// <summary>
        /// The getter appends "; " after every name, so PC1 and PC2 give "PC1; PC2; ", and an empty
        /// list gives "". The setter splits on ';' and adds each non-empty piece to the existing
        /// list without clearing it. Spaces are kept, so setting "PC1; PC2; " adds "PC1", " PC2"
        /// and " ".
        /// </summary>
        public string RegisteredComputers
        {
            get
            {
                string sResult = "";
                foreach (string s in _RegisteredComputers)
                {
                    sResult = sResult + s + "; ";
                }
                return sResult;
            }
            set 
            {
                if (value != null)
                {
                    string[] sa = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < sa.Length; i++)
                    {
                        string s = sa[i];
                        _RegisteredComputers.Add(s);
                    }
                }
            }
        }

        private List<QlmNewsArticle> _News = new List<QlmNewsArticle>();


        /// <summary>
        /// Hidden from COM, since a generic List cannot be exposed through COM interop; only .NET
        /// callers see the news items.
        /// </summary>
        [ComVisible(false)]
        public List<QlmNewsArticle> News
        {
            get { return _News; }
            set { _News = value; }
        }



        public Boolean InternetConnection
        {
            get { return _InternetConnection; }
            set { _InternetConnection = value; }
        }


        /// <summary>
        /// Returns true only when the reply parses and has a LicenseInfo element, or has none but
        /// also no ServerError or ErrorCode node. errorMessage is cleared first, then holds the
        /// server text or an exception message. Properties set before a failure keep their new
        /// values.
        /// </summary>
        public Boolean ParseLicenseInfo(string results, ref string errorMessage)
        {
            Boolean success = true;

            errorMessage = "";

            try
            {
                // Null or empty input fails with an empty errorMessage.
                if (String.IsNullOrEmpty(results))
                {
                    success = false;
                    return success;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the reply are not fetched.
                xmlDoc.XmlResolver = null;

                xmlDoc.LoadXml(results);
                XmlNode root = xmlDoc.SelectSingleNode("NewDataSet");

                if (root != null)
                {
                    XmlNode xn = root.SelectSingleNode("LicenseInfo");

                    if (xn != null)
                    {
                        #region FraudDetectionMessage
                        // Indexing a missing attribute yields null, so .Value throws and the outer
                        // catch returns false with that exception's message. The same holds for
                        // each attribute read below.
                        FraudDetectionMessage = xn.Attributes["FraudDetectionMessage"].Value;
                        #endregion

                        #region ValidLicense
                        string sValidLicense = xn.Attributes["ValidLicense"].Value;

                        try
                        {
                            // Convert.ToBoolean accepts only "True" or "False" in any case; other
                            // text is swallowed and ValidLicense keeps its value.
                            if (!String.IsNullOrEmpty(sValidLicense))
                            {
                                ValidLicense = Convert.ToBoolean(sValidLicense);
                            }
                        }
                        catch { }
                        #endregion

                        #region TotalLicenses and UsedLicenses
                        string sLicenses = xn.Attributes["Licenses"].Value;
                        string sUsedLicenses = xn.Attributes["UsedLicenses"].Value;

                        try
                        {
                            // A null string converts to 0, while non-numeric text throws and
                            // leaves -1.
                            TotalLicenses = Convert.ToInt32(sLicenses);
                        }
                        catch { }

                        try
                        {
                            UsedLicenses = Convert.ToInt32(sUsedLicenses);
                        }
                        catch { }
                        #endregion

                        #region RegisteredComputers
                        XmlNodeList xnlComputers = xn.SelectNodes("Computer");
                        foreach (XmlNode cn in xnlComputers)
                        {
                            string sComputer = cn.Attributes["ComputerName"].Value;
                            // A computer with an empty name is listed by its ComputerID instead.
                            if (String.IsNullOrEmpty(sComputer))
                            {
                                sComputer = cn.Attributes["ComputerID"].Value;
                            }
                            _RegisteredComputers.Add(sComputer);
                        }
                        #endregion

                        #region LatestVersion
                        // Version and news are read from the root, beside LicenseInfo, not from
                        // inside it.
                        XmlNode xnVersion = root.SelectSingleNode("LatestVersion");
                        if (xnVersion != null)
                        {
                            LatestVersion = xnVersion.InnerText;
                        }
                        #endregion

                        #region News
                        XmlNodeList xnc = root.SelectNodes("News");
                        if (xnc != null)
                        {
                            foreach (XmlNode n in xnc)
                            {
                                // Only the four text fields come from the reply; the times stay at
                                // DateTime.MinValue and Priority at 0.
                                QlmNewsArticle ni = new QlmNewsArticle()
                                {
                                    ArticleDate = n.GetString("Article-Date", ""),
                                    ArticleTitle = n.GetString("Article-Title", ""),
                                    ArticleText = n.GetString("Article-Text", ""),
                                    ArticleUrl = n.GetString("Article-Url", ""),
                                    PublishTime = DateTime.MinValue,
                                    UpdateTime = DateTime.MinValue,
                                    Priority = 0
                                };
                                News.Add(ni);

                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region ServerError
                        // Without LicenseInfo the reply is read as an error, and the server text
                        // goes to both errorMessage and FraudDetectionMessage. If neither
                        // ServerError nor ErrorCode exists, the method still returns true with all
                        // defaults.
                        XmlNode xnError = root.SelectSingleNode("ServerError");
                        if (xnError != null)
                        {
                            errorMessage = xnError.InnerText;
                            FraudDetectionMessage = errorMessage;
                            success = false;
                        }
                        #endregion

                        XmlNode xnEC = root.SelectSingleNode("ErrorCode");
                        if (xnEC != null)
                        {
                            try
                            {
                                // Any integer casts to the enum, even one with no named member.
                                // Non-numeric text leaves NoError but still fails the call.
                                this.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xnEC.InnerText);
                            }
                            catch { }

                            success = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including malformed XML from LoadXml, stops parsing at that
                // point.
                success = false;
                errorMessage = ex.Message;
            }
            return success;
        }
    }

}
