/*
 * Turns XML response text from the web service into typed out values. Every parser except
 * ParseCompressedDataSetResponse, which delegates, first sets its outs to defaults: empty strings,
 * zero, DateTime.MinValue, null or an empty collection. It then calls ParseXmlResponse and returns
 * false only when that yields null; otherwise it returns true whether or not any expected element
 * was found. Elements are looked up through GetElement with several candidate names, usually a
 * camel-case and a capitalised spelling. Numbers and dates are converted with TryParse, so bad
 * text leaves the default in place, and most parsers also copy a description element into result.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    #region Xml Response parsing methods

    /// <summary>
    /// Reads a base64 payload. The element is looked up under elementName, its capitalised form and
    /// two constant-value names, and its text is decoded into bytes. For example, elementName
    /// "gzipData" gives the candidates "gzipData" and "GzipData". elementName must be non-empty
    /// because its first character is indexed.
    /// </summary>
    public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
    {
        bytes = null;
        result = string.Empty;

        var doc = ParseXmlResponse(response);
        if (doc == null)
            return false;

        var gzipElement = GetElement(doc, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "const_value", "ConstValue");
        if (gzipElement != null)
        {
            // An empty element, or none found, leaves bytes null rather than an empty array.
            if (!string.IsNullOrEmpty(gzipElement.Value))
            {
                try
                {
                    // Text that is not valid base64 throws FormatException, which is swallowed.
                    // That leaves bytes null while the method still returns true, so callers must
                    // check bytes for null.
                    bytes = Convert.FromBase64String(gzipElement.Value);
                }
                catch { }
            }
        }

        var descriptionElement = GetElement(doc, "description", "Description");
        if (descriptionElement != null)
            result = descriptionElement.Value;

        return true;   // Note:- do not return true or false based on the result of finding the gzip element as this can return empty.
    }

    public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
    {
        // collection is created before parsing, so it is non-null even when the method returns
        // false.
        collection = new StringCollection();
        result = string.Empty;

        var doc = ParseXmlResponse(response);
        if (doc == null)
            return false;

        var itemsElement = GetElement(doc, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
        if (itemsElement != null)
        {
            // Only direct children named exactly Item, with no namespace, are read, in document
            // order; nested or differently cased names are ignored. For example,
            // <items><Item>a</Item><Item>b</Item></items> yields "a" and "b".
            foreach (var item in itemsElement.Elements("Item"))
            {
                collection.Add(item.Value);
            }
        }

        var descriptionElement = GetElement(doc, "description", "Description");
        if (descriptionElement != null)
            result = descriptionElement.Value;

        return true;
    }

    public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
    {
        dbVersion = string.Empty;
        // DateTime.MinValue marks a date that was missing or could not be parsed, so callers can
        // test for it.
        dateLastProductUpdate = DateTime.MinValue;
        dateLastAffiliatesUpdate = DateTime.MinValue;

        var doc = ParseXmlResponse(response);
        if (doc == null)
            return false;

        var dbVersionElement = GetElement(doc, "databaseVersion", "DatabaseVersion");
        if (dbVersionElement != null)
            dbVersion = dbVersionElement.Value;

        var dateLastProductUpdateElement = GetElement(doc, "dateLastProductUpdate", "DateLastProductUpdate");
        if (dateLastProductUpdateElement != null)
        {
            // DateTime.TryParse uses the current culture, so the same text can parse differently,
            // or fail, under other regional settings. A failure keeps MinValue.
            if (DateTime.TryParse(dateLastProductUpdateElement.Value, out DateTime dateLastProductUpdateValue))
                dateLastProductUpdate = dateLastProductUpdateValue;
        }

        var dateLastAffiliatesUpdateElement = GetElement(doc, "dateLastAffiliatesUpdate", "DateLastAffiliatesUpdate");
        if (dateLastAffiliatesUpdateElement != null)
        {
            if (DateTime.TryParse(dateLastAffiliatesUpdateElement.Value, out DateTime dateLastAffiliatesUpdateValue))
                dateLastAffiliatesUpdate = dateLastAffiliatesUpdateValue;
        }

        return true;
    }

    /// <summary>
    /// Same as ParseServerInfoResponse with an extra productVersion out. The two share no code, so
    /// a change to one must be repeated in the other.
    /// </summary>
    public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
    {
        dbVersion = string.Empty;
        productVersion = string.Empty;
        dateLastProductUpdate = DateTime.MinValue;
        dateLastAffiliatesUpdate = DateTime.MinValue;

        var doc = ParseXmlResponse(response);
        if (doc == null)
            return false;

        var dbVersionElement = GetElement(doc, "databaseVersion", "DatabaseVersion");
        if (dbVersionElement != null)
            dbVersion = dbVersionElement.Value;

        // productVersion is filled from its own product version element, separate from dbVersion.
        var productVersionElement = GetElement(doc, "productVersion", "ProductVersion");
        if (productVersionElement != null)
            productVersion = productVersionElement.Value;

        var dateLastProductUpdateElement = GetElement(doc, "dateLastProductUpdate", "DateLastProductUpdate");
        if (dateLastProductUpdateElement != null)
        {
            if (DateTime.TryParse(dateLastProductUpdateElement.Value, out DateTime dateLastProductUpdateValue))
                dateLastProductUpdate = dateLastProductUpdateValue;
        }

        var dateLastAffiliatesUpdateElement = GetElement(doc, "dateLastAffiliatesUpdate", "DateLastAffiliatesUpdate");
        if (dateLastAffiliatesUpdateElement != null)
        {
            if (DateTime.TryParse(dateLastAffiliatesUpdateElement.Value, out DateTime dateLastAffiliatesUpdateValue))
                dateLastAffiliatesUpdate = dateLastAffiliatesUpdateValue;
        }

        return true;
    }

    public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
    {
        productID = 0;
        majorVersion = 0;
        minorVersion = 0;
        result = string.Empty;

        var doc = ParseXmlResponse(response);
        if (doc == null)
            return false;

        var productIDelement = GetElement(doc, "productID", "ProductID");
        if (productIDelement != null)
        {
            // Non-numeric or out-of-range text leaves productID at 0, so 0 stands for both a
            // missing and an invalid value.
            if (int.TryParse(productIDelement.Value, out int productIDResult))
                productID = productIDResult;
        }

        // A third candidate, "version.majorVersion", is passed alongside the two spellings;
        // minorVersion below follows the same pattern.
        var majorVersionElement = GetElement(doc, "majorVersion", "MajorVersion", "version.majorVersion");
        if (majorVersionElement != null)
        {
            if (int.TryParse(majorVersionElement.Value, out int majorVersionResult))
                majorVersion = majorVersionResult;
        }

        var minorVersionElement = GetElement(doc, "minorVersion", "MinorVersion", "version.minorVersion");
        if (minorVersionElement != null)
        {
            if (int.TryParse(minorVersionElement.Value, out int minorVersionResult))
                minorVersion = minorVersionResult;
        }

        var descriptionElement = GetElement(doc, "description", "Description");
        if (descriptionElement != null)
            result = descriptionElement.Value;

        return true;
    }

    public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
    {
        // orgInfo stays null unless an organization element is found, so a true return does not
        // guarantee orgInfo is set.
        orgInfo = null;
        result = string.Empty;

        var doc = ParseXmlResponse(response);
        if (doc == null)
            return false;

        var orgElement = GetElement(doc, "organization", "const_Organization");
        if (orgElement != null)
        {
            var info = new QlmOrganizationInfo();

            // Field lookups are scoped to orgElement rather than doc.
            var organizationIDelement = GetElement(orgElement, "OrganizationID", "organizationID");
            if (organizationIDelement != null)
            {
                // An ID that does not parse leaves OrganizationID as the new QlmOrganizationInfo
                // had it; the contact IDs below behave the same way.
                if (int.TryParse(organizationIDelement.Value, out int result1))
                    info.OrganizationID = result1;
            }

            var organizationNameElement = GetElement(orgElement, "OrganizationName", "organizationName");
            if (organizationNameElement != null)
                info.OrganizationName = organizationNameElement.Value;

            var domainsElement = GetElement(orgElement, "Domains", "domains");
            if (domainsElement != null)
                info.Domains = domainsElement.Value;

            var primaryContactIDElement = GetElement(orgElement, "PrimaryContactID", "primaryContactID");
            if (primaryContactIDElement != null)
            {
                if (int.TryParse(primaryContactIDElement.Value, out int primaryContactID))
                    info.PrimaryContactID = primaryContactID;
            }

            var secondaryContactElement = GetElement(orgElement, "SecondaryContactID", "secondaryContactID");
            if (secondaryContactElement != null)
            {
                if (int.TryParse(secondaryContactElement.Value, out int secondaryContactID))
                    info.SecondaryContactID = secondaryContactID;
            }

            var orgNotesElement = GetElement(orgElement, "OrganizationNotes", "organizationNotes");
            if (orgNotesElement != null)
                info.OrganizationNotes = orgNotesElement.Value;

            // UserGroupID is kept as a string. Its second candidate is UserGroupIDString, not a
            // lower-case spelling as for the other fields.
            var userGroupIDElement = GetElement(orgElement, "UserGroupID", "UserGroupIDString");
            if (userGroupIDElement != null)
                info.UserGroupID = userGroupIDElement.Value;

            orgInfo = info;
        }

        var descriptionElement = GetElement(doc, "description", "Description");
        if (descriptionElement != null)
            result = descriptionElement.Value;

        return true;
    }

    public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
    {
        // Delegates to ParseBytesResponse, not ParseBytesResponse_Old, with the element name
        // "compressedDataSet".
        return ParseBytesResponse(response, "compressedDataSet", out compressedDataSet, out result);
    }

    #endregion
}
