/*
 * Parses XML replies from the license web service and sends activation key creation requests to
 * it. Every parser sets its out parameters to defaults and gets a root element from
 * ToResponseRoot. It returns false only when that root is null, and otherwise returns true. Each
 * wanted value is looked up with FindResponseElement, given the spellings to accept, such as a
 * PascalCase and a camelCase form. The key creation methods extend QlmLicense: each builds an
 * ordered array of name/value pairs and hands it, with an endpoint path, to PostWebService. No
 * state is shared between calls, since the class has no fields here.
 */
using System;
using System.Xml.Linq;

using QlmWebService.Model;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Old API
        
        /// <summary>
        /// Reads a base64 payload and a result string from one reply. A true return only means the
        /// reply had a root; bytes may still be null. elementName must be non-null and non-empty,
        /// because its first character is read to build the capitalised spelling, for example
        /// "licenseData" also becomes "LicenseData".
        /// </summary>
        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
			// Defaults are set first so every early return still leaves both out values defined:
			// bytes null and result empty.
			bytes = null;
            result = string.Empty;

            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;

            // The candidate list also holds "Result" and "result". So when neither spelling of
            // elementName is found, a result element can be picked and its text decoded as base64
            // instead.
            XElement tmp = FindResponseElement(root, new[] { elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "Result", "result" });
            if (tmp != null && !string.IsNullOrEmpty(tmp.Value))
            {
                try
                {
                    // A value that is not valid base64 makes FromBase64String throw; the empty
                    // catch swallows it, leaving bytes null while the method still returns true.
                    bytes = Convert.FromBase64String(tmp.Value);
                }
                catch
                {
                }
            }

            // The result text is looked up again on its own, independent of whether the payload
            // was found or decoded.
            tmp = FindResponseElement(root, new[] { "result", "Result" });
            if (tmp != null)
            {
                result = tmp.Value; 
            }

            return true;
        }

        #endregion Old API

        #region ParseResponse

        /// <summary>
        /// Collects the text of nested string elements under elementName into a StringCollection,
        /// plus the reply's result text. As in ParseBytesResponse_Old, elementName must be
        /// non-empty, since its first character is capitalised to form the second spelling.
        /// </summary>
        public static bool ParseStringCollectionResponse(string response, string elementName, out System.Collections.Specialized.StringCollection collection, out string result)
        {
            // The collection is created before any check, so callers get an empty collection
            // rather than null even when false is returned.
            collection = new System.Collections.Specialized.StringCollection();
            result = string.Empty;

            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;

            XElement tmp = FindResponseElement(root, new[] { elementName, char.ToUpper(elementName[0]) + elementName.Substring(1) });
            if (tmp != null)
            {
                // Iterate over all <string>...</string> elements.
                foreach (XElement xeString in tmp.Descendants("string"))
                {
                    // Descendants searches at any depth in document order, and the name "string"
                    // has no namespace, so only un-namespaced string elements are added. Duplicate
                    // values are kept.
                    collection.Add(xeString.Value);
                }
            }

            // Unlike the payload lookup, this list holds only the two result spellings, so the
            // collection element is never mistaken for the result.
            tmp = FindResponseElement(root, new[] { "Result", "result" });
            if (tmp != null)
            {
                result = tmp.Value;                
            }

            return true;
        }

        /// <summary>
        /// Reads the database version and two update timestamps from a server info reply. Each
        /// field is optional: a missing element leaves its default in place.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            // DateTime.MinValue is the value callers see when a date element is missing or its
            // text cannot be parsed.
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;

            XElement tmp = FindResponseElement(root, new[] { "DatabaseVersion", "databaseVersion" });
            if (tmp != null)
            {
                dbVersion = tmp.Value;
            }

            tmp = FindResponseElement(root, new[] { "DateLastProductUpdate", "dateLastProductUpdate" });
            // DateTime.TryParse uses the current culture and does not throw, so text it cannot
            // read just leaves the MinValue default.
            if (tmp != null && DateTime.TryParse(tmp.Value, out DateTime dateLastUpdateTmp))
            {
                dateLastProductUpdate = dateLastUpdateTmp;
            }

            tmp = FindResponseElement(root, new[] { "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate" });
            if (tmp != null && DateTime.TryParse(tmp.Value, out DateTime dateLastAffiliatesUpdateTmp))
            {
                dateLastAffiliatesUpdate = dateLastAffiliatesUpdateTmp;
            }

            return true;
        }

        /// <summary>
        /// Same as ParseServerInfoResponse but also reads the product version string; the order of
        /// the lookups does not matter, as each one starts again from the root.
        /// </summary>
        public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;

            XElement tmp = FindResponseElement(root, new[] { "DatabaseVersion", "databaseVersion" });
            if (tmp != null)
            {
                dbVersion = tmp.Value;
            }

            // A missing product version leaves the empty string rather than null.
            tmp = FindResponseElement(root, new[] { "ProductVersion", "productVersion" });
            if (tmp != null)
            {
                productVersion = tmp.Value;
            }

            tmp = FindResponseElement(root, new[] { "DateLastProductUpdate", "dateLastProductUpdate" });
            if (tmp != null && DateTime.TryParse(tmp.Value, out DateTime dateLastUpdateTmp))
            {
                dateLastProductUpdate = dateLastUpdateTmp;
            }

            tmp = FindResponseElement(root, new[] { "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate" });
            if (tmp != null && DateTime.TryParse(tmp.Value, out DateTime dateLastAffiliatesUpdateTmp))
            {
                dateLastAffiliatesUpdate = dateLastAffiliatesUpdateTmp;
            }

            return true;
        }

        /// <summary>
        /// Reads the product ID and major and minor version numbers, plus the result text. Any
        /// value that is missing or not an integer stays 0, for example "42" gives 42 while "4.2"
        /// fails int.TryParse and leaves 0.
        /// </summary>
        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;

            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;

            // When the reply wraps the fields in a ProductInfo element, each field is searched
            // inside that wrapper. Otherwise the fields are searched from the root.
            XElement info = FindResponseElement(root, new[] { "ProductInfo", "productInfo" }) ?? root;
            XElement tmp = FindResponseElement(info, new[] { "ProductID", "productID" });
            // int.TryParse rejects text outside the Int32 range or with non-digit characters, so
            // such values silently stay 0 instead of throwing.
            if (tmp != null && int.TryParse(tmp.Value, out int productIDTmp))
            {
                productID = productIDTmp;
            }

            // Major and minor versions are searched in the same scope as the product ID.
            tmp = FindResponseElement(info, new[] { "MajorVersion", "majorVersion" });
            if (tmp != null && int.TryParse(tmp.Value, out int majorVersionTmp))
            {
                majorVersion = majorVersionTmp;
            }

            tmp = FindResponseElement(info, new[] { "MinorVersion", "minorVersion" });
            if (tmp != null && int.TryParse(tmp.Value, out int minorVersionTmp))
            {
                minorVersion = minorVersionTmp;
            }

            // The result is looked up from the root, not from the ProductInfo wrapper, so a result
            // element sitting beside the wrapper is still found.
            tmp = FindResponseElement(root, new[] { "Result", "result" });
            if (tmp != null)
            {
                result = tmp.Value;
            }
            return true;
        }

        #endregion ParseResponse

        #region ParseOrganizationResponse

        /// <summary>
        /// Builds a QlmOrganizationInfo from an OrganizationInfo element and reads the result text.
        /// orgInfo stays null when that element is missing, even though the method still returns
        /// true.
        /// </summary>
        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            orgInfo = null;
            result = string.Empty;

            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;

            // All organization fields are looked up inside this element only, so fields sitting
            // directly under the root are ignored.
            XElement tmpInfo = FindResponseElement(root, new[] { "OrganizationInfo", "organizationInfo" });
            if (tmpInfo != null)
            {
                // Properties whose element is missing or whose integer text does not parse keep
                // whatever QlmOrganizationInfo sets when it is constructed.
                QlmOrganizationInfo tmpOrgInfo = new QlmOrganizationInfo();
                XElement tmp;

                tmp = FindResponseElement(tmpInfo, new[] { "OrganizationID", "organizationID" });
                if (tmp != null && int.TryParse(tmp.Value, out int organizationID))
                {
                    tmpOrgInfo.OrganizationID = organizationID;
                }

                tmp = FindResponseElement(tmpInfo, new[] { "OrganizationName", "organizationName" });
                if (tmp != null)
                {
                    tmpOrgInfo.OrganizationName = tmp.Value;
                }

                tmp = FindResponseElement(tmpInfo, new[] { "Domains", "domains" });
                if (tmp != null)
                {
                    tmpOrgInfo.Domains = tmp.Value;
                }

                tmp = FindResponseElement(tmpInfo, new[] { "PrimaryContactID", "primaryContactID" });
                if (tmp != null && int.TryParse(tmp.Value, out int primaryContactID))
                {
                    tmpOrgInfo.PrimaryContactID = primaryContactID;
                }

                tmp = FindResponseElement(tmpInfo, new[] { "SecondaryContactID", "secondaryContactID" });
                if (tmp != null && int.TryParse(tmp.Value, out int secondaryContactID))
                {
                    tmpOrgInfo.SecondaryContactID = secondaryContactID;
                }

                tmp = FindResponseElement(tmpInfo, new[] { "OrganizationNotes", "organizationNotes" });
                if (tmp != null)
                {
                    tmpOrgInfo.OrganizationNotes = tmp.Value;
                }

                tmp = FindResponseElement(tmpInfo, new[] { "UserGroupID", "userGroupID" });
                // UserGroupID is copied as raw text with no integer parsing, unlike the other ID
                // fields.
                if (tmp != null)
                {
                    tmpOrgInfo.UserGroupID = tmp.Value;
                }

                // The object is assigned only after every field has been read, so callers see
                // either null or a fully populated instance.
                orgInfo = tmpOrgInfo;
            }

            // Read from the root regardless of whether organization info was present, so a reply
            // carrying only a result still fills result.
            XElement tmpString = FindResponseElement(root, new[] { "result", "Result" });
            if (tmpString != null)
            {
                result = tmpString.Value;
            }

            return true;
        }

        #endregion ParseOrganizationResponse

        #region ParseCompressedDataSetResponse

        /// <summary>
        /// Passes "xmlData" as the element name to ParseBytesResponse and returns its outcome and
        /// out values unchanged.
        /// </summary>
        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            return ParseBytesResponse(response, "xmlData", out compressedDataSet, out result);
        }

        #endregion ParseCompressedDataSetResponse

        #region CreateActivationKey

        /// <summary>
        /// Asks the service to create an activation key via the "/CreateActivationKey" endpoint and
        /// returns whatever string PostWebService gives back.
        /// </summary>
        public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion,
            int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            string queryString = "/CreateActivationKey";

            (string, object)[] args =
            {
                    ("eEmail", eEmail),
                    ("productID", productId),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("features", features != null ? features : new int[] { }),
                    ("numSeats", numSeats),
                    ("useMultipleActivationsKey", useMultipleActivationsKey),
                    ("qlmVersion", qlmVersion),
                    ("vendor", vendor),
                    ("userData1", userData1),
                    ("affiliateID", affiliateID)
                };

            // The names in each pair are handed to PostWebService together with the values, so
            // changing a name string changes what the endpoint receives.
            return PostWebService(instance, webServiceUrl, queryString, args);
        }

        /// <summary>
        /// Posts to the same "/CreateActivationKey" endpoint as CreateActivationKey, with the same
        /// arguments followed by expiryDate and expiryDuration.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion,
            int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID,
            DateTime expiryDate, int expiryDuration)
        {
            // Both expiry values are always included, so there is no way here to leave them out of
            // the request.
            string queryString = "/CreateActivationKey";

            (string, object)[] args =
            {
                    ("eEmail", eEmail),
                    ("productID", productId),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("features", features != null ? features : new int[] { }),
                    ("numSeats", numSeats),
                    ("useMultipleActivationsKey", useMultipleActivationsKey),
                    ("qlmVersion", qlmVersion),
                    ("vendor", vendor),
                    ("userData1", userData1),
                    ("affiliateID", affiliateID),
                    ("expiryDate", expiryDate),
                    ("expiryDuration", expiryDuration)
                };

            return PostWebService(instance, webServiceUrl, queryString, args);
        }

        /// <summary>
        /// Posts to "/CreateActivationKeyExFloating" with the same argument names as
        /// CreateActivationKeyWithExpiryDate. Here features is a string and is passed as given, so
        /// a null features is not replaced with an empty value as the int[] versions do.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion,
            int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID,
            DateTime expiryDate, int expiryDuration)
        {
            string queryString = "/CreateActivationKeyExFloating";

            (string, object)[] args =
            {
                    ("eEmail", eEmail),
                    ("productID", productId),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("features", features),
                    ("numSeats", numSeats),
                    ("useMultipleActivationsKey", useMultipleActivationsKey),
                    ("qlmVersion", qlmVersion),
                    ("vendor", vendor),
                    ("userData1", userData1),
                    ("affiliateID", affiliateID),
                    ("expiryDate", expiryDate),
                    ("expiryDuration", expiryDuration)
                };

            return PostWebService(instance, webServiceUrl, queryString, args);
        }

        /// <summary>
        /// Posts to "/CreateActivationKeyEx" and, compared with
        /// CreateActivationKeyWithExpiryDateEx2, adds numKeysToCreate, numFloatingSeats,
        /// maintenance and generic.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion,
            int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion,
            string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            // The endpoint differs from the one used by CreateActivationKeyWithExpiryDateEx2, so
            // the two methods are not interchangeable even though their argument lists overlap.
            string queryString = "/CreateActivationKeyEx";

            (string, object)[] args =
            {
                    ("eEmail", eEmail),
                    ("productID", productId),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("features", features),
                    ("numKeysToCreate", numKeysToCreate),
                    ("numSeats", numSeats),
                    ("numFloatingSeats", numFloatingSeats),
                    ("useMultipleActivationsKey", useMultipleActivationsKey),
                    ("qlmVersion", qlmVersion),
                    ("vendor", vendor),
                    ("userData1", userData1),
                    ("affiliateID", affiliateID),
                    ("expiryDate", expiryDate),
                    ("expiryDuration", expiryDuration),
                    ("maintenance", maintenance),
                    ("generic", generic)
                };

            return PostWebService(instance, webServiceUrl, queryString, args);
        }

        /// <summary>
        /// Sends the same arguments as CreateActivationKeyWithExpiryDateEx3 with licenseModel
        /// appended, to the "/CreateActivationKeyEx2" endpoint.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion,
            int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion,
            string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            // The endpoint suffix does not follow the method name: this Ex4 method posts to the
            // Ex2 path.
            string queryString = "/CreateActivationKeyEx2";

            (string, object)[] args =
            {
                    ("eEmail", eEmail),
                    ("productID", productId),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("features", features),
                    ("numKeysToCreate", numKeysToCreate),
                    ("numSeats", numSeats),
                    ("numFloatingSeats", numFloatingSeats),
                    ("useMultipleActivationsKey", useMultipleActivationsKey),
                    ("qlmVersion", qlmVersion),
                    ("vendor", vendor),
                    ("userData1", userData1),
                    ("affiliateID", affiliateID),
                    ("expiryDate", expiryDate),
                    ("expiryDuration", expiryDuration),
                    ("maintenance", maintenance),
                    ("generic", generic),
                    ("licenseModel", licenseModel)
                };

            return PostWebService(instance, webServiceUrl, queryString, args);
        }

        /// <summary>
        /// Sends the email and a whole QlmArguments object as just two named arguments to
        /// "/CreateActivationKeyFromArgs", instead of listing each key setting separately.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            string queryString = "/CreateActivationKeyFromArgs";

            (string, object)[] iArgs =
            {
                    ("eEmail", eEmail),
                    ("args", args)
                };

            // The QlmArguments instance is passed as one value, so how its settings reach the
            // server depends on how PostWebService handles that object.
            return PostWebService(instance, webServiceUrl, queryString, iArgs);
        }

        #endregion CreateActivationKey

    }
}
