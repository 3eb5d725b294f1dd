/*
 * Extension methods on QlmLicense that each send one request through ServiceCaller.Invoke and
 * return the reply string. Each request carries the caller's URL, an operation name resolved from
 * StringTable and a set of named arguments. Most methods return that reply as is.
 * GetProductProperties also pulls a data set out of the reply, and the two version lookups hand it
 * to VersionInfoParser to fill their ref outputs. ParseGetLatestVersionResponse needs no
 * QlmLicense and reads four values from a reply's XML. The class holds no fields, so no call
 * depends on another having run first.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
  public static class QlmLicenseWebServiceExtensions
  {
    /// <summary>
    /// Sends the activation key, then tries to read a data set from the reply; dataSet is written
    /// only when that read succeeds.
    /// </summary>
    public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
    {
      string text = null;
      string text2 = null;
      string result;
      // Each argument pairs a StringTable-resolved name with the caller's value, and the array
      // order is the order the arguments are given to ServiceCaller.Invoke.
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(170264), new (string, object)[]
      {
        (StringTable.Resolve(170246), eActivationKey)
      });
      // text goes in by ref, so ReadDataSet may replace the reply before it is returned; text2
      // receives the extracted data set.
      bool success = ServiceResponseReader.ReadDataSet(text, StringTable.Resolve(170359), ref text2, ref text);
      if (success)
      {
        // On failure the caller's dataSet keeps whatever value it had on entry, so callers should
        // check the returned string rather than the ref value alone.
        dataSet = text2;
      }
      result = text;
      return result;
    }
    
    /// <summary>
    /// Sends the key and the properties string unchanged and returns the reply without inspecting
    /// it.
    /// </summary>
    public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(170341), new (string, object)[]
      {
        (StringTable.Resolve(170312), eActivationKey),
        (StringTable.Resolve(170429), productProperties)
      });
      result = text;
      return result;
    }
    
    /// <summary>
    /// A single filter string is the only argument; the reply is passed back untouched.
    /// </summary>
    public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(170372), new (string, object)[]
      {
        (StringTable.Resolve(170467), eFilter)
      });
      result = text;
      return result;
    }
    
    /// <summary>
    /// Returns the reply exactly as received, because text is not passed by ref to the parser; the
    /// version details come back only through the ref parameters.
    /// </summary>
    public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
    {
      string text = null;
      string text2 = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(170434), new (string, object)[]
      {
        (StringTable.Resolve(170033), productID),
        (StringTable.Resolve(170031), majorVersion),
        (StringTable.Resolve(170010), minorVersion)
      });
      // Parse writes straight into the caller's ref strings, so values the caller passed in may be
      // overwritten.
      VersionInfoParser.Parse(text, ref latestVersion, ref downloadUrl, ref notes, ref text2);
      string text3 = null;
      text3 = text;
      result = text3;
      return result;
    }

    /// <summary>
    /// Same flow as GetLatestVersion, with the activation and computer keys sent ahead of the
    /// product ID and version numbers.
    /// </summary>
    public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
    {
      string text = null;
      string text2 = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169996), new (string, object)[]
      {
        (StringTable.Resolve(170091), activationKey),
        (StringTable.Resolve(170085), computerKey),
        (StringTable.Resolve(170065), productID),
        (StringTable.Resolve(170050), majorVersion),
        (StringTable.Resolve(170173), minorVersion)
      });
      VersionInfoParser.Parse(text, ref latestVersion, ref downloadUrl, ref notes, ref text2);
      string text3 = null;
      text3 = text;
      result = text3;
      return result;
    }
    
    /// <summary>
    /// Returns false only when ParseXml yields null; a parsed document always gives true.
    /// </summary>
    public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
    {
      // All outputs start empty, so any element that is not found leaves an empty string rather
      // than null.
      latestVersion = string.Empty;
      downloadUrl = string.Empty;
      notes = string.Empty;
      result = string.Empty;
      XElement xelement = XmlDocumentParser2.ParseXml(response);
      if (xelement == null)
      {
        return false;
      }
      // Each value is located by passing a pair of resolved names to FindXmlElement, and only the
      // element's first child value is taken.
      XElement xelement2 = XmlElementFinder.FindXmlElement(xelement, new string[]
      {
        StringTable.Resolve(170150),
        StringTable.Resolve(170228)
      });
      if (xelement2 != null)
      {
        latestVersion = XmlValueReader.GetFirstChildValue(xelement2);
      }
      XElement xelement3 = XmlElementFinder.FindXmlElement(xelement, new string[]
      {
        StringTable.Resolve(170202),
        StringTable.Resolve(170198)
      });
      if (xelement3 != null)
      {
        downloadUrl = XmlValueReader.GetFirstChildValue(xelement3);
      }
      XElement xelement4 = XmlElementFinder.FindXmlElement(xelement, new string[]
      {
        StringTable.Resolve(170784),
        StringTable.Resolve(170778)
      });
      if (xelement4 != null)
      {
        notes = XmlValueReader.GetFirstChildValue(xelement4);
      }
      XElement xelement5 = XmlElementFinder.FindXmlElement(xelement, new string[]
      {
        StringTable.Resolve(170768),
        StringTable.Resolve(170761)
      });
      if (xelement5 != null)
      {
        result = XmlValueReader.GetFirstChildValue(xelement5);
      }
      // Reached even when none of the four elements was found, so true does not mean any output
      // was filled.
      return true;
    }
    
    /// <summary>
    /// includeInMailList is passed as a boxed bool next to the email; no conversion happens here.
    /// </summary>
    public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(170926), new (string, object)[]
      {
        (StringTable.Resolve(170898), eCustomerEmail),
        (StringTable.Resolve(170562), includeInMailList)
      });
      result = text;
      return result;
    }
    
    /// <summary>
    /// updatedUtcDate is passed as an object, not formatted here; the method neither checks its
    /// Kind nor converts it to UTC.
    /// </summary>
    public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(170641), new (string, object)[]
      {
        (StringTable.Resolve(170743), eAffiliatesXml),
        (StringTable.Resolve(170720), updatedUtcDate)
      });
      result = text;
      return result;
    }
    
    /// <summary>
    /// Forwards the properties XML string without parsing or validating it.
    /// </summary>
    public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169276), new (string, object)[]
      {
        (StringTable.Resolve(169243), ePropertiesXml)
      });
      result = text;
      return result;
    }
    
    /// <summary>
    /// Same shape as UploadAffiliates: an XML string plus a DateTime, each under its own resolved
    /// name.
    /// </summary>
    public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169219), new (string, object)[]
      {
        (StringTable.Resolve(169300), eOrganizationsXml),
        (StringTable.Resolve(169394), updatedUtcDate)
      });
      result = text;
      return result;
    }
    
    public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169424), new (string, object)[]
      {
        (StringTable.Resolve(169413), eUserAccountsXml)
      });
      result = text;
      return result;
    }
    
    /// <summary>
    /// userAccount is forwarded as given; the reply string is the only result.
    /// </summary>
    public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169012), new (string, object)[]
      {
        (StringTable.Resolve(168967), userAccount)
      });
      result = text;
      return result;
    }

    /// <summary>
    /// ua is an untyped object forwarded unchanged after the account string, with no type or null
    /// check here.
    /// </summary>
    public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169049), new (string, object)[]
      {
        (StringTable.Resolve(169039), eUserAccount),
        (StringTable.Resolve(169150), ua)
      });
      result = text;
      return result;
    }

    /// <summary>
    /// Takes the same arguments as CreateUserAccount and differs only in the operation name and
    /// argument names it resolves.
    /// </summary>
    public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
    {
      string text = null;
      string result;
      text = ServiceCaller.Invoke(instance, webServiceUrl, StringTable.Resolve(169090), new (string, object)[]
      {
        (StringTable.Resolve(169200), eUserAccount),
        (StringTable.Resolve(169160), ua)
      });
      result = text;
      return result;
    }
  }
}
