/*
 * Exposes remote license-service operations as extension methods on QlmLicense. Each method hands
 * the shared Post helper the service URL, an operation name and name/value pairs, then returns the
 * reply string. Operation and field names are string literals, so renaming a C# parameter never
 * changes what is sent. The download and lookup methods with ref arguments also pass the reply to
 * a data-set parsing helper, which can rewrite dataSet, the timestamp and the returned response
 * through those references. ParseOrganizationResponse and ParseGetProductByVendorProductIDResponse
 * are plain static helpers that turn a reply string into typed values and need no QlmLicense.
 */
using System.Xml.Linq;
using System.Xml.XPath;

namespace QlmLicenseLib;

/// <summary>
/// Adds QLM License Server web service methods as extension members on <see cref="QlmLicense"/>.
/// Each method calls the configured web service and returns the raw response string.
/// </summary>
public static partial class QlmLicenseWebServiceExtensions
{
    // -----------------------------------------------------------------------
    // Authentication & Activation

    /// <summary>
    /// Authenticates the user by basic authentication and activates the key (if not already activated).
    /// </summary>
    public static string ActivateKeyByBasicAuthentication(this QlmLicense instance,
        string webServiceUrl, string username, string ePwd, string pcid, string computerName, int productID,
        int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType,
        string appVersion, bool incrementActivationCount)
    {
        // The numeric fields go out as ints and IncrementActivationCount as a bool rather than as
        // preformatted text, so how they are written into the request is left to Post.
        return instance.Post(webServiceUrl, "ActivateKeyByBasicAuthentication",
            ("Username", username), ("EPwd", ePwd), ("PCID", pcid), ("ComputerName", computerName),
            ("ProductID", productID), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion),
            ("QlmVersion", qlmVersion), ("UserData1", userData1), ("AffiliateID", affiliateID),
            ("ComputerType", computerType), ("AppVersion", appVersion),
            ("IncrementActivationCount", incrementActivationCount));
    }

    /// <summary>Authenticates the user by basic authentication.</summary>
    public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl,
        string username, string ePwd)
    {
        // Sends only the two credential fields, under the same wire names
        // ActivateKeyByBasicAuthentication uses for them, with no computer or product data.
        return instance.Post(webServiceUrl, "AuthenticateUser",
            ("Username", username), ("EPwd", ePwd));
    }

    /// <summary>Releases a key from one computer.</summary>
    public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl,
        string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease,
        bool useActivationCount, bool adminMode)
    {
        // The record is chosen by a field name plus its value, so one call serves whichever column
        // FieldName names; the computer pair narrows it and the three flags go out as bools.
        return instance.Post(webServiceUrl, "ReleaseKeyEx4",
            ("FieldName", fieldName), ("EFieldValue", eFieldValue), ("ComputerID", computerID),
            ("ComputerKey", computerKey), ("LogRelease", logRelease),
            ("UseActivationCount", useActivationCount), ("AdminMode", adminMode));
    }

    /// <summary>Deletes a license.</summary>
    public static string DeleteLicense(this QlmLicense instance, string webServiceUrl,
        string fieldName, string eFieldValue, bool historyTable)
    {
        // Uses the same FieldName/EFieldValue selection pair as ReleaseKeyEx4, with HistoryTable
        // sent as a bool.
        return instance.Post(webServiceUrl, "DeleteLicense",
            ("FieldName", fieldName), ("EFieldValue", eFieldValue), ("HistoryTable", historyTable));
    }

    /// <summary>Deletes multiple activations of a key license.</summary>
    public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance,
        string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey,
        bool historyTable)
    {
        // The C# parameter is computerId but the wire name is ComputerID, as in ReleaseKeyEx4;
        // only the string literal is sent.
        return instance.Post(webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx",
            ("FieldName", fieldName), ("EFieldValue", eFieldValue), ("ComputerID", computerId),
            ("ComputerKey", computerKey), ("HistoryTable", historyTable));
    }

    /// <summary>Deletes a license from the history table.</summary>
    public static string DeleteLicenseFromHistoryTable(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string computerID)
    {
        // The history row is identified only by the key and computer ID pair.
        return instance.Post(webServiceUrl, "DeleteLicenseFromHistoryTable",
            ("EActivationKey", eActivationKey), ("ComputerID", computerID));
    }

    /// <summary>Deletes a license from the history table by LicenseID.</summary>
    public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string computerID, int licenseID)
    {
        // Differs from DeleteLicenseFromHistoryTable only by the extra LicenseID int sent after
        // the same two fields.
        return instance.Post(webServiceUrl, "DeleteLicenseFromHistoryTableEx",
            ("EActivationKey", eActivationKey), ("ComputerID", computerID), ("LicenseID", licenseID));
    }

    /// <summary>Gets a license file.</summary>
    public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl,
        string activationKey, string computerKey, string computerID, int productID, int majorVersion,
        int minorVersion, bool oaep, bool sign)
    {
        // OAEP and Sign go out as plain bools beside the key, computer and product fields; the
        // file content comes back as the raw reply string with no decoding here.
        return instance.Post(webServiceUrl, "GetLicenseFile",
            ("ActivationKey", activationKey), ("ComputerKey", computerKey), ("ComputerID", computerID),
            ("ProductID", productID), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion),
            ("OAEP", oaep), ("Sign", sign));
    }

    // -----------------------------------------------------------------------
    // Illegal computer management

    /// <summary>Deletes an illegal computer event.</summary>
    public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl,
        string eId)
    {
        // EId is passed straight through with no check for null or empty input, as in every
        // wrapper in this class.
        return instance.Post(webServiceUrl, "DeleteIllegalComputer", ("EId", eId));
    }

    /// <summary>Resolves an illegal computer event.</summary>
    public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, string computerKey)
    {
        // The event is located by the activation key and computer key pair, not by the EId that
        // DeleteIllegalComputer takes.
        return instance.Post(webServiceUrl, "ResolveIllegalComputer",
            ("EActivationKey", eActivationKey), ("ComputerKey", computerKey));
    }

    // -----------------------------------------------------------------------
    // Customer management

    /// <summary>Adds (or updates) a user.</summary>
    public static string AddUserEx5(this QlmLicense instance, string webServiceUrl,
        IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
    {
        // The customer object goes to Post whole as one value under CustomerInfo; how its members
        // become request data is decided inside Post, not here.
        return instance.Post(webServiceUrl, "AddUserEx5",
            ("CustomerInfo", customerInfo), ("UpdateIfExists", updateIfExists),
            ("CreateUserAccount", createUserAccount));
    }

    /// <summary>Updates a user.</summary>
    public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl,
        string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax,
        string customerMobile, string customerCompany, string customerAddress1, string customerAddress2,
        string customerCity, string customerState, string customerZip, string customerCountry, string customerIP,
        string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
    {
        // Every customer field gets its own wire name, EPreviousEmail first so the existing record
        // can be found, and IncludeInMailList and PrivacyConsent go out as bools.
        return instance.Post(webServiceUrl, "UpdateUserEx2",
            ("EPreviousEmail", ePreviousEmail), ("CustomerName", customerName), ("CustomerEmail", customerEmail),
            ("CustomerPhone", customerPhone), ("CustomerFax", customerFax), ("CustomerMobile", customerMobile),
            ("CustomerCompany", customerCompany), ("CustomerAddress1", customerAddress1),
            ("CustomerAddress2", customerAddress2), ("CustomerCity", customerCity), ("CustomerState", customerState),
            ("CustomerZip", customerZip), ("CustomerCountry", customerCountry), ("CustomerIP", customerIP),
            ("CustomerNotes", customerNotes), ("IncludeInMailList", includeInMailList),
            ("AffiliateID", affiliateID), ("PrivacyConsent", privacyConsent));
    }

    /// <summary>Updates a user (with organization).</summary>
    public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl,
        string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax,
        string customerMobile, string customerCompany, string customerAddress1, string customerAddress2,
        string customerCity, string customerState, string customerZip, string customerCountry, string customerIP,
        string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
    {
        // Identical to UpdateUserEx2 apart from the trailing OrganizationID int, so a change to
        // the shared field list has to be made in both methods.
        return instance.Post(webServiceUrl, "UpdateUserEx3",
            ("EPreviousEmail", ePreviousEmail), ("CustomerName", customerName), ("CustomerEmail", customerEmail),
            ("CustomerPhone", customerPhone), ("CustomerFax", customerFax), ("CustomerMobile", customerMobile),
            ("CustomerCompany", customerCompany), ("CustomerAddress1", customerAddress1),
            ("CustomerAddress2", customerAddress2), ("CustomerCity", customerCity), ("CustomerState", customerState),
            ("CustomerZip", customerZip), ("CustomerCountry", customerCountry), ("CustomerIP", customerIP),
            ("CustomerNotes", customerNotes), ("IncludeInMailList", includeInMailList),
            ("AffiliateID", affiliateID), ("PrivacyConsent", privacyConsent), ("OrganizationID", organizationID));
    }

    /// <summary>Updates a user via IQlmCustomerInfo object.</summary>
    public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl,
        string ePreviousEmail, IQlmCustomerInfo customerInfo)
    {
        // Performs the same update as UpdateUserEx2 and UpdateUserEx3, but carries all customer
        // fields in one IQlmCustomerInfo value found by EPreviousEmail.
        return instance.Post(webServiceUrl, "UpdateUserEx4",
            ("EPreviousEmail", ePreviousEmail), ("CustomerInfo", customerInfo));
    }

    /// <summary>Updates the privacy consent status of a user.</summary>
    public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl,
        string eCustomerEmail, bool consent)
    {
        // Consent is sent as a bool against the customer named by ECustomerEmail.
        return instance.Post(webServiceUrl, "UpdatePrivacyConsent",
            ("ECustomerEmail", eCustomerEmail), ("Consent", consent));
    }

    /// <summary>Deletes a user.</summary>
    public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl,
        string eCustomerEmail, bool deleteUserAccount)
    {
        // DeleteUserAccount is sent as a bool beside the email that selects the customer.
        return instance.Post(webServiceUrl, "DeleteUserEx",
            ("ECustomerEmail", eCustomerEmail), ("DeleteUserAccount", deleteUserAccount));
    }

    // -----------------------------------------------------------------------
    // Query

    /// <summary>Checks if license key exists and is valid.</summary>
    public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl,
        string eActivationKey)
    {
        // The reply is returned as text; deciding from it whether the key is valid is left to the
        // caller.
        return instance.Post(webServiceUrl, "IsLicenseKeyValid", ("EActivationKey", eActivationKey));
    }

    /// <summary>Checks if a license key is activated.</summary>
    public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, string computerID)
    {
        // Pairs the key with a ComputerID, so the answer concerns that one computer.
        return instance.Post(webServiceUrl, "IsLicenseKeyActivated",
            ("EActivationKey", eActivationKey), ("ComputerID", computerID));
    }

    /// <summary>Get remaining activations for a license key.</summary>
    public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl,
        string eActivationKey)
    {
        // Sends only the key; any count in the reply stays inside the returned string.
        return instance.Post(webServiceUrl, "GetRemainingActivations",
            ("EActivationKey", eActivationKey));
    }

    // -----------------------------------------------------------------------
    // Organization management

    /// <summary>Add an organization.</summary>
    public static string AddOrganization(this QlmLicense instance, string webServiceUrl,
        QlmOrganizationInfo organizationInfo)
    {
        // Add, update and delete all send the same single OrganizationInfo value and differ only
        // in the operation name.
        return instance.Post(webServiceUrl, "AddOrganization",
            ("OrganizationInfo", organizationInfo));
    }

    /// <summary>Update an organization.</summary>
    public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl,
        QlmOrganizationInfo organizationInfo)
    {
        // The whole organization object is sent, not just the changed fields.
        return instance.Post(webServiceUrl, "UpdateOrganization",
            ("OrganizationInfo", organizationInfo));
    }

    /// <summary>Delete an organization.</summary>
    public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl,
        QlmOrganizationInfo organizationInfo)
    {
        // Takes a full QlmOrganizationInfo rather than an ID, so a caller must build one even to
        // delete.
        return instance.Post(webServiceUrl, "DeleteOrganization",
            ("OrganizationInfo", organizationInfo));
    }

    /// <summary>Get an organization by ID or name.</summary>
    public static string GetOrganization(this QlmLicense instance, string webServiceUrl,
        int organizationID, string eOrganizationName)
    {
        // Both OrganizationID and EOrganizationName are always sent together; the reply is the XML
        // that ParseOrganizationResponse reads.
        return instance.Post(webServiceUrl, "GetOrganization",
            ("OrganizationID", organizationID), ("EOrganizationName", eOrganizationName));
    }

    /// <summary>
    /// Parses the raw XML response from <see cref="GetOrganization"/> into a <see cref="IQlmOrganizationInfo"/>.
    /// Returns <c>null</c> if the response is empty or cannot be parsed.
    /// </summary>
    public static IQlmOrganizationInfo? ParseOrganizationResponse(string? response)
    {
        // Null and empty input return null before parsing; a whitespace-only string passes this
        // check, then makes XDocument.Parse throw and ends in the catch.
        if (string.IsNullOrEmpty(response))
            return null;

        try
        {
            // Malformed XML throws here and is turned into null by the catch below.
            var xdoc = XDocument.Parse(response);

            // Descendants searches the whole tree, document element included, and takes the first
            // match in document order; the three names are tried in turn, so an ORGANIZATION_INFO
            // anywhere wins even when it sits inside an element named root.
            var root = xdoc.Descendants("ORGANIZATION_INFO").FirstOrDefault()
                       ?? xdoc.Descendants("OrganizationInfo").FirstOrDefault()
                       ?? xdoc.Descendants("root").FirstOrDefault();
            // If none of the three container names is found, null is returned rather than an
            // all-default object.
            if (root is null)
                return null;

            // Every property is assigned below, so fields missing from the reply end up as 0 for
            // IDs, an empty string for text and false for the active flag.
            var info = new QlmOrganizationInfo();

            // Each field accepts the upper-case tag first and falls back to the mixed-case tag. If
            // both are present, the upper-case one is used. The values are HTML-decoded before
            // parsing because the reply may carry entity-encoded text. For example, "A&amp;amp;B"
            // in the XML reads as "A&amp;B" after XML parsing and becomes "A&B" after HtmlDecode.
            var nodeValue = root.Element("ORGANIZATION_ID") ?? root.Element("OrganizationID");
            // Element looks only at direct children of the container, so a field nested one level
            // deeper is treated as missing.
            var strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            // A missing, empty, non-numeric or out-of-range value gives 0; for example " 42 "
            // parses to 42 because surrounding whitespace is allowed, while "4.2" or "3000000000"
            // (above int.MaxValue) give 0.
            info.OrganizationID = int.TryParse(strValue, out var orgID) ? orgID : 0;

            nodeValue = root.Element("ORGANIZATION_NAME") ?? root.Element("OrganizationName");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            // A missing element yields null, which becomes an empty string, and a present but
            // empty element also gives an empty string, so the name is never null.
            info.OrganizationName = strValue ?? string.Empty;

            nodeValue = root.Element("ORGANIZATION_DOMAIN") ?? root.Element("OrganizationDomain");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            info.OrganizationDomain = strValue ?? string.Empty;

            nodeValue = root.Element("ORGANIZATION_PRIMARY_CONTACT_ID") ??
                        root.Element("OrganizationPrimaryContactID");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            // Follows the same rule as OrganizationID: 0 is stored when the element is absent or
            // its text is not a valid int.
            info.OrganizationPrimaryContactID = int.TryParse(strValue, out var primaryID) ? primaryID : 0;

            nodeValue = root.Element("ORGANIZATION_SECONDARY_CONTACT_ID") ??
                        root.Element("OrganizationSecondaryContactID");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            // Same parsing rule as the primary contact, so 0 means absent or unreadable.
            info.OrganizationSecondaryContactID = int.TryParse(strValue, out var secondaryID) ? secondaryID : 0;

            nodeValue = root.Element("ORGANIZATION_TIMESTAMP") ?? root.Element("OrganizationTimestamp");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            // The timestamp is kept as the decoded text and not parsed into a date, so its format
            // is whatever the reply carried.
            info.OrganizationTimestamp = strValue ?? string.Empty;

            nodeValue = root.Element("ORGANIZATION_DESCRIPTION") ?? root.Element("OrganizationDescription");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            info.OrganizationDescription = strValue ?? string.Empty;

            nodeValue = root.Element("ORGANIZATION_ACTIVE") ?? root.Element("OrganizationActive");
            strValue = nodeValue is null ? null : System.Net.WebUtility.HtmlDecode(nodeValue.Value);
            // Only text that bool.TryParse reads as true, such as "true" or " True ", sets the
            // flag; "1", "yes", a missing element or unparsable text all give false.
            info.OrganizationActive = bool.TryParse(strValue, out var isActive) && isActive;

            // Reached only when a container element was found, even if none of its fields were
            // present.
            return info;
        }
        catch
        {
            // Any exception in the try, whether from XML parsing or from setting a property, is
            // swallowed and reported as null, so callers cannot tell a malformed reply from one
            // without a container element.
            return null;
        }
    }

    // -----------------------------------------------------------------------
    // Web service management

    /// <summary>Tests connectivity to the web service method.</summary>
    public static string Ping(this QlmLicense instance, string webServiceUrl)
    {
        // Sends the operation name with no fields at all; only the URL varies between calls.
        return instance.Post(webServiceUrl, "Ping");
    }

    /// <summary>Tests connectivity to the web service URL.</summary>
    public static string TestUrl(this QlmLicense instance, string webServiceUrl)
    {
        // Like Ping, sends no fields, just this different operation name.
        return instance.Post(webServiceUrl, "TestUrl");
    }

    /// <summary>Returns whether a given operation is enabled.</summary>
    public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl,
        string eFeature)
    {
        // The feature to check is the single EFeature field; the reply is returned unparsed.
        return instance.Post(webServiceUrl, "IsOperationEnabled", ("EFeature", eFeature));
    }

    /// <summary>Downloads product definitions uploaded since lastProductUpdate time.</summary>
    public static string DownloadProducts(this QlmLicense instance, string webServiceUrl,
        string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
    {
        // The caller's current lastProductUpdate goes out as LastProductUpdate before the helper
        // below has any chance to change it.
        string response = instance.Post(webServiceUrl, "DownloadProducts",
            ("ERequest", eRequest), ("LastProductUpdate", lastProductUpdate));
        // The helper gets the reply, the table name "Products" and references to the timestamp,
        // dataSet and response, so all three can be rewritten.
        ParseDataSetResponse(response, "Products", ref lastProductUpdate, ref dataSet, ref response);
        // Because response was passed by ref, the value returned is whatever the helper left
        // there, which may differ from the raw reply.
        return response;
    }

    /// <summary>Uploads or updates product definitions.</summary>
    public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl,
        string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
    {
        // The UTC date goes out as a DateTime and Overwrite as a bool; productsXml is sent as
        // given, with no checks here.
        return instance.Post(webServiceUrl, "UploadProductsEx2",
            ("EVersion", eVersion), ("ProductsXml", productsXml), ("UpdatedUtcDate", updatedUtcDate),
            ("Overwrite", overwrite));
    }

    /// <summary>Updates latest version information for a product.</summary>
    public static string UpdateProductLatestVersionInformation(this QlmLicense instance,
        string webServiceUrl, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
    {
        // The version XML string is sent with the product ID and version pair that selects which
        // product it applies to.
        return instance.Post(webServiceUrl, "UpdateProductLatestVersionInformation",
            ("EXmlVersionInformation", eXmlVersionInformation), ("ProductID", productID),
            ("MajorVersion", majorVersion), ("MinorVersion", minorVersion));
    }

    /// <summary>Downloads affiliate programs uploaded since lastAffiliateUpdate time.</summary>
    public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl,
        string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
    {
        // Follows the same send-then-parse order as DownloadProducts; the cutoff is read before
        // the helper runs.
        string response = instance.Post(webServiceUrl, "DownloadAffiliates",
            ("ERequest", eRequest), ("LastAffiliateUpdate", lastAffiliateUpdate));
        // Uses the table name "Affiliates", and the helper can update lastAffiliateUpdate, dataSet
        // and the response the caller receives.
        ParseDataSetResponse(response, "Affiliates", ref lastAffiliateUpdate, ref dataSet, ref response);
        return response;
    }

    /// <summary>Gets the user group for the specified username.</summary>
    public static string GetUserGroup(this QlmLicense instance, string webServiceUrl,
        string eUsername, ref string dataSet)
    {
        // No timestamp is involved, so only the username is sent.
        string response = instance.Post(webServiceUrl, "GetUserGroup", ("EUsername", eUsername));
        // DataSetResponseParser.Parse can replace both dataSet and response through their
        // references, so the returned string may not be the raw reply.
        DataSetResponseParser.Parse(response, ref dataSet, ref response);
        return response;
    }

    /// <summary>Downloads hardware properties of a computer, stored in the computer event history.</summary>
    public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl,
        string eActivationKey, ref string dataSet)
    {
        string response = instance.Post(webServiceUrl, "DownloadComputerProperties",
            ("EActivationKey", eActivationKey));
        // Same parsing step as GetUserGroup; the caller gets dataSet and response as the parser
        // leaves them.
        DataSetResponseParser.Parse(response, ref dataSet, ref response);
        return response;
    }

    /// <summary>Downloads organizations uploaded since lastUpdate time.</summary>
    public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl,
        string eRequest, ref DateTime lastUpdate, ref string dataSet)
    {
        // The wire name here is LastUpdate, unlike the LastXxxUpdate names the other download
        // calls use.
        string response = instance.Post(webServiceUrl, "DownloadOrganizations",
            ("ERequest", eRequest), ("LastUpdate", lastUpdate));
        // Uses the table name "Organizations" and lets the helper advance lastUpdate for the next
        // call.
        ParseDataSetResponse(response, "Organizations", ref lastUpdate, ref dataSet, ref response);
        return response;
    }

    /// <summary>Gets organizations matching a filter.</summary>
    public static string GetOrganizations(this QlmLicense instance, string webServiceUrl,
        string eFilter, ref string dataSet)
    {
        // The filter goes out as the single EFilter field, and the reply is then handed to the
        // same parser as GetUserGroup.
        string response = instance.Post(webServiceUrl, "GetOrganizations", ("EFilter", eFilter));
        DataSetResponseParser.Parse(response, ref dataSet, ref response);
        return response;
    }

    /// <summary>Updates one or more customers with organization based on email domain.</summary>
    public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance,
        string webServiceUrl, string eOrganization)
    {
        // This group of organization calls takes the organization as an EOrganization string,
        // unlike AddOrganization and its siblings, which send a QlmOrganizationInfo object.
        return instance.Post(webServiceUrl, "UpdateCustomersOrganizationByDomain",
            ("EOrganization", eOrganization));
    }

    /// <summary>Updates a customer organization based on email address.</summary>
    public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl,
        string eOrganization, string customerEmail)
    {
        // CustomerEmail is sent as given beside the EOrganization field.
        return instance.Post(webServiceUrl, "UpdateCustomerOrganization",
            ("EOrganization", eOrganization), ("CustomerEmail", customerEmail));
    }

    /// <summary>Updates organization primary and secondary contacts.</summary>
    public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl,
        string eOrganization, int primaryContactID, int secondaryContactID)
    {
        // Both contact IDs go out as ints in a single request, so the primary and secondary
        // contacts are changed by one call.
        return instance.Post(webServiceUrl, "UpdateOrganizationContacts",
            ("EOrganization", eOrganization), ("PrimaryContactID", primaryContactID),
            ("SecondaryContactID", secondaryContactID));
    }

    /// <summary>Uploads queries.</summary>
    public static string UploadQueries(this QlmLicense instance, string webServiceUrl,
        string eQueriesXml)
    {
        // The queries XML is sent as one EQueriesXml field with no other arguments.
        return instance.Post(webServiceUrl, "UploadQueries", ("EQueriesXml", eQueriesXml));
    }

    /// <summary>Downloads queries uploaded since lastQueriesUpdate time.</summary>
    public static string DownloadQueries(this QlmLicense instance, string webServiceUrl,
        string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
    {
        // The caller's lastQueriesUpdate is sent as the cutoff before the helper can change it.
        string response = instance.Post(webServiceUrl, "DownloadQueries",
            ("ERequest", eRequest), ("LastQueriesUpdate", lastQueriesUpdate));
        // Uses the table name "Queries"; the helper can rewrite lastQueriesUpdate, dataSet and the
        // returned response.
        ParseDataSetResponse(response, "Queries", ref lastQueriesUpdate, ref dataSet, ref response);
        return response;
    }

    /// <summary>Downloads vendors uploaded since lastVendorUpdate time.</summary>
    public static string DownloadVendors(this QlmLicense instance, string webServiceUrl,
        string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
    {
        string response = instance.Post(webServiceUrl, "DownloadVendors",
            ("ERequest", eRequest), ("LastVendorUpdate", lastVendorUpdate));
        // Same pattern as the other downloads, with the table name "Vendors" and lastVendorUpdate
        // as the value the helper can move forward.
        ParseDataSetResponse(response, "Vendors", ref lastVendorUpdate, ref dataSet, ref response);
        return response;
    }

    /// <summary>Gets a product based on the specified vendor product ID.</summary>
    public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl,
        string vendorProductID)
    {
        // The vendor ID is sent as given, and its wire name has no E prefix; the reply is meant
        // for ParseGetProductByVendorProductIDResponse.
        return instance.Post(webServiceUrl, "GetProductByVendorProductID",
            ("VendorProductID", vendorProductID));
    }

    /// <summary>
    /// Parses the response of <see cref="GetProductByVendorProductID"/>.
    /// </summary>
    /// <param name="response"><c>response</c> from <see cref="GetProductByVendorProductID"/>.</param>
    /// <param name="productID">(output) The product ID.</param>
    /// <param name="major">(output) The product major version.</param>
    /// <param name="minor">(output) The product minor version.</param>
    /// <param name="result">(output) The program status response.</param>
    public static bool ParseGetProductByVendorProductIDResponse(string? response, out int productID, out int major,
        out int minor, out string? result)
    {
        // All four out values are set by the string extension it forwards to, and that call's bool
        // result is returned unchanged, so this method adds no logic of its own.
        return response.ParseProductByVendorProductIDResponse(out productID, out major, out minor, out result);
    }

    /// <summary>
    /// Gets product info based on the specified ProductName, ProductID, MajorVersion, and MinorVersion.
    /// </summary>
    public static string GetProductInfo(this QlmLicense instance, string webServiceUrl,
        string eProductName, int productID, int major, int minor)
    {
        // The parameters major and minor go out under the wire names MajorVersion and
        // MinorVersion, matching the other product calls.
        return instance.Post(webServiceUrl, "GetProductInfo", ("EProductName", eProductName),
            ("ProductID", productID), ("MajorVersion", major), ("MinorVersion", minor));
    }
}
