using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class containing extension methods for use with classes in the QlmLicenseLibrary dll.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Http Helper Methods
        /// <summary>
        /// Parses a ServerInfoEx response, obtained using DownloadServerInfoEx, for the display server details.
        /// </summary>
        /// <param name="response">Response, obtained using DownloadServerInfoEx, containing information about the server.</param>
        /// <param name="dbVersion">This will be populated with the version of the database.</param>
        /// <param name="productVersion">This will be populated with the product version of the server..</param>
        /// <param name="dateLastProductUpdate">This will be populated with the LastUpdateProduct attribute.</param>
        /// <param name="dateLastAffiliatesUpdate">This will be populated with the LastUpdateAffiliates attribute.</param>
        /// <returns>True if the response is successful, otherwise false.</returns>
        public static bool ParseServerInfoExResponse(string response, out String dbVersion, out String productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            // assume failure
            dbVersion = String.Empty;
            // Every out value is set before parsing starts, so each one has a defined value on
            // every path, including a failed parse.
            productVersion = String.Empty;
            // DateTime.MinValue stands for "no date found". It is kept whenever the element is
            // missing or its text does not parse.
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            // parse the server information
            XElement rootElement = XmlDocumentParser.ParseXmlResponse(response);
            // Parse failure is kept in a flag so the single return at the end can use it, with no
            // early return.
            bool failedToParseResponse = rootElement == null;
            if (!failedToParseResponse)
            {
                // get the database version
                XElement databaseElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(39326), ResourceStringLookup.GetString(37704) });
                // A missing element leaves the version as an empty string instead of null.
                if (databaseElement != null)
                    dbVersion = ElementTextReader.ElementValue(databaseElement);

                // get the product version
                XElement productVersionElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(36158), ResourceStringLookup.GetString(35354) });
                if (productVersionElement != null)
                    productVersion = ElementTextReader.ElementValue(productVersionElement);

                // get the LastUpdateProduct
                XElement dateLastProductUpdateElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(48879), ResourceStringLookup.GetString(49097) });
                DateTime lastProductUpdate;
                // The target is only assigned when the element exists and the text parses, so a
                // bad date keeps DateTime.MinValue and throws no exception.
                if ((dateLastProductUpdateElement != null) && DateTimeParser2.TryParseQlm(ElementTextReader.ElementValue(dateLastProductUpdateElement), out lastProductUpdate))
                    dateLastProductUpdate = lastProductUpdate;

                // get the LastUpdateAffiliates
                XElement dateLastAffiliatesUpdateElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(49111), ResourceStringLookup.GetString(49150) });
                DateTime lastAffiliatesUpdate;
                // Same rule as the product update date: a missing element or unparsable text
                // leaves DateTime.MinValue.
                if ((dateLastAffiliatesUpdateElement != null) && DateTimeParser2.TryParseQlm(ElementTextReader.ElementValue(dateLastAffiliatesUpdateElement), out lastAffiliatesUpdate))
                    dateLastAffiliatesUpdate = lastAffiliatesUpdate;
            }

            // success
            bool isSuccess = !failedToParseResponse;
            // True only means the XML was parsed. Any element that is missing, or any date that
            // will not parse, is left at its default, and the method still reports success.
            return isSuccess;
        }

        /// <summary>
        /// Parses a response obtained using CheckProductInformation for the product details.
        /// </summary>
        /// <param name="response">Response, obtained using CheckProductInformation, containing the product details.</param>
        /// <param name="productID">This will be populated with the ID of the product on successful parsing the response.</param>
        /// <param name="majorVersion">This will be populated with the major version of the product on successful parsing the response.</param>
        /// <param name="minorVersion">This will be populated with the minor version of the product on successful parsing the response.</param>
        /// <param name="result">This will be populated with the success or failure text reported in the response.</param>
        /// <returns>True if the response is successful, otherwise false.</returns>
        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            // assume failure
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = String.Empty;

            // parse the response
            XElement rootElement = XmlDocumentParser.ParseXmlResponse(response);
            // A null root means the response could not be parsed as XML. That is the only case in
            // which this method returns false.
            bool failedToParseResponse = rootElement == null;
            if (!failedToParseResponse)
            {
                // get the ProductID
                XElement productIDElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(48373), ResourceStringLookup.GetString(48271) });
                int intProdID;
                // Non-numeric text is ignored, and the ID stays 0. That means a product ID of 0
                // cannot be told apart from a missing value.
                if ((productIDElement != null) && IntParser.TryParse(ElementTextReader.ElementValue(productIDElement), out intProdID))
                    productID = intProdID;

                // get the MajorVersion
                XElement majorVersionElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(48257), ResourceStringLookup.GetString(48276), ResourceStringLookup.GetString(48299) });
                int intMajVer;
                // The major version falls back to 0 when the element is missing or is not an
                // integer.
                if ((majorVersionElement != null) && IntParser.TryParse(ElementTextReader.ElementValue(majorVersionElement), out intMajVer))
                    majorVersion = intMajVer;

                // get the MinorVersion
                XElement minorVersionElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(48289), ResourceStringLookup.GetString(48220), ResourceStringLookup.GetString(48211) });
                int intMinVer;
                // The minor version falls back to 0 when the element is missing or is not an
                // integer.
                if ((minorVersionElement != null) && IntParser.TryParse(ElementTextReader.ElementValue(minorVersionElement), out intMinVer))
                    minorVersion = intMinVer;

                // get the Result
                XElement resultElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(48233), ResourceStringLookup.GetString(48230) });
                // The result text is read separately from the numeric fields, so it can be present
                // even when those fields are missing.
                if (resultElement != null)
                    result = ElementTextReader.ElementValue(resultElement);
            }

            // True only means the XML was parsed. Missing or non-numeric fields still give true,
            // with those outputs left at zero, so callers should check productID and result as
            // well.
            bool isSuccess = !failedToParseResponse;
            return isSuccess;
        }

        /// <summary>
        /// Parses a response obtained using DownloadOrganizationInfo for the organization details.
        /// </summary>
        /// <param name="response">Response, obtained using DownloadOrganizationInfo, containing the organization details.</param>
        /// <param name="orgInfo">This will be populated with the information parsed from OrganizationInfo element of the response.  Will be null on failure.</param>
        /// <param name="result">This will be populated with the success or failure text reported in the response.</param>
        /// <returns>True if the response is successful, otherwise false.</returns>
        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            // assume failure
            orgInfo = null;
            // orgInfo starts as null and is only assigned once the organization element is found.
            result = String.Empty;

            // parse the response
            XElement rootElement = XmlDocumentParser.ParseXmlResponse(response);
            bool failedToParseResponse = rootElement == null;
            if (!failedToParseResponse)
            {
                // get the organisation information
                XElement orgInfoElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(48569), ResourceStringLookup.GetString(48493) });
                // Without this element no organization object is created, and the fields below are
                // never read.
                if (orgInfoElement != null)
                {
                    // create the result
                    QlmOrganizationInfo orgInfoSh = Holder560.CreateOrganizationInfo();

                    // get the org id
                    XElement orgIDElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(48508), ResourceStringLookup.GetString(48397) });
                    int orgID;
                    // The ID is set only when the text parses as an integer. Otherwise the object
                    // keeps whatever default its factory gave it.
                    if ((orgIDElement != null) && IntParser.TryParse(ElementTextReader.ElementValue(orgIDElement), out orgID))
                        OrganizationIdSetter.SetOrganizationId(orgInfoSh, orgID);

                    // get the organisation's name
                    XElement orgNameElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(48386), ResourceStringLookup.GetString(48429) });
                    if (orgNameElement != null)
                        Holder548.SetOrganizationName(orgInfoSh, ElementTextReader.ElementValue(orgNameElement));

                    // get the organisation's address
                    XElement orgAddressElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(47077), ResourceStringLookup.GetString(47101) });
                    if (orgAddressElement != null)
                        AddressSetter.SetAddress(orgInfoSh, ElementTextReader.ElementValue(orgAddressElement));

                    // get the organisation's phone
                    XElement orgPhoneElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(47093), ResourceStringLookup.GetString(46980) });
                    int orgPhone;
                    // Phone is stored only when its text parses as an integer. Any other text
                    // leaves the field unset.
                    if ((orgPhoneElement != null) && IntParser.TryParse(ElementTextReader.ElementValue(orgPhoneElement), out orgPhone))
                        OrganizationPhoneSetter.SetPhone(orgInfoSh, orgPhone);

                    // get the organisation's email
                    XElement orgEmailElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(47013), ResourceStringLookup.GetString(46528) });
                    int orgEmail;
                    // Email is stored only when its text parses as an integer. Any other text
                    // leaves the field unset.
                    if ((orgEmailElement != null) && IntParser.TryParse(ElementTextReader.ElementValue(orgEmailElement), out orgEmail))
                        EmailSetter.SetEmail(orgInfoSh, orgEmail);

                    // get the organisation's fax
                    XElement orgFaxElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(46578), ResourceStringLookup.GetString(45996) });
                    // Fax is copied as plain text whenever the element exists.
                    if (orgFaxElement != null)
                        FaxSetter.SetFax(orgInfoSh, ElementTextReader.ElementValue(orgFaxElement));

                    // get the organisation's website
                    XElement orgWebsiteElement = ElementFinder.GetDescendantNode(orgInfoElement, new string[] { ResourceStringLookup.GetString(46014), ResourceStringLookup.GetString(45888) });
                    // Website is copied as plain text whenever the element exists.
                    if (orgWebsiteElement != null)
                        OrganizationWebsiteSetter.SetWebsite(orgInfoSh, ElementTextReader.ElementValue(orgWebsiteElement));

                    // set the result
                    orgInfo = orgInfoSh;
                }

                // get the Result
                XElement resultElement = ElementFinder.GetDescendantNode(rootElement, new string[] { ResourceStringLookup.GetString(45839), ResourceStringLookup.GetString(45189) });
                // The result element is searched from the root, not inside the organization
                // element, so the result text is filled in even when no organization data came
                // back.
                if (resultElement != null)
                    result = ElementTextReader.ElementValue(resultElement);
            }

            // True can come back with orgInfo still null when the organization element is missing,
            // so callers must check orgInfo for null even on success.
            bool isSuccess = !failedToParseResponse;
            return isSuccess;
        }

        /// <summary>
        /// Parses a response obtained using DownloadCompressedDataSet for the compressed data set.
        /// </summary>
        /// <param name="response">Response, obtained using DownloadCompressedDataSet, containing the compressed data set.</param>
        /// <param name="compressedDataSet">This will be populated with the compressed data set, as a byte[] array, parsed from the response.  Will be null on failure.</param>
        /// <param name="result">This will be populated with the success or failure text reported in the response.</param>
        /// <returns>True if the response is successful, otherwise false.</returns>
        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            // The success flag, the byte array and the result text all come from the shared
            // decoder, so this method adds no checks of its own and callers should read
            // compressedDataSet only when the returned value is true.
            return CompressedDataSetDecoder.RetrieveQlmxDataSetFromResponse(response, ResourceStringLookup.GetString(44064), out compressedDataSet, out result);
        }
        #endregion

        /// <summary>
        /// Creates an activation key for the given Enterprise Email and product information.
        /// </summary>
        /// <param name="instance">The QlmLicense instance (eg qlmLicense)</param>
        /// <param name="webServiceUrl">The URL for the QLM server (eg http://localhost/qlm/qlm_license.asmx)</param>
        /// <param name="eEmail">The Enterprise Email.</param>
        /// <param name="productId">The ID of the product for which the key is to be generated.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="features">An integer array of all required features (will be a blank array if none are required).</param>
        /// <param name="numSeats">Number of licensed seats - concurrent usages - (for also doing remote node-locked keys).</param>
        /// <param name="useMultipleActivationsKey">Whether to use multiple activations keys for this account.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="vendor">The QLM Vendor ID.</param>
        /// <param name="userData1">The user data column from the products table.</param>
        /// <param name="affiliateID">The Affiliate ID that is in case some special deals for in-app purchases</param>
        /// <returns>Activation key or error message.</returns>
        public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            // The feature array is replaced by an empty array when null, so the web method always
            // receives a features argument. Each name and value pair goes out in the order listed,
            // and that order is what the server call is built from.
            return WebServiceCaller.CallWebMethod(instance, webServiceUrl, ResourceStringLookup.GetString(44532), new (string, object)[]
            {
                (ResourceStringLookup.GetString(44437), eEmail),
                (ResourceStringLookup.GetString(44367), productId),
                (ResourceStringLookup.GetString(44353), majorVersion),
                (ResourceStringLookup.GetString(44372), minorVersion),
                (ResourceStringLookup.GetString(44395), features ?? new int[0]),
                (ResourceStringLookup.GetString(44386), numSeats),
                (ResourceStringLookup.GetString(44405), useMultipleActivationsKey),
                (ResourceStringLookup.GetString(44319), qlmVersion),
                (ResourceStringLookup.GetString(44304), vendor),
                (ResourceStringLookup.GetString(44329), userData1),
                (ResourceStringLookup.GetString(44323), affiliateID)
            });
        }

        /// <summary>
        /// Creates an activation key for the given Enterprise Email and product information.
        /// </summary>
        /// <param name="instance">The QlmLicense instance (eg qlmLicense)</param>
        /// <param name="webServiceUrl">The URL for the QLM server (eg http://localhost/qlm/qlm_license.asmx)</param>
        /// <param name="eEmail">The Enterprise Email.</param>
        /// <param name="productId">The ID of the product for which the key is to be generated.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="features">An integer array of all required features (will be a blank array if none are required).</param>
        /// <param name="numSeats">Number of licensed seats - concurrent usages - (for also doing remote node-locked keys).</param>
        /// <param name="useMultipleActivationsKey">Whether to use multiple activations keys for this account.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="vendor">The QLM Vendor ID.</param>
        /// <param name="userData1">The user data column from the products table.</param>
        /// <param name="affiliateID">The Affiliate ID that is in case some special deals for in-app purchases</param>
        /// <param name="expiryDate">The expiry date (optional).</param>
        /// <param name="expiryDuration">Time-based license expires after specified number of days (optional).</param>
        /// <returns>Activation key or error message.</returns>
        public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            // Null features become an empty int array, as in CreateActivationKey. The expiry date
            // and duration are passed exactly as given, so a caller who wants no expiry must pick
            // values the server reads that way.
            return WebServiceCaller.CallWebMethod(instance, webServiceUrl, ResourceStringLookup.GetString(44343), new (string, object)[]
            {
                (ResourceStringLookup.GetString(43729), eEmail),
                (ResourceStringLookup.GetString(43758), productId),
                (ResourceStringLookup.GetString(43744), majorVersion),
                (ResourceStringLookup.GetString(43767), minorVersion),
                (ResourceStringLookup.GetString(43658), features ?? new int[0]),
                (ResourceStringLookup.GetString(43677), numSeats),
                (ResourceStringLookup.GetString(43668), useMultipleActivationsKey),
                (ResourceStringLookup.GetString(43592), qlmVersion),
                (ResourceStringLookup.GetString(43613), vendor),
                (ResourceStringLookup.GetString(43610), userData1),
                (ResourceStringLookup.GetString(43628), affiliateID),
                (ResourceStringLookup.GetString(43546), expiryDate),
                (ResourceStringLookup.GetString(43567), expiryDuration)
            });
        }

        /// <summary>
        /// Creates an activation key for the given Enterprise Email and product information.
        /// </summary>
        /// <param name="instance">The QlmLicense instance (eg qlmLicense)</param>
        /// <param name="webServiceUrl">The URL for the QLM server (eg http://localhost/qlm/qlm_license.asmx)</param>
        /// <param name="eEmail">The Enterprise Email.</param>
        /// <param name="productId">The ID of the product for which the key is to be generated.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="features">An string containing all required features (will be a blank string if none are required).</param>
        /// <param name="numSeats">Number of licensed seats - concurrent usages - (for also doing remote node-locked keys).</param>
        /// <param name="useMultipleActivationsKey">Whether to use multiple activations keys for this account.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="vendor">The QLM Vendor ID.</param>
        /// <param name="userData1">The user data column from the products table.</param>
        /// <param name="affiliateID">The Affiliate ID that is in case some special deals for in-app purchases</param>
        /// <param name="expiryDate">The expiry date (optional).</param>
        /// <param name="expiryDuration">Time-based license expires after specified number of days (optional).</param>
        /// <returns>Activation key or error message.</returns>
        public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            // Features here is a string and is passed through unchanged. A null string is not
            // swapped for an empty one, unlike the array overloads.
            return WebServiceCaller.CallWebMethod(instance, webServiceUrl, ResourceStringLookup.GetString(43995), new (string, object)[]
            {
                (ResourceStringLookup.GetString(43810), eEmail),
                (ResourceStringLookup.GetString(43835), productId),
                (ResourceStringLookup.GetString(43213), majorVersion),
                (ResourceStringLookup.GetString(43200), minorVersion),
                (ResourceStringLookup.GetString(43248), features),
                (ResourceStringLookup.GetString(43147), numSeats),
                (ResourceStringLookup.GetString(43138), useMultipleActivationsKey),
                (ResourceStringLookup.GetString(43172), qlmVersion),
                (ResourceStringLookup.GetString(43193), vendor),
                (ResourceStringLookup.GetString(43190), userData1),
                (ResourceStringLookup.GetString(43080), affiliateID),
                (ResourceStringLookup.GetString(43100), expiryDate),
                (ResourceStringLookup.GetString(43115), expiryDuration)
            });
        }

        /// <summary>
        /// Creates an activation key for the given Enterprise Email, product information and required number of keys.
        /// </summary>
        /// <param name="instance">The QlmLicense instance (eg qlmLicense)</param>
        /// <param name="webServiceUrl">The URL for the QLM server (eg http://localhost/qlm/qlm_license.asmx)</param>
        /// <param name="eEmail">The Enterprise Email.</param>
        /// <param name="productId">The ID of the product for which the key is to be generated.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="features">An string containing all required features (will be a blank string if none are required).</param>
        /// <param name="numKeysToCreate">The number of product keys to create.</param>
        /// <param name="numSeats">Number of licensed seats - concurrent usages - (for also doing remote node-locked keys).</param>
        /// <param name="numFloatingSeats">Number of floating seats (unless applicable this has to be 0).</param>
        /// <param name="useMultipleActivationsKey">Whether to use multiple activations keys for this account.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="vendor">The QLM Vendor ID.</param>
        /// <param name="userData1">The user data column from the products table.</param>
        /// <param name="affiliateID">The Affiliate ID that is in case some special deals for in-app purchases</param>
        /// <param name="expiryDate">The expiry date (optional).</param>
        /// <param name="expiryDuration">Time-based license expires after specified number of days (optional).</param>
        /// <param name="maintenance">True if maintenance is enabled, otherwise false.</param>
        /// <param name="generic">Whether Generic Activation is to be used (designed for downloaded software without EULAs).</param>
        /// <returns>Activation key or error message.</returns>
        public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail,
                                        int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, 
                                        int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                        string qlmVersion, string vendor, string userData1, string affiliateID, 
                                        DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            // The number of keys and the floating seat count are sent as given, with no range
            // check, so zero or negative counts reach the server as they are. The maintenance and
            // generic flags are sent as plain booleans.
            return WebServiceCaller.CallWebMethod(instance, webServiceUrl, ResourceStringLookup.GetString(43009), new (string, object)[]
            {
                (ResourceStringLookup.GetString(43067), eEmail),
                (ResourceStringLookup.GetString(43392), productId),
                (ResourceStringLookup.GetString(43436), majorVersion),
                (ResourceStringLookup.GetString(43427), minorVersion),
                (ResourceStringLookup.GetString(43446), features),
                (ResourceStringLookup.GetString(43337), numKeysToCreate),
                (ResourceStringLookup.GetString(43353), numSeats),
                (ResourceStringLookup.GetString(43360), numFloatingSeats),
                (ResourceStringLookup.GetString(43379), useMultipleActivationsKey),
                (ResourceStringLookup.GetString(43311), qlmVersion),
                (ResourceStringLookup.GetString(42699), vendor),
                (ResourceStringLookup.GetString(42636), userData1),
                (ResourceStringLookup.GetString(42630), affiliateID),
                (ResourceStringLookup.GetString(42671), expiryDate),
                (ResourceStringLookup.GetString(42656), expiryDuration),
                (ResourceStringLookup.GetString(42673), maintenance),
                (ResourceStringLookup.GetString(42565), generic)
            });
        }
        /// <summary>
        /// Creates an activation key for the given Enterprise Email, product information and required number of keys.
        /// </summary>
        /// <param name="instance">The QlmLicense instance (eg qlmLicense)</param>
        /// <param name="webServiceUrl">The URL for the QLM server (eg http://localhost/qlm/qlm_license.asmx)</param>
        /// <param name="eEmail">The Enterprise Email.</param>
        /// <param name="productId">The ID of the product for which the key is to be generated.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="features">An string containing all required features (will be a blank string if none are required).</param>
        /// <param name="numKeysToCreate">The number of product keys to create.</param>
        /// <param name="numSeats">Number of licensed seats - concurrent usages - (for also doing remote node-locked keys).</param>
        /// <param name="numFloatingSeats">Number of floating seats (unless applicable this has to be 0).</param>
        /// <param name="useMultipleActivationsKey">Whether to use multiple activations keys for this account.</param>
        /// <param name="qlmVersion">The QLM version number.</param>
        /// <param name="vendor">The QLM Vendor ID.</param>
        /// <param name="userData1">The user data column from the products table.</param>
        /// <param name="affiliateID">The Affiliate ID that is in case some special deals for in-app purchases</param>
        /// <param name="expiryDate">The expiry date (optional).</param>
        /// <param name="expiryDuration">Time-based license expires after specified number of days (optional).</param>
        /// <param name="maintenance">True if maintenance is enabled, otherwise false.</param>
        /// <param name="generic">Whether Generic Activation is to be used (designed for downloaded software without EULAs).</param>
        /// <param name="licenseModel">Whether this is a (1) floating or (2) cloud named-user license.</param>
        /// <returns>Activation key or error message.</returns>
        public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail,
                                        int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate,
                                        int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                        string qlmVersion, string vendor, string userData1, string affiliateID,
                                        DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            // The license model integer is sent without being checked against the values listed in
            // its parameter comment. Any out-of-range number is left for the server to accept or
            // reject.
            return WebServiceCaller.CallWebMethod(instance, webServiceUrl, ResourceStringLookup.GetString(42615), new (string, object)[]
            {
                (ResourceStringLookup.GetString(42949), eEmail),
                (ResourceStringLookup.GetString(42946), productId),
                (ResourceStringLookup.GetString(42964), majorVersion),
                (ResourceStringLookup.GetString(42987), minorVersion),
                (ResourceStringLookup.GetString(43006), features),
                (ResourceStringLookup.GetString(42993), numKeysToCreate),
                (ResourceStringLookup.GetString(42881), numSeats),
                (ResourceStringLookup.GetString(42904), numFloatingSeats),
                (ResourceStringLookup.GetString(42923), useMultipleActivationsKey),
                (ResourceStringLookup.GetString(42829), qlmVersion),
                (ResourceStringLookup.GetString(42801), vendor),
                (ResourceStringLookup.GetString(42190), userData1),
                (ResourceStringLookup.GetString(42176), affiliateID),
                (ResourceStringLookup.GetString(42196), expiryDate),
                (ResourceStringLookup.GetString(42217), expiryDuration),
                (ResourceStringLookup.GetString(42238), maintenance),
                (ResourceStringLookup.GetString(42226), generic),
                (ResourceStringLookup.GetString(42159), licenseModel)
            });
        }
    }
}
