/*
 * Holds license status for a product as the COM-visible IDashboardLicenseInfo and fills it from a
 * server's XML reply. ParseLicenseInfo loads the reply and looks for a request-status element
 * under the root. If it is found, its attributes set validity, the fraud message and key counts,
 * its child elements add registered computers, and siblings under the root give the latest version
 * and news articles. Otherwise a dashboard message and an error code mark the reply as failed. The
 * registered-computer and news lists are only appended to, so repeated parses or setter calls add
 * to earlier entries.
 */
#region Using directives

using QlmCommon;

using System;
using System.Collections.Generic;
using System.Xml;
#endregion
namespace QlmLicenseLib
{
  /// <summary>
  /// Dashboard License Library
  /// </summary>
  [System.Runtime.InteropServices.ProgId("Bratelor.DashboardLicenseInfo")]
  [System.Runtime.InteropServices.Guid("270C6F11-3C6B-476E-A794-1C264CFCE0CD")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class DashboardLicenseInfo : IDashboardLicenseInfo
  {
    #region Properties

    /// <summary>
    /// Both counts start at -1 and stay there when the reply lacks them or holds text that is not
    /// an integer, since those conversion failures are swallowed.
    /// </summary>
    private int _totalLicenses = -1;
    /// <summary>
    /// Get/Sets Total License Count value
    /// </summary>
    public int TotalLicenses
    {
      get
      {
        return _totalLicenses;
      }
      set
      {
        _totalLicenses = value;
      }
    }

    private int _usedLicenses = -1;
      /// <summary>
      /// Get/Sets Total Used Licenses
      /// </summary>
    public int UsedLicenses
    {
      get
      {
        return _usedLicenses;
      }
      set
      {
        _usedLicenses = value;
      }
    }
    
    private string _fraudMessage = string.Empty;
    /// <summary>
    /// Get/Sets Fraud Detection Message
    /// </summary>
    public string FraudDetectionMessage
    {
      get
      {
        return _fraudMessage;
      }
      set
      {
        _fraudMessage = value;
      }
    }
  
    private string _latestVersion = string.Empty;
    /// <summary>
    /// Get/Sets Latest Product Version
    /// </summary>
    public string LatestVersion
    {
      get
      {
        return _latestVersion;
      }
      set
      {
        _latestVersion = value;
      }
    }

    private bool _validLicense = false;
      /// <summary>
      /// Returns if a valid license is active for this product
      /// </summary>
    public bool ValidLicense
    {
      get
      {
        return _validLicense;
      }
      set
      {
        _validLicense = value;
      }
    }

    private EServerErrorCode _serverErrorCode = EServerErrorCode.NoError;
    public EServerErrorCode ServerErrorCode
    {
      get
      {
        return _serverErrorCode;
      }
      set
      {
        _serverErrorCode = value;
      }
    }

    private List<string> _registeredComputers = new List<string>();
    /// <summary>
    /// List of Machines that have been registered for this license
    /// </summary>
    public string RegisteredComputers
    {
      // Joins every entry with a trailing separator: entries "A" and "B" give "A, B, ", and an
      // empty list gives an empty string.
      get
      {
        string computers = string.Empty;
        foreach (string system in _registeredComputers)
        {
          computers = computers + system + ", ";
        }
        return computers;
      }
      // Splits on ';' and drops empty pieces, appending to the current entries rather than
      // replacing them: "A;;B" adds "A" and "B". A null value changes nothing.
      set
      {
        if (value != null)
        {
          foreach (var system in value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            _registeredComputers.Add(system);
        }
      }
    }

    private List<QlmNewsArticle> _latestNews = new List<QlmNewsArticle>();

    /// <summary>
    /// Hidden from COM because COM interop cannot expose a generic List&lt;T&gt;.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public List<QlmNewsArticle> News
    {
      get
      {
        return _latestNews;
      }
      set
      {
        _latestNews = value;
      }
    }
    #endregion
    /// <summary>
    /// Starts true and is not changed by parsing; callers must set it themselves.
    /// </summary>
    private bool _internetConnection = true;
    /// <summary>
    /// Are we able to contact license keys licensing servers
    /// </summary>
    public bool InternetConnection
    {
      get
      {
        return _internetConnection;
      }
      set
      {
        _internetConnection = value;
      }
    }


    /// <summary>
    /// The return value reports whether the reply was parsed as a usable status, not whether the
    /// license is valid; read ValidLicense for that. errorMessage is cleared first and filled only
    /// from a dashboard message or an exception.
    /// </summary>
    public bool ParseLicenseInfo(string results, ref string errorMessage)
    {
    errorMessage = string.Empty;
    bool valid = true;
    try
    {

      // An empty reply returns false before any XML is loaded, leaving every property as it was.
      if (!StringHelper.IsPopulated(results))
      {
    valid = false;
    return valid;
      }
      

      XmlDocument doc = new XmlDocument();
      // Without a resolver, LoadXml does not fetch external DTDs or entities referenced by the
      // reply.
      doc.XmlResolver = null;
      doc.LoadXml(results);
      XmlNode node = doc.SelectSingleNode(ProductSettings.XmlTag_RootElement);

      if (node != null)
      {
        //Valid =================================================  
        XmlNode nodeValid = node.SelectSingleNode(ProductSettings.XmlTag_RequestStatus);
        if (nodeValid != null)
        {
          // Each attribute read here must exist: a missing one makes the indexer return null, the
          // .Value access throws, and the outer catch returns false with that exception's message.
          FraudDetectionMessage = nodeValid.Attributes[ProductSettings.XmlTag_RequestStatus_FraudMessageAttribute].Value;

          string validLicense = nodeValid.Attributes[ProductSettings.XmlTag_RequestStatus_ValidAttribute].Value;
          try
          {
            if (!string.IsNullOrEmpty(validLicense))
            {
              // Convert.ToBoolean accepts only "True" or "False" in any case; other text throws,
              // is ignored, and ValidLicense keeps its earlier value.
              ValidLicense = Convert.ToBoolean(validLicense);
            }
          }
          catch { }

          string keysQuantity = nodeValid.Attributes[ProductSettings.XmlTag_RequestStatus_KeysQuanAttribute].Value;
          string keysUsed = nodeValid.Attributes[ProductSettings.XmlTag_RequestStatus_KeysUsedAttribute].Value;
          try
          {
            TotalLicenses = Convert.ToInt32(keysQuantity);
          }
          catch { }
          try
          {
            UsedLicenses = Convert.ToInt32(keysUsed);
          }
          catch { }

          //Registered Computers =================================================
          XmlNodeList nodesComputers = nodeValid.SelectNodes(ProductSettings.XmlTag_RegisteredComputers);
          foreach (XmlNode nodeComputer in nodesComputers)
          {
            string computer = nodeComputer.Attributes[ProductSettings.XmlTag_ComputerNameAttribute].Value;
            // A computer with an empty name is listed by its ID attribute instead.
            if (string.IsNullOrEmpty(computer))
            {
              computer = nodeComputer.Attributes[ProductSettings.XmlTag_ComputerIDAttribute].Value;
            }
            _registeredComputers.Add(computer);
          }

          //Latest Version =================================================
          XmlNode nodeVersion = node.SelectSingleNode(ProductSettings.XmlTag_LatestVersion);
          if (nodeVersion != null)
          {
            LatestVersion = XmlHelper.GetNodeText(nodeVersion);
          }

          #region ProEdition XML
          //Latest News  =================================================
          XmlNodeList nodesNews = node.SelectNodes(ProductSettings.XmlTag_News_Articles);
          if (nodesNews != null)
          {
            foreach (XmlNode nodeNews in nodesNews)
            {
              // Missing news attributes default to empty strings, so an article element with no
              // attributes still adds an entry.
              QlmNewsArticle release = new QlmNewsArticle(
                    XmlHelper.GetAttribute(nodeNews, "Name", ""),
                    XmlHelper.GetAttribute(nodeNews, "Date", ""),
                    XmlHelper.GetAttribute(nodeNews, "Url", ""),
                    XmlHelper.GetAttribute(nodeNews, "Description", ""),
                    DateTime.MinValue,
                    DateTime.MinValue,
                    0
                  );
              News.Add(release);
            }
          }
          #endregion
        }
        else
        {
          //Dashboard Message
          XmlNode nodeMsg = node.SelectSingleNode(GlobalConstants.XmlTag_DashboardMessage);
          // A reply without request status but with a dashboard message copies that text into both
          // errorMessage and FraudDetectionMessage.
          if (nodeMsg != null)
          {
            string message = XmlHelper.GetNodeText(nodeMsg);

            errorMessage = message;
            FraudDetectionMessage = errorMessage;
            valid = false;
          }

          XmlNode nodeError = node.SelectSingleNode(ProductSettings.XmlTag_Error);
          if (nodeError != null)
          {
            try
            {
              // The element text must be an integer: for example "3" is cast to the enum value 3.
              // Non-numeric text leaves ServerErrorCode unchanged, but the reply is still marked
              // failed below.
              EServerErrorCode serverErrorCode = (EServerErrorCode)Convert.ToInt32(XmlHelper.GetNodeText(nodeError));
              ServerErrorCode = (serverErrorCode);
            }
            catch { }
            valid = false;
          }
        }
      }

    }
    catch (Exception ex)
    {
      // Any exception thrown while loading or reading the XML ends parsing here, so properties set
      // before the failure keep their new values.
      valid = false;
      errorMessage = ex.Message;
    }
    return valid;
    }
  }
}
