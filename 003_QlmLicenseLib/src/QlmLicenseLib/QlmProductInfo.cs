/*
 * Holds a product's descriptive data as plain get/set properties, each backed by its own private
 * field with no validation, and exposes it to COM clients.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib
{
  /// <summary>
  /// The ProgId and fixed Guid let COM clients create this class by name under a stable class
  /// identity; ToolboxItem(false) keeps it out of the designer toolbox.
  /// </summary>
  [ProgId("Bratelor.QlmProductInfo")]
  [Guid("AFAE6599-CC35-41B1-8B92-32B2ED222F10")]
  [ComVisible(true)]
  [ToolboxItem(false)]
  public class QlmProductInfo : IQlmProductInfo
  {
    string prdName;
    int prdID;
    int majorVer;
    int minorVer;
    DateTime relDate;
    string features;
    string latestVersion;
    string latestVersionUrl;
    string latestVersionNotes;
    string prdData;

    /// <summary>
    /// COM activation needs this public parameterless constructor; fields then keep their defaults:
    /// null strings, zero numbers and DateTime.MinValue.
    /// </summary>
    public QlmProductInfo() { }

    /// <summary>
    /// Sets only name, ID and versions; release date, features, latest-version details and product
    /// data stay at their defaults until assigned.
    /// </summary>
    public QlmProductInfo(string productName, int productID, int majorVersion, int minorVersion)
    {
      ProductName = productName;
      ProductID = productID;
      MajorVersion = majorVersion;
      MinorVersion = minorVersion;
    }

    public string ProductName
    {
      set
      {
        prdName = value;
      }
      get
      {
        return prdName;
      }
    }

    public int ProductID
    {
      set
      {
        prdID = value;
      }
      get
      {
        return prdID;
      }
    }

    public int MajorVersion
    {
      set
      {
        majorVer = value;
      }
      get
      {
        return majorVer;
      }
    }

    public int MinorVersion
    {
      set
      {
        minorVer = value;
      }
      get
      {
        return minorVer;
      }
    }

    public DateTime ReleaseDate
    {
      set
      {
        relDate = value;
      }
      get
      {
        return relDate;
      }
    }

    public string Features
    {
      set
      {
        features = value;
      }
      get
      {
        return features;
      }
    }

    public string LatestVersion
    {
      set
      {
        latestVersion = value;
      }
      get
      {
        return latestVersion;
      }
    }

    public string LatestVersionUrl
    {
      set
      {
        latestVersionUrl = value;
      }
      get
      {
        return latestVersionUrl;
      }
    }

    public string LatestVersionNotes
    {
      set
      {
        latestVersionNotes = value;
      }
      get
      {
        return latestVersionNotes;
      }
    }

    public string ProductData
    {
      set
      {
        prdData = value;
      }
      get
      {
        return prdData;
      }
    }
  }
}
