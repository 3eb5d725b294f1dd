/*
 * Reads values out of XML web-service responses and builds requests for the activation-key web
 * method. Each Parse method hands the response to ParseRootElement and returns false only when
 * that yields null. It then looks up elements with FindElement, passing both capitalized and
 * lower-case spellings of each name, and fills its out parameters. Missing or unparseable values
 * leave the defaults set at the top of the method. The CreateActivationKey methods pack their
 * arguments into named pairs and pass them to InvokeWebService.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;

namespace QlmLicenseLib
{
  public static partial class QlmLicenseWebServiceExtensions
  {
    /// <summary>
    /// Decodes a Base64 element into bytes and captures the Result element. Returns true whenever
    /// the root parses, even if neither element is present. elementName must be non-empty, because
    /// its first character is read to build the capitalized spelling.
    /// </summary>
    public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
    {
      bytes = null;
      result = string.Empty;

      // The out parameters are assigned before this point so they hold defined values on the early
      // false return.
      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }

      // Builds the capitalized spelling from the argument. For "compressedDataSet" this gives
      // "CompressedDataSet", and the argument is passed too as the alternative.
      XElement elem = FindElement(doc, string.Concat(char.ToUpper(elementName[0]), elementName.Substring(1)), elementName);
      if (elem != null && !string.IsNullOrEmpty(elem.Value))
      {
        try
        {
          // If the text is not valid Base64, the exception is swallowed and bytes stays null, so a
          // caller sees a null array with a true return.
          bytes = Convert.FromBase64String(elem.Value);
        }
        catch (Exception ex)
        {
        }
      }

      // When "Result" is found, result holds the element's ToString() form, which includes its
      // tags rather than only its text, and the method returns at once.
      var resultElem = FindElement(doc, "Result");
      if (resultElem != null)
      {
        result = resultElem.ToString();
        return true;
      }
      // Reached only when the first lookup found nothing. This match is also stored with
      // ToString(), so result carries markup either way.
      var resultElem2 = FindElement(doc, "result", "Result");
      if (resultElem2 != null)
      {
        result = resultElem2.ToString();
      }

      return true;
    }

    /// <summary>
    /// Follows the same steps as ParseBytesResponse except for the result lookup. Here one
    /// FindElement call gets both spellings, and result receives the element's text Value instead
    /// of its markup.
    /// </summary>
    public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
    {
      bytes = null;
      result = string.Empty;

      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }


      XElement elem = FindElement(doc, string.Concat(char.ToUpper(elementName[0]), elementName.Substring(1)), elementName);
      if (elem != null && !string.IsNullOrEmpty(elem.Value))
      {
        try
        {
          bytes = Convert.FromBase64String(elem.Value);
        }
        catch (Exception ex)
        {
        }
      }

      var resultElem = FindElement(doc, "Result", "result");
      if (resultElem != null)
      {
        // Value is the concatenated text content, so nested markup is dropped.
        result = resultElem.Value;
      }

      return true;
    }
    /// <summary>
    /// Collects the text of each child element named "string" under the named element. The
    /// collection is created up front, so callers get an empty StringCollection rather than null
    /// when the root fails to parse or the element is absent.
    /// </summary>
    public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
    {
      collection = new StringCollection();
      result = string.Empty;
      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }

      // Only the capitalized spelling is passed here, unlike the other lookups in this file.
      // elementName again must be non-empty.
      XElement elem = FindElement(doc, string.Concat(char.ToUpper(elementName[0]), elementName.Substring(1)));
      if (elem != null)
      {
        // Elements("string") matches direct children by exact local name, so children with other
        // names or deeper nesting are skipped.
        foreach (XElement elemX in elem.Elements("string"))
        {
          collection.Add(elemX.Value);
        }
      }

      var resultElem = FindElement(doc, "Result", "result");
      if (resultElem != null)
      {
        result = resultElem.Value;
      }

      return true;
    }

    /// <summary>
    /// Extracts the database version and two timestamps. A date left at DateTime.MinValue means the
    /// element was missing or its text did not parse.
    /// </summary>
    public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
    {
      dbVersion = string.Empty;
      dateLastProductUpdate = DateTime.MinValue;
      dateLastAffiliatesUpdate = DateTime.MinValue;
      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }

      XElement dbVersionElem = FindElement(doc, "DBVersion", "dbVersion");
      if (dbVersionElem != null)
      {
        dbVersion = dbVersionElem.Value;
      }

      DateTime dateVal;
      XElement dateLastProductUpdateElem = FindElement(doc, "DateLastProductUpdate", "dateLastProductUpdate");
      if (dateLastProductUpdateElem != null)
      {
        // DateTime.TryParse without a format provider uses the current culture, so the same text
        // can parse differently on machines with different regional settings.
        if (DateTime.TryParse(dateLastProductUpdateElem.Value, out dateVal))
        {
          dateLastProductUpdate = dateVal;
        }
      }
      DateTime dateVal2;
      XElement dateLastAffiliatesUpdateElem = FindElement(doc, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
      if (dateLastAffiliatesUpdateElem != null)
      {
        if (DateTime.TryParse(dateLastAffiliatesUpdateElem.Value, out dateVal2))
        {
          dateLastAffiliatesUpdate = dateVal2;
        }
      }
      return true;

    }

    /// <summary>
    /// Same as ParseServerInfoResponse plus a ProductVersion string. All four out values keep their
    /// defaults when their elements are absent.
    /// </summary>
    public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
    {
      dbVersion = string.Empty;
      productVersion = string.Empty;
      dateLastProductUpdate = DateTime.MinValue;
      dateLastAffiliatesUpdate = DateTime.MinValue;
      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }

      XElement dbVersionElem = FindElement(doc, "DBVersion", "dbVersion");
      if (dbVersionElem != null)
      {
        dbVersion = dbVersionElem.Value;
      }

      XElement productVersionElem = FindElement(doc, "ProductVersion", "productVersion");
      if (productVersionElem != null)
      {
        productVersion = productVersionElem.Value;
      }

      DateTime dateVal;
      XElement dateLastProductUpdateElem = FindElement(doc, "DateLastProductUpdate", "dateLastProductUpdate");
      if (dateLastProductUpdateElem != null)
      {
        if (DateTime.TryParse(dateLastProductUpdateElem.Value, out dateVal))
        {
          dateLastProductUpdate = dateVal;
        }
      }
      DateTime dateVal2;
      XElement dateLastAffiliatesUpdateElem = FindElement(doc, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
      if (dateLastAffiliatesUpdateElem != null)
      {
        if (DateTime.TryParse(dateLastAffiliatesUpdateElem.Value, out dateVal2))
        {
          dateLastAffiliatesUpdate = dateVal2;
        }
      }
      return true;

    }

    /// <summary>
    /// Reads product ID, version numbers and result text. A zero in any integer output can mean the
    /// value was zero, missing, or not an integer.
    /// </summary>
    public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
    {
      productID = 0;
      majorVersion = 0;
      minorVersion = 0;
      result = string.Empty;
      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }

      XElement productIDElem = FindElement(doc, "ProductID", "productID");
      if (productIDElem != null)
      {
        int val;
        if (int.TryParse(productIDElem.Value, out val))
        {
          productID = val;
        }
      }
      // Four spellings are offered, so both ProductMajorVersion and plain MajorVersion tags are
      // recognized. The same applies to the minor version below.
      XElement majorVersionElem = FindElement(doc, "ProductMajorVersion", "productMajorVersion", "MajorVersion", "majorVersion");
      if (majorVersionElem != null)
      {
        int val;
        if (int.TryParse(majorVersionElem.Value, out val))
        {
          majorVersion = val;
        }
      }
      XElement minorVersionElem = FindElement(doc, "ProductMinorVersion", "productMinorVersion", "MinorVersion", "minorVersion");
      if (minorVersionElem != null)
      {
        int val;
        if (int.TryParse(minorVersionElem.Value, out val))
        {
          minorVersion = val;
        }
      }
      XElement resultElem = FindElement(doc, "Result", "result");
      if (resultElem != null)
      {
        result = resultElem.Value;
      }

      return true;
    }

    /// <summary>
    /// Builds an organization record from the OrganizationInfo element. orgInfo stays null unless
    /// that element exists. The result lookup runs either way.
    /// </summary>
    public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
    {
      orgInfo = null;
      result = string.Empty;
      var doc = ParseRootElement(response);
      if (doc == null)
      {
        return false;
      }

      var orgInfoElem = FindElement(doc, "OrganizationInfo", "organizationInfo");
      if (orgInfoElem != null)
      {
        // Each field below is searched only inside orgInfoElem, not the whole document. Fields
        // whose elements are missing or fail int parsing are left as the new object has them.
        var orgInfoRes = new QlmOrganizationInfo();

        XElement orgIDElem = FindElement(orgInfoElem, "OrganizationID", "organizationID");
        if (orgIDElem != null)
        {
          int val;
          if (int.TryParse(orgIDElem.Value, out val))
          {
            orgInfoRes.OrganizationID = val;
          }
        }
        XElement orgNameElem = FindElement(orgInfoElem, "OrganizationName", "organizationName");
        if (orgNameElem != null)
        {
          orgInfoRes.OrganizationName = orgNameElem.Value;
        }
        XElement domainsElem = FindElement(orgInfoElem, "Domains", "domains");
        if (domainsElem != null)
        {
          orgInfoRes.Domains = domainsElem.Value;
        }
        XElement primaryContactIDValueElem = FindElement(orgInfoElem, "PrimaryContactID", "primaryContactID");
        if (primaryContactIDValueElem != null)
        {
          int val;
          if (int.TryParse(primaryContactIDValueElem.Value, out val))
          {
            orgInfoRes.PrimaryContactID = val;
          }
        }
        XElement secondaryContactIDValueElem = FindElement(orgInfoElem, "SecondaryContactID", "secondaryContactID");
        if (secondaryContactIDValueElem != null)
        {
          int val;
          if (int.TryParse(secondaryContactIDValueElem.Value, out val))
          {
            orgInfoRes.SecondaryContactID = val;
          }
        }
        XElement organizationNotesElem = FindElement(orgInfoElem, "OrganizationNotes", "organizationNotes");
        if (organizationNotesElem != null)
        {
          orgInfoRes.OrganizationNotes = organizationNotesElem.Value;
        }
        XElement userGroupIDElem = FindElement(orgInfoElem, "UserGroupID", "userGroupID");
        if (userGroupIDElem != null)
        {
          orgInfoRes.UserGroupID = userGroupIDElem.Value;
        }
        // Assigned only after all fields are filled, so callers never see a partly built object
        // through the out parameter.
        orgInfo = orgInfoRes;
      }

      // The lower-case spelling is listed first here, the reverse of the other methods.
      var resultElem = FindElement(doc, "result", "Result");
      if (resultElem != null)
      {
        result = resultElem.Value;
      }
      return true;

    }
    /// <summary>
    /// Delegates with the element name "compressedDataSet". Result therefore follows
    /// ParseBytesResponse's rules: markup rather than text, and null bytes on bad Base64.
    /// </summary>
    public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
    {
      return ParseBytesResponse(response, "compressedDataSet", out compressedDataSet, out result);
    }

    /// <summary>
    /// Returns whatever InvokeWebService returns for the "createActivationKey" method.
    /// </summary>
    public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId,
      int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey,
      string qlmVersion, string vendor, string userData1, string affiliateID)
    {
      // Each value is boxed to object so differently typed arguments fit one tuple array. A null
      // features array becomes an empty int array, so a list is always sent. Names are passed
      // exactly as written, including the lower-case "vendor" and "affiliateID".
      var data = new[] {
        (Name: "EEmail", Value: (object)eEmail),
        (Name: "ProductID", Value: (object)productId),
        (Name: "MajorVersion", Value: (object)majorVersion),
        (Name: "MinorVersion", Value: (object)minorVersion),
        (Name: "ProductFeatures", Value: (object)(features ?? new int[0])),
        (Name: "NumSeats", Value: (object)numSeats),
        (Name: "UseMultipleActivationsKey", Value: (object)useMultipleActivationsKey),
        (Name: "QlmVersion", Value: (object)qlmVersion),
        (Name: "vendor", Value: (object)vendor),
        (Name: "UserData1", Value: (object)userData1),
        (Name: "affiliateID", Value: (object)affiliateID),
      };
      // The argument order in the array is the order the pairs are handed to InvokeWebService.
      return InvokeWebService(instance, webServiceUrl, "createActivationKey", data);
    }

    /// <summary>
    /// Sends the same pairs as CreateActivationKey plus ExpiryDate and ExpiryDuration, boxed the
    /// same way.
    /// </summary>
    public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId,
      int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey,
      string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
    {
      var data = new[] {
        (Name: "EEmail", Value: (object)eEmail),
        (Name: "ProductID", Value: (object)productId),
        (Name: "MajorVersion", Value: (object)majorVersion),
        (Name: "MinorVersion", Value: (object)minorVersion),
        (Name: "ProductFeatures", Value: (object)(features ?? new int[0])),
        (Name: "NumSeats", Value: (object)numSeats),
        (Name: "UseMultipleActivationsKey", Value: (object)useMultipleActivationsKey),
        (Name: "QlmVersion", Value: (object)qlmVersion),
        (Name: "vendor", Value: (object)vendor),
        (Name: "UserData1", Value: (object)userData1),
        (Name: "affiliateID", Value: (object)affiliateID),
        (Name: "ExpiryDate", Value: (object)expiryDate),
        (Name: "ExpiryDuration", Value: (object)expiryDuration),
      };
      // Uses the same web method name as CreateActivationKey. Only the two extra expiry pairs
      // distinguish this request.
      return InvokeWebService(instance, webServiceUrl, "createActivationKey", data);

    }

  }
}
