/*
 * Holds license-usage details returned by a server as XML: license totals, validity, a fraud
 * detection message, registered computers, the latest version, news articles and a server error
 * code. ParseLicenseInfo reads these from a root ZenvoTor element. If a fraudDetection child is
 * present, it reads that child's attributes and the nested lists. Otherwise it looks for error and
 * errorCode children and reports failure. Results from repeated parses accumulate in the computer
 * and news lists, because the lists are appended to and never cleared.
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
        /// -1 stays when the count attributes cannot be converted, so callers can tell an unknown
        /// count from zero.
        /// </summary>
        int totalLicenses = -1;
        int usedLicenses = -1;
        /// <summary>
        /// Never changed by ParseLicenseInfo; it keeps its default of true unless a caller sets it.
        /// </summary>
        bool internetConnection = true;
		string latestVersion = string.Empty;
		string fraudDetectionMessage = string.Empty;
		bool validLicense = false;
		/// <summary>
		/// Without an errorCode element this remains the enum's zero value.
		/// </summary>
		EServerErrorCode errorCode;
		List<string> registeredComputers = new List<string>();
        List<QlmNewsArticle> news = new List<QlmNewsArticle>();

		#region Public Properties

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

        /// <summary>
        /// Holds error string
        /// </summary>
        public string FraudDetectionMessage
        {
            get { return fraudDetectionMessage; }
            set { fraudDetectionMessage = value; }
        }

		/// <summary>
		/// The valid version string of the software product as determined by the most recent portal data
		/// </summary>
        public string LatestVersion
        {
            get { return latestVersion; }
            set { latestVersion = value; }
        }

        public bool ValidLicense
        {
            get { return validLicense; }
            set { validLicense = value; }
        }

        public EServerErrorCode ServerErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        /// <summary>
        /// The getter ends every entry with a semicolon: a list of A and B yields "A;B;", and an
        /// empty list yields "". The setter appends rather than replaces, skipping empty pieces, so
        /// "C;;D" adds C and D to what is already there. Writing the getter's output back therefore
        /// doubles every entry.
        /// </summary>
        public string RegisteredComputers
        {
            get
            {
                string val = string.Empty;
                foreach (string s in registeredComputers)
                {
                    val += s + ";";
                }
                return val;
            }

            set
            {
                if (value != null)
                {
                    foreach (string val in value.Split(new [] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        registeredComputers.Add(val);
                    }
                }
            }
        }                

        /// <summary>
        /// Keeps the generic list out of the COM-visible surface; COM callers cannot use generic
        /// types.
        /// </summary>
        [ComVisible(false)]
        public List<QlmNewsArticle> News
        {
            get { return news; }
            set { news = value; }
        }

        /// <summary>
        /// true if InternetConnection was available, false otherwise
        /// </summary>
        public bool InternetConnection
        {
            get { return internetConnection; }
            set { internetConnection = value; }
        }

        #endregion
        
        /// <summary>
        /// Returns false for null or empty input, on any exception, or when the response carries
        /// error or errorCode instead of fraudDetection. A document with a different root, or a
        /// ZenvoTor root with none of those children, returns true with nothing set.
        /// </summary>
        public bool ParseLicenseInfo(string results, ref string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    result = false;
                    return result;
                }

                // A null resolver keeps the load from fetching external DTDs or entities.
                XmlDocument xmlDocument = new XmlDocument() { XmlResolver = null };
                xmlDocument.LoadXml(results);

                // When the root element is not ZenvoTor, nothing is set and the result
                // is still true.
                XmlNode xmlQlm = xmlDocument.SelectSingleNode("ZenvoTor");
                if (xmlQlm != null)
                {
                    XmlNode xmlFraudDetection = xmlQlm.SelectSingleNode("fraudDetection");
                    if (xmlFraudDetection != null)
                    {
                        // The attribute indexer returns null for a missing attribute, so reading
                        // .Value throws and the outer catch returns false. This makes
                        // fraudDetectionMessage, licenseValid, numberOfLicenses and
                        // installedLicenses all required. Values assigned before the missing one,
                        // such as FraudDetectionMessage, are kept.
                        this.FraudDetectionMessage = xmlFraudDetection.Attributes["fraudDetectionMessage"].Value;
                        string sValidLicense = xmlFraudDetection.Attributes["licenseValid"].Value;
                        try
                        {
                            if (!string.IsNullOrEmpty(sValidLicense))
                            {
                                // Convert.ToBoolean accepts "true" or "false" in any letter case.
                                // Other text is swallowed and leaves ValidLicense false.
                                this.ValidLicense = Convert.ToBoolean(sValidLicense);
                            }
                        }
                        catch
                        {
                            // ignore
                        }
                        
                        string sTotalLicenses = xmlFraudDetection.Attributes["numberOfLicenses"].Value;
                        string sUsedLicenses = xmlFraudDetection.Attributes["installedLicenses"].Value;
                        try
                        {
                            // An unconvertible count is ignored and leaves the property at its
                            // earlier value, -1 on a fresh instance.
                            this.TotalLicenses = Convert.ToInt32(sTotalLicenses);
                        }
                        catch
                        {
                            // ignore
                        }
                        try
                        {
                            this.UsedLicenses = Convert.ToInt32(sUsedLicenses);
                        }
                        catch
                        {
                            // ignore
                        }

                        XmlNode xmlNode;
                        xmlNode = xmlFraudDetection.SelectSingleNode("licenseValid");
                        
                        foreach (XmlNode xmlComputer in xmlFraudDetection.SelectNodes("registeredComputers/computer"))
                        {
                            // The name attribute is preferred, and the id attribute is used only
                            // when name is present but empty. A computer element lacking the name
                            // attribute entirely throws and ends the parse.
                            string val = xmlComputer.Attributes["name"].Value;
                            if (string.IsNullOrEmpty(val))
                            {
                                val = xmlComputer.Attributes["id"].Value;
                            }
                            this.registeredComputers.Add(val);
                        }

                        // Read from the root element, but only when fraudDetection exists; an
                        // error response never updates LatestVersion or News.
                        XmlNode xmlLatestVersion = xmlQlm.SelectSingleNode("latestVersion/latestVersion");
                        if (xmlLatestVersion != null)
                        {
                            this.LatestVersion = xmlLatestVersion.InnerText;
                        }

                        XmlNodeList xmlNewsArticles = xmlQlm.SelectNodes("news/article");
                        if (xmlNewsArticles != null)
                        {
                            foreach (XmlNode xmlArticle in xmlNewsArticles)
                            {
                                // Only Title, Url, ImageUrl and Body come from the article. Both
                                // dates are set to DateTime.MinValue and the view order to 0.
                                QlmNewsArticle newsArticle = new QlmNewsArticle(
                                    QlmMisc.GetStringAttribute(xmlArticle, "Title",string.Empty), 
                                    QlmMisc.GetStringAttribute(xmlArticle, "Url", string.Empty),
                                    QlmMisc.GetStringAttribute(xmlArticle, "ImageUrl", string.Empty),
                                    QlmMisc.GetStringAttribute(xmlArticle, "Body", string.Empty),
                                    DateTime.MinValue, 
                                    DateTime.MinValue, 
                                    0);
                                this.news.Add(newsArticle);
                            }
                        }
                    }
                    else
                    {
                        // The error text is copied to both the out message and
                        // FraudDetectionMessage, so either can be shown to the user.
                        XmlNode xmlError = xmlQlm.SelectSingleNode("error");
                        if (xmlError != null)
                        {
                            errorMessage = xmlError.InnerText;
                            this.FraudDetectionMessage = errorMessage;
                            result = false;
                        }
                        XmlNode xmlErrorCode = xmlQlm.SelectSingleNode("errorCode");
                        if (xmlErrorCode != null)
                        {
                            try
                            {
                                // Casting an int to the enum does not check that the value names a
                                // member, so unknown numbers are stored as they are. Non-numeric
                                // text is ignored, and the result is still false because the
                                // element exists.
                                this.ServerErrorCode = (EServerErrorCode)Convert.ToInt32(xmlErrorCode.InnerText);
                            }
                            catch
                            {
                                // ignore
                            }
                            result = false;
                        }
                    }
                }                
            }
			catch (Exception ex)
			{
				result = false;
				errorMessage = ex.Message;
			}

            return result;
		}
	}
	
}
