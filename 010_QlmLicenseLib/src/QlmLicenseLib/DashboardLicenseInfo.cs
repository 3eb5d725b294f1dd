/*
 * Turns a license server's XML reply into a COM-visible object holding license counts, a validity
 * flag, registered computer names, news articles and error details, and reads version and key data
 * from a serialized dataset. ParseLicenseInfo fills the DashboardLicenseInfo properties from a
 * LicenseResults document and builds a QlmNewsArticle for each Article node. Values it cannot
 * parse keep their earlier contents. DbInfo.InitFromXml deserializes a NewDataSet wrapper with
 * XmlSerializer and copies its DbInfo into the current instance through Init.
 */
namespace QlmLicenseLib;

using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

/// <summary>
/// COM-creatable holder of dashboard license state; the counts start at -1 and keep that value when
/// a reply lacks them or they fail to parse.
/// </summary>
[ProgId("Bratelor.DashboardLicenseInfo")]
[Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
[ComVisible(true)]
public class DashboardLicenseInfo : IDashboardLicenseInfo
{
    private int mTotalLicenses = -1;
    private int mUsedLicenses = -1;
    private bool mValidLicense = false;
    private bool mInternetConnection = true;
    private string mLatestVersion = string.Empty;
    /// <summary>
    /// Both the RegisteredComputers setter and ParseLicenseInfo append here, and nothing in this
    /// class clears it, so repeated parses accumulate names.
    /// </summary>
    private List<string> mRegisteredComputers = new List<string>();
    private string mFraudDetectionMessage = string.Empty;
    private List<QlmNewsArticle> mNews = new List<QlmNewsArticle>();
    private EServerErrorCode mServerErrorCoder;

    public int TotalLicenses
    {
        get { return mTotalLicenses; }
        set { mTotalLicenses = value; }
    }

    public int UsedLicenses
    {
        get { return mUsedLicenses; }
        set { mUsedLicenses = value; }
    }

    public string FraudDetectionMessage
    {
        get { return mFraudDetectionMessage; }
        set { mFraudDetectionMessage = value; }
    }

    public string LatestVersion
    {
        get { return mLatestVersion; }
        set { mLatestVersion = value; }
    }

    public bool ValidLicense
    {
        get { return mValidLicense; }
        set { mValidLicense = value; }
    }

    public EServerErrorCode ServerErrorCode
    {
        get { return mServerErrorCoder; }
        set { mServerErrorCoder = value; }
    }

    /// <summary>
    /// Flattens the list into one string, each name followed by "; ", so [A, B] reads "A; B; " and
    /// an empty list gives an empty string.
    /// </summary>
    public string RegisteredComputers
    {
        get
        {
            string computers = string.Empty;

            foreach (string p in mRegisteredComputers)
            {
                computers += p + "; ";
            }
            return computers;
        }
        set
        {
            if (value != null)
            {
                // Splits only on ';' and drops empty pieces without trimming, so "A; B; " adds "A"
                // and " B"; names are appended to the existing list, and null is ignored.
                string[] computers = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                int index = 0;

                while (index < computers.Length)
                {
                    string c = computers[index];

                    mRegisteredComputers.Add(c);
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Hidden from COM because a generic List cannot be exposed there; ParseLicenseInfo adds
    /// articles through this property.
    /// </summary>
    [ComVisible(false)]
    public List<QlmNewsArticle> News
    {
        get { return mNews; }
        set { mNews = value; }
    }

    public bool InternetConnection
    {
        get { return mInternetConnection; }
        set { mInternetConnection = value; }
    }

    /// <summary>
    /// Returns false for null or empty input, for any exception (with its message in errorMessage),
    /// or when the server sent Error_Message or ErrorCode; otherwise true.
    /// </summary>
    public bool ParseLicenseInfo(string results, ref string errorMessage)
    {
        bool retValue;

        retValue = true;
        errorMessage = string.Empty;
        try
        {
            if (string.IsNullOrEmpty(results))
            {
                retValue = false;
                return retValue;
            }

            XmlDocument xmldocResults = new XmlDocument();

            // With no resolver, DTDs and external entities in the reply are not fetched.
            xmldocResults.XmlResolver = null;
            xmldocResults.LoadXml(results);
            // From the document this matches only a root element named LicenseResults; any other
            // root leaves every property unchanged and the method returns true.
            XmlNode node_LicenseResults = xmldocResults.SelectSingleNode("LicenseResults");

            if (node_LicenseResults != null)
            {
                XmlNode node_PortalService = node_LicenseResults.SelectSingleNode("PortalService");

                // PortalService marks a success reply; without it the reply is read as an error.
                if (node_PortalService != null)
                {
                    // A missing attribute makes the indexer return null, so reading .Value throws
                    // into the outer catch; these four attributes are therefore required.
                    FraudDetectionMessage = node_PortalService.Attributes["Licenses"].Value;

                    string useredLicenses = node_PortalService.Attributes["UsedLicenses"].Value;
                    // bool.Parse accepts only "true" or "false", in any case and with surrounding
                    // whitespace; other text is swallowed and ValidLicense keeps its earlier
                    // value.
                    try
                    {
                        if (!string.IsNullOrEmpty(useredLicenses))
                        {
                            ValidLicense = bool.Parse(useredLicenses);
                        }
                    }
                    catch
                    {
                    }
                    string latestDbVersion = node_PortalService.Attributes["LatestDbVersion"].Value;
                    string latestProductVersion = node_PortalService.Attributes["LatestProductVersion"].Value;
                    // Each number is parsed separately so one bad value does not block the other;
                    // a failure leaves the count at its earlier value, -1 on a fresh object.
                    try
                    {
                        TotalLicenses = int.Parse(latestDbVersion);
                    }
                    catch { }
                    try
                    {
                        UsedLicenses = int.Parse(latestProductVersion);
                    }
                    catch { }

                    // Each Computer adds DisplayName, or MachineName when DisplayName is empty; a
                    // needed attribute that is absent throws, keeping names already added.
                    XmlNodeList nodes_Computers = node_PortalService.SelectNodes("RegisteredComputers/Computer");

                    foreach (XmlNode compNode in nodes_Computers)
                    {
                        string name = compNode.Attributes["DisplayName"].Value;

                        if (string.IsNullOrEmpty(name))
                        {
                            name = compNode.Attributes["MachineName"].Value;
                        }
                        mRegisteredComputers.Add(name);
                    }
                    // News and Article are looked up under LicenseResults, not PortalService, and
                    // only in the success branch.
                    XmlNode node_News = node_LicenseResults.SelectSingleNode("News");

                    if (node_News != null)
                    {
                        LatestVersion = node_News.InnerText;
                    }
                    // Only direct Article children match; each becomes an article with "" passed
                    // as every lookup's fallback, DateTime.MinValue dates and view order 0.
                    XmlNodeList news_Articles = node_LicenseResults.SelectNodes("Article");

                    if (news_Articles != null)
                    {
                        foreach (XmlNode newsNode in news_Articles)
                        {
                            QlmNewsArticle newsInfo = new QlmNewsArticle(ScopeUtility.GetNodeElement(newsNode, "Title", ""), ScopeUtility.GetNodeElement(newsNode, "URL", ""), ScopeUtility.GetNodeElement(newsNode, "ImageURL", ""), ScopeUtility.GetNodeElement(newsNode, "Body", ""), DateTime.MinValue, DateTime.MinValue, 0);

                            News.Add(newsInfo);
                        }
                    }
                }
                else
                {
                    // Both nodes are checked independently, so a reply with both sets
                    // errorMessage, FraudDetectionMessage and ServerErrorCode; a reply with
                    // neither still returns true.
                    XmlNode node_Error_Message = node_LicenseResults.SelectSingleNode("Error_Message");

                    if (node_Error_Message != null)
                    {
                        errorMessage = node_Error_Message.InnerText;
                        FraudDetectionMessage = errorMessage;
                        retValue = false;
                    }
                    XmlNode node_ErrorCode = node_LicenseResults.SelectSingleNode("ErrorCode");

                    if (node_ErrorCode != null)
                    {
                        try
                        {
                            // The cast is not range-checked, so a number with no named member is
                            // stored as is; non-numeric text leaves ServerErrorCode unchanged but
                            // the result is still false.
                            ServerErrorCode = (EServerErrorCode)int.Parse(node_ErrorCode.InnerText);
                        }
                        catch { }
                        retValue = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Properties set before the exception stay set.
            retValue = false;
            errorMessage = ex.Message;
        }
        return retValue;
    }
}

/// <summary>
/// Data item for one news entry; the constructor takes all seven values.
/// </summary>
public class QlmNewsArticle : INewsArticle
{
    private string mTitle;
    private string mBody;
    private DateTime mPublishedDate;
    private DateTime mExpiryDate;
    private int mViewOrder;
    private string mImageUrl;
    private string mUrl;

    public string Title
    {
        get { return mTitle; }
        set { mTitle = value; }
    }

    public string Body
    {
        get { return mBody; }
        set { mBody = value; }
    }

    public DateTime PublishedDate
    {
        get { return mPublishedDate; }
        set { mPublishedDate = value; }
    }

    public DateTime ExpiryDate
    {
        get { return mExpiryDate; }
        set { mExpiryDate = value; }
    }

    public int ViewOrder
    {
        get { return mViewOrder; }
        set { mViewOrder = value; }
    }

    public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
    {
        mTitle = title;
        mViewOrder = viewOrder;
        mPublishedDate = publishedDate;
        mBody = body;
        mUrl = url;
        mImageUrl = imageUrl;
        mExpiryDate = expiryDate;
    }

    public string ImageUrl
    {
        get { return mImageUrl; }
        set { mImageUrl = value; }
    }

    public string Url
    {
        get { return mUrl; }
        set { mUrl = value; }
    }
}

/// <summary>
/// XmlSerializer maps this to a root element named after the class, with one DbInfo child element.
/// </summary>
public class NewDataSet
{
    private DbInfo dbInfoField;
    [XmlElement("DbInfo")]
    public DbInfo DbInfo { get => dbInfoField; set => dbInfoField = value; }
}

/// <summary>
/// Public fields are what XmlSerializer fills, each from a child element of the same name.
/// </summary>
public class DbInfo
{
    public string DbVersion;
    public string ProductVersion;
    public DateTime LastDbUpdate;
    public DateTime LastProductUpdate;
    public DateTime LastAffiliatesUpdate;
    public string LicenseKey;
    public string PortalLicenseKey;
    public string WebServiceVersion;
    public string PortalLicenseKeys;
    public string DbVersionHistory;
    public DateTime LastCustomersUpdate;
    public DateTime LastOrganizationsUpdate;
    public DateTime LastEmailTemplatesUpdate;
    public DateTime LastSearchesUpdate;

    /// <summary>
    /// Copies each field from si into this instance; a null si throws on the first read.
    /// </summary>
    public void Init(DbInfo si)
    {
        DbVersion = si.DbVersion;
        ProductVersion = si.ProductVersion;
        LastDbUpdate = si.LastDbUpdate;
        LastProductUpdate = si.LastProductUpdate;
        LastAffiliatesUpdate = si.LastAffiliatesUpdate;
        LicenseKey = si.LicenseKey;
        PortalLicenseKey = si.PortalLicenseKey;
        WebServiceVersion = si.WebServiceVersion;
        PortalLicenseKeys = si.PortalLicenseKeys;
        DbVersionHistory = si.DbVersionHistory;
        ProductVersion = si.ProductVersion;
        LastCustomersUpdate = si.LastCustomersUpdate;
        LastOrganizationsUpdate = si.LastOrganizationsUpdate;
        LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
        LastSearchesUpdate = si.LastSearchesUpdate;
    }

    /// <summary>
    /// The serializer is created per call; malformed XML or an unexpected root makes Deserialize
    /// throw InvalidOperationException, and a missing DbInfo element leaves it null so Init throws.
    /// </summary>
    public void InitFromXml(string xml)
    {
        using (StringReader sReader = new StringReader(xml))
        {
            XmlSerializer ser = new XmlSerializer(typeof(NewDataSet));
            NewDataSet newDataSet = (NewDataSet)ser.Deserialize(sReader);

            Init(newDataSet.DbInfo);
        }
    }
}
