/*
 * Reads license web service replies into out parameters and builds the named-parameter calls that
 * ask the service to create activation keys. Each Parse method first turns the raw response text
 * into an XElement with ReadWebServiceResponse, then asks Organizacion_Contadores for each field
 * by one or more names and copies only the values that exist and parse. The activation key methods
 * pack their arguments into name/value tuples and hand them, with a method name string, to
 * CallWebService on the QlmLicense instance, returning its string reply unchanged. The class is
 * static and partial and keeps no fields of its own, so its methods need no call order.
 */
using GarmeFen.Diagnosis;
using System;
using System.Collections.Concurrent;
using System.Xml.Linq;
using GarmeFen.Telemetria;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {

        public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion,
            out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            // Every out parameter gets a default before any parsing, because C# requires out
            // values on the early false return too; callers see empty strings and
            // DateTime.MinValue for anything the reply lacks.
            dbVersion = string.Empty;
            productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            // A null element is the only case that makes this method return false; missing or bad
            // fields further down never do.
            XElement result = ReadWebServiceResponse(response);
            if (result == null)
                return false;

            // Each lookup passes a root element plus one or more names, and the result is
            // null-checked before its Value is read, so an absent node simply keeps the default.
            var dbVersionElement = Organizacion_Contadores(result, "dbversion", "nodeDbVersion");
            if (dbVersionElement != null)
                dbVersion = dbVersionElement.Value;

            var productVersionElement = Organizacion_Contadores(result, "ProductVersion", "nodeProductVersion");
            if (productVersionElement != null)
                productVersion = productVersionElement.Value;

            DateTime dateLastProductUpdateValue;
            var dateLastProductUpdateElement = Organizacion_Contadores(result, "X-DateLastProductUpdate", "nodeDateLastProductUpdate");
            // DateTime.TryParse uses the current culture; text such as "not a date" fails, leaves
            // dateLastProductUpdate at MinValue, and the method still returns true.
            if (dateLastProductUpdateElement != null && DateTime.TryParse(dateLastProductUpdateElement.Value, out dateLastProductUpdateValue))
                dateLastProductUpdate = dateLastProductUpdateValue;

            DateTime dateLastAffiliatesUpdateValue;
            var dateLastAffiliatesUpdateElement = Organizacion_Contadores(result, "X-DateLastAffiliatesUpdate", "nodeDateLastAffiliatesUpdate");
            if (dateLastAffiliatesUpdateElement != null && DateTime.TryParse(dateLastAffiliatesUpdateElement.Value, out dateLastAffiliatesUpdateValue))
                dateLastAffiliatesUpdate = dateLastAffiliatesUpdateValue;

            // True here means the reply was read, not that any of the four values was found.
            return true;
        }


        /// <summary>
        /// Reads product ID, major and minor version and a result string from a reply, using the
        /// same defaults-then-overwrite pattern as the server info parser.
        /// </summary>
        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion,
            out int minorVersion, out string result)
        {
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;

            XElement root = ReadWebServiceResponse(response);
            if (root == null)
                return false;

            int productIDvalue;
            var productIdElement = Organizacion_Contadores(root, "ProductID", "nodeProductId");
            // A value that isn't an integer, such as "abc", or one that overflows int, such as
            // "3000000000", fails int.TryParse and leaves productID at 0.
            if (productIdElement != null && int.TryParse(productIdElement.Value, out productIDvalue))
                productID = productIDvalue;

            int majorVersionValue;
            // Major and minor version share the first two lookup names and differ only in the
            // last, so changing "ProductVersion" or "nodeProductVersion" affects both.
            var majorVersionElement = Organizacion_Contadores(root, "ProductVersion", "nodeProductVersion", "nodeMajorVersion");
            if (majorVersionElement != null && int.TryParse(majorVersionElement.Value, out majorVersionValue))
                majorVersion = majorVersionValue;

            int minorVersionValue;
            var minorVersionElement = Organizacion_Contadores(root, "ProductVersion", "nodeProductVersion", "nodeMinorVersion");
            if (minorVersionElement != null && int.TryParse(minorVersionElement.Value, out minorVersionValue))
                minorVersion = minorVersionValue;

            // The result string is looked up by "nodeReturnValue" then "Result", a different name
            // order from the organization parser's result lookup.
            var resultElement = Organizacion_Contadores(root, "nodeReturnValue", "Result");
            if (resultElement != null)
                result = resultElement.Value;

            return true;
        }

        /// <summary>
        /// Builds a QlmOrganizationInfo from the organization node of a reply and also reads a
        /// result string from the reply's content element.
        /// </summary>
        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            orgInfo = null;
            result = string.Empty;
            // retVal is never changed below, so once the response is read the method returns true
            // whether or not an organization was found.
            bool retVal = true;
            XElement contentElement = ReadWebServiceResponse(response);
            if (contentElement == null)
                return false;

            // When there is no organization node, orgInfo stays null while the method still
            // returns true, so callers must check orgInfo itself.
            XElement contentOrganizationElement = Organizacion_Contadores(contentElement, "nodeOrganization");
            if (contentOrganizationElement != null)
            {
                var organization = new QlmOrganizationInfo();
                var idElement = Organizacion_Contadores(contentOrganizationElement, "Id");
                if (idElement != null)
                {
                    int id;
                    // An Id that doesn't parse as int, for example "12a", is skipped and
                    // organization.Id keeps whatever value a new QlmOrganizationInfo has.
                    if (int.TryParse(idElement.Value, out id))
                        organization.Id = id;
                }
                var nameElement = Organizacion_Contadores(contentOrganizationElement, "nodeName");
                if (nameElement != null)
                    organization.Name = nameElement.Value;

                var domainElement = Organizacion_Contadores(contentOrganizationElement, "nodeDomain");
                if (domainElement != null)
                    organization.Domain = domainElement.Value;

                var addressElement = Organizacion_Contadores(contentOrganizationElement, "nodeAddress");
                if (addressElement != null)
                    organization.Address = addressElement.Value;

                // Same int.TryParse rule as Id: a non-numeric or overflowing MaxPerProduct leaves
                // that property unset.
                var maxPerProductElement = Organizacion_Contadores(contentOrganizationElement, "nodeMaxPerProduct");
                if (maxPerProductElement != null)
                {
                    int maxPerProduct;
                    if (int.TryParse(maxPerProductElement.Value, out maxPerProduct))
                        organization.MaxPerProduct = maxPerProduct;
                }

                var zipElement = Organizacion_Contadores(contentOrganizationElement, "nodeZIP");
                if (zipElement != null)
                    organization.ZIP = zipElement.Value;

                var cityElement = Organizacion_Contadores(contentOrganizationElement, "nodeCity");
                if (cityElement != null)
                    organization.City = cityElement.Value;

                var countryElement = Organizacion_Contadores(contentOrganizationElement, "nodeCountry");
                if (countryElement != null)
                    organization.Country = countryElement.Value;

                var regionElement = Organizacion_Contadores(contentOrganizationElement, "nodeRegion");
                if (regionElement != null)
                    organization.Region = regionElement.Value;

                // orgInfo is assigned only after every field has been copied, so callers never see
                // a half-filled object through the out parameter.
                orgInfo = organization;
            }

            // The result is read from the content element, not the organization element, so it is
            // filled even when no organization node exists.
            var resultElement = Organizacion_Contadores(contentElement, "nodeXml", "nodeReturnValue");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return retVal;
        }

        /// <summary>
        /// All parsing is delegated to WebServicePRViewModel.ReadReturnValue, with "nodeDataSet" as
        /// the node name, so its return value and both out values come from that call.
        /// </summary>
        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            return WebServicePRViewModel.ReadReturnValue(response, "nodeDataSet", out compressedDataSet, out result);
        }

        /// <summary>
        /// Sends a "CreateActivationKey" request built from the arguments and returns the service's
        /// raw string reply; features here is an int array, unlike the Ex2 and later methods.
        /// </summary>
        public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            string method = "CreateActivationKey";
            // The name strings in these tuples are what reach CallWebService, so renaming a C#
            // parameter does not change the request but editing a string does; a null features
            // array is replaced by an empty one so the call never gets a null array.
            var parameters = new (string name, Object value)[]
            {
                    ("eEmail", eEmail),
                    ("productID", productId),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("features", features ?? new int[0]),
                    ("numSeats", numSeats),
                    ("useMultipleActivationsKey", useMultipleActivationsKey),
                    ("qlmVersion", qlmVersion),
                    ("vendor", vendor),
                    ("userData1", userData1),
                    ("affiliateID", affiliateID)};
            string result = instance.CallWebService(webServiceUrl, method, parameters);
            return result;
        }

        /// <summary>
        /// Same request as CreateActivationKey under the method name
        /// "CreateActivationKeyWithExpiryDate", with expiryDate and expiryDuration appended after
        /// affiliateID.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            string method = "CreateActivationKeyWithExpiryDate";
            var parameters = new (string name, Object value)[] { ("eEmail", eEmail), ("productID", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("features", features ?? new int[0]), ("numSeats", numSeats), ("useMultipleActivationsKey", useMultipleActivationsKey), ("qlmVersion", qlmVersion), ("vendor", vendor), ("userData1", userData1), ("affiliateID", affiliateID), ("expiryDate", expiryDate), ("expiryDuration", expiryDuration) };
            string result = instance.CallWebService(webServiceUrl, method, parameters);
            return result;
        }


        /// <summary>
        /// Takes features as a string rather than an int array and passes it unchanged, with no
        /// null replacement, under the method name "CreateActivationKeyWithExpiryDateEx2".
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            var res = instance.CallWebService(webServiceUrl, "CreateActivationKeyWithExpiryDateEx2",
                new (string name, Object value)[]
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
                });

            return res;
        }

        /// <summary>
        /// Extends the Ex2 request with numKeysToCreate and numFloatingSeats around numSeats, and
        /// maintenance and generic at the end, under "CreateActivationKeyWithExpiryDateEx3".
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            var res = instance.CallWebService(webServiceUrl, "CreateActivationKeyWithExpiryDateEx3",
                new (string name, Object value)[]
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
                });

            return res;
        }

        /// <summary>
        /// Identical to the Ex3 parameter list with licenseModel added last, sent as
        /// "CreateActivationKeyWithExpiryDateEx4"; the reply string is returned as is, so callers
        /// parse it themselves.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl,
            string eEmail, int productId, int majorVersion, int minorVersion, string features,
            int numKeysToCreate, int numSeats, int numFloatingSeats,
            bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, 
            DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            var res = instance.CallWebService(webServiceUrl, "CreateActivationKeyWithExpiryDateEx4",
                new (string name, Object value)[]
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
                });

            return res;
        }
    }
}
