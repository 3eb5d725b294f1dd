using System;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {

        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            // A null root is the only case that returns false. The out values are set before that
            // check, so they are defined on every path.
            XElement root = XmlUtils.ParseXmlContent(response);
            bytes = null;
            result = string.Empty;
            if (root == null)
            {
                return false;
            }

            // The name is tried unqualified first, then in the QlmLicenseServer.Web.Process
            // namespace. The triple braces in the interpolation produce XName's expanded form, so
            // "CompressedDataSet" becomes "{QlmLicenseServer.Web.Process}CompressedDataSet".
            XElement elem = root.Element(elementName) ?? root.Element($"{{{"QlmLicenseServer.Web.Process"}}}{elementName}");
            // An element that is missing or empty leaves bytes null rather than an empty array, so
            // callers must null-check bytes even when the method returns true.
            if (elem != null && !string.IsNullOrEmpty(elem.Value))
            {
                // Text that is not valid Base64 is swallowed here and also leaves bytes null. The
                // result text is still read and true is still returned.
                try
                {
                    bytes = Convert.FromBase64String(elem.Value);
                }
                catch
                {
                }
            }

            // The result element is looked up in the qlmlicensecenter namespace, not the one used
            // for the payload. The two lookups can't share a namespace string.
            XElement elem2 = root.Element("QlmLicenseOnlineResult") ?? root.Element("{http://www.qlmlicensecenter.com/}" + "QlmLicenseOnlineResult");
            if (elem2 != null)
            {
                result = elem2.Value;
            }
            
            // True only means the response parsed as XML. It doesn't mean the payload or the
            // result element was present.
            return true;
        }

        /// <summary>
        /// Reads a list of strings under elementName plus the server's result text. Returns false
        /// only when the response isn't parseable XML.
        /// </summary>
        public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
        {
            XElement root = XmlUtils.ParseXmlContent(response);
            // The collection is created before the root check, so callers always get a non-null,
            // possibly empty collection.
            collection = new StringCollection();
            result = string.Empty;
            if (root == null)
            {
                return false;
            }

            XElement elem = root.Element(elementName) ?? root.Element($"{{{"QlmLicenseServer.Web.Process"}}}{elementName}");
            if (elem != null)
            {
                // Items are collected only when their "string" element is in the
                // QlmLicenseServer.Web.Process namespace. This holds even when the parent was
                // matched by its unqualified name.
                foreach (XElement item in elem.Elements("{QlmLicenseServer.Web.Process}" + "string"))
                {
                    collection.Add(item.Value);
                }
            }

            XElement elem2 = root.Element("QlmLicenseOnlineResult") ?? root.Element("{http://www.qlmlicensecenter.com/}" + "QlmLicenseOnlineResult");
            if (elem2 != null)
            {
                result = elem2.Value;
            }

            return true;
        }

        /// <summary>
        /// Each field falls back independently. A missing DbVersion still lets the dates be read,
        /// and the reverse.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            XElement root = XmlUtils.ParseXmlContent(response);
            dbVersion = string.Empty;
            // DateTime.MinValue stands for a date that is missing or didn't parse. Callers should
            // compare against it rather than expect an exception.
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            
            if (root == null)
            {
                return false;
            }

            var elem = root.Element("DbVersion") ?? root.Element("{QlmLicenseServer.Web.Process}DbVersion");
            if (elem != null) dbVersion = elem.Value;

            var elem2 = root.Element("DateLastProductUpdate") ?? root.Element("{QlmLicenseServer.Web.Process}DateLastProductUpdate");
            // DateTime.TryParse uses the current culture, so the accepted date formats depend on
            // the machine running this code.
            if (elem2 != null && DateTime.TryParse(elem2.Value, out DateTime dt1))
            {
                dateLastProductUpdate = dt1;
            }

            var elem3 = root.Element("DateLastAffiliatesUpdate") ?? root.Element("{QlmLicenseServer.Web.Process}DateLastAffiliatesUpdate");
            if (elem3 != null && DateTime.TryParse(elem3.Value, out DateTime dt2))
            {
                dateLastAffiliatesUpdate = dt2;
            }
            
            return true;
        }

        /// <summary>
        /// This is the same as ParseServerInfoResponse but also reads ProductVersion. Defaults and
        /// fallbacks are identical.
        /// </summary>
        public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            XElement root = XmlUtils.ParseXmlContent(response);
            dbVersion = string.Empty;
            productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            if (root == null)
            {
                return false;
            }

            var elem = root.Element("DbVersion") ?? root.Element("{QlmLicenseServer.Web.Process}DbVersion");
            if (elem != null) dbVersion = elem.Value;

            var elem2 = root.Element("ProductVersion") ?? root.Element("{QlmLicenseServer.Web.Process}ProductVersion");
            if (elem2 != null) productVersion = elem2.Value;

            var elem3 = root.Element("DateLastProductUpdate") ?? root.Element("{QlmLicenseServer.Web.Process}DateLastProductUpdate");
            if (elem3 != null && DateTime.TryParse(elem3.Value, out DateTime dt1))
            {
                dateLastProductUpdate = dt1;
            }

            var elem4 = root.Element("DateLastAffiliatesUpdate") ?? root.Element("{QlmLicenseServer.Web.Process}DateLastAffiliatesUpdate");
            if (elem4 != null && DateTime.TryParse(elem4.Value, out DateTime dt2))
            {
                dateLastAffiliatesUpdate = dt2;
            }
            
            return true;
        }

        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            XElement root = XmlUtils.ParseXmlContent(response);
            // Zero doubles as "not present or not an integer", the same value the key-creation
            // calls document as "any" version.
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;
            
            if (root == null)
            {
                return false;
            }

            var elem = root.Element("ProductID") ?? root.Element("{QlmLicenseServer.Web.Process}ProductID");
            if (elem != null && int.TryParse(elem.Value, out int pId))
            {
                productID = pId;
            }

            // Three names are tried in order: MajorVersion, MajorProductVersion, then the
            // namespaced MajorVersion. The alternate MajorProductVersion name is only matched
            // unqualified.
            var elem2 = root.Element("MajorVersion") ?? root.Element("MajorProductVersion") ?? root.Element("{QlmLicenseServer.Web.Process}MajorVersion");
            if (elem2 != null && int.TryParse(elem2.Value, out int mav))
            {
                majorVersion = mav;
            }

            // This follows the same three-step order as the major version, using the Minor names.
            var elem3 = root.Element("MinorVersion") ?? root.Element("MinorProductVersion") ?? root.Element("{QlmLicenseServer.Web.Process}MinorVersion");
            if (elem3 != null && int.TryParse(elem3.Value, out int miv))
            {
                minorVersion = miv;
            }

            // The result is read even when the product fields are absent, so a server message can
            // arrive with productID left at 0.
            var elem4 = root.Element("QlmLicenseOnlineResult") ?? root.Element("{http://www.qlmlicensecenter.com/}" + "QlmLicenseOnlineResult");
            if (elem4 != null)
            {
                result = elem4.Value;
            }

            return true;
        }

        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            XElement root = XmlUtils.ParseXmlContent(response);
            // orgInfo stays null unless an Organization element exists. A present but empty
            // element yields an object whose fields are left as constructed.
            orgInfo = null;
            result = string.Empty;
            
            if (root == null)
            {
                return false;
            }

            var elem = root.Element("Organization") ?? root.Element("{QlmLicenseServer.Web.Process}Organization");
            if (elem != null)
            {
                QlmOrganizationInfo org = new QlmOrganizationInfo();
                
                // Child fields are read from the Organization element, each with the same
                // unqualified-then-namespaced fallback. A numeric field that fails to parse is
                // skipped and doesn't abort the rest.
                var idL = elem.Element("OrganizationID") ?? elem.Element("{QlmLicenseServer.Web.Process}OrganizationID");
                if (idL != null && int.TryParse(idL.Value, out int id)) org.OrganizationID = id;

                var etiL = elem.Element("OrganizationETI") ?? elem.Element("{QlmLicenseServer.Web.Process}OrganizationETI");
                if (etiL != null) org.OrganizationETI = etiL.Value;

                var aliL = elem.Element("Alias") ?? elem.Element("{QlmLicenseServer.Web.Process}Alias");
                if (aliL != null) org.Alias = aliL.Value;

                var ownL = elem.Element("ProductOwnerID") ?? elem.Element("{QlmLicenseServer.Web.Process}ProductOwnerID");
                if (ownL != null && int.TryParse(ownL.Value, out int ownId)) org.ProductOwnerID = ownId;

                var ppL = elem.Element("PaymentPlanID") ?? elem.Element("{QlmLicenseServer.Web.Process}PaymentPlanID");
                if (ppL != null && int.TryParse(ppL.Value, out int ppId)) org.PaymentPlanID = ppId;

                var cL = elem.Element("Country") ?? elem.Element("{QlmLicenseServer.Web.Process}Country");
                if (cL != null) org.Country = cL.Value;

                var adL = elem.Element("Address") ?? elem.Element("{QlmLicenseServer.Web.Process}Address");
                if (adL != null) org.Address = adL.Value;

                // The object is only exposed once all fields are filled, so callers never see a
                // partly populated organization.
                orgInfo = org;
            }

            var elem2 = root.Element("QlmLicenseOnlineResult") ?? root.Element("{http://www.qlmlicensecenter.com/}" + "QlmLicenseOnlineResult");
            if (elem2 != null)
            {
                result = elem2.Value;
            }
            
            return true;
        }

        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            // The compressed data set is returned as raw bytes exactly as decoded from Base64. No
            // decompression happens here.
            return ParseBytesResponse_Old(response, "CompressedDataSet", out compressedDataSet, out result);
        }

        #region QlmLicenseWebService Methods

        /// <param name="instance">The QlmLicense object</param>
        /// <param name="webServiceUrl">The url of the QLM License Server web service</param>
        /// <param name="eEmail">The email address as registered with the affiliate system</param>
        /// <param name="productId">The id of the product the pdf viewer should work with</param>
        /// <param name="majorVersion">The major version of the product the viewer works with. 0 = any</param>
        /// <param name="minorVersion">The minor version of the product the viewer works with. 0 = any</param>
        /// <param name="features">The product features to be included in the activation key</param>
        /// <param name="numSeats">The number of seats for the activation</param>
        /// <param name="useMultipleActivationsKey">whether a key that supports multiple activations should be created</param>
        /// <param name="qlmVersion">The version of QLM used to generate the activation key (e.g. "20.0.0.0")</param>
        /// <param name="vendor">The vendor ref number assigned by QLM's LicenseWebPage</param>
        /// <param name="userData1">Any userData that should be associated with the activation key</param>
        /// <param name="affiliateID">The ID of the QLM affiliate responsible for the license sale</param>
        public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            // A null feature list is sent as an empty array so the call always carries a features
            // value. The tuple names must match the web service's parameter names exactly.
            return instance.CallQlmWebService(webServiceUrl, "CreateActivationKey",
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[] { }),
                ("numSeats", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID));
        }

        /// <param name="instance">The QlmLicense object</param>
        /// <param name="webServiceUrl">The url of the QLM License Server web service</param>
        /// <param name="eEmail">The email address as registered with the affiliate system</param>
        /// <param name="productId">The id of the product the pdf viewer should work with</param>
        /// <param name="majorVersion">The major version of the product the viewer works with. 0 = any</param>
        /// <param name="minorVersion">The minor version of the product the viewer works with. 0 = any</param>
        /// <param name="features">The product features to be included in the activation key</param>
        /// <param name="numSeats">The number of seats for the activation</param>
        /// <param name="useMultipleActivationsKey">whether a key that supports multiple activations should be created</param>
        /// <param name="qlmVersion">The version of QLM used to generate the activation key (e.g. "20.0.0.0")</param>
        /// <param name="vendor">The vendor ref number assigned by QLM's LicenseWebPage</param>
        /// <param name="userData1">Any userData that should be associated with the activation key</param>
        /// <param name="affiliateID">The ID of the QLM affiliate responsible for the license sale</param>
        /// <param name="expiryDate">The expiry date for the activation</param>
        /// <param name="expiryDuration">The duration in days after product first activation</param>
        public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            // expiryDate and expiryDuration are both always sent. This code does not choose
            // between them.
            return instance.CallQlmWebService(webServiceUrl, "CreateActivationKeyWithExpiryDate",
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[] { }),
                ("numSeats", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration));
        }

        /// <param name="instance">The QlmLicense object</param>
        /// <param name="webServiceUrl">The url of the QLM License Server web service</param>
        /// <param name="eEmail">The email address as registered with the affiliate system</param>
        /// <param name="productId">The id of the product the pdf viewer should work with</param>
        /// <param name="majorVersion">The major version of the product the viewer works with. 0 = any</param>
        /// <param name="minorVersion">The minor version of the product the viewer works with. 0 = any</param>
        /// <param name="features">The product features to be included in the activation key</param>
        /// <param name="numSeats">The number of seats for the activation</param>
        /// <param name="useMultipleActivationsKey">whether a key that supports multiple activations should be created</param>
        /// <param name="qlmVersion">The version of QLM used to generate the activation key (e.g. "20.0.0.0")</param>
        /// <param name="vendor">The vendor ref number assigned by QLM's LicenseWebPage</param>
        /// <param name="userData1">Any userData that should be associated with the activation key</param>
        /// <param name="affiliateID">The ID of the QLM affiliate responsible for the license sale</param>
        /// <param name="expiryDate">The expiry date for the activation</param>
        /// <param name="expiryDuration">The duration in days after product first activation</param>
        public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            // Features are a string in this variant and are passed through unchanged, including
            // null. No empty-array substitution happens as in the int[] overloads.
            return instance.CallQlmWebService(webServiceUrl, "CreateActivationKeyWithExpiryDateEx2",
                ("eEmail", eEmail),
                ("productId", productId),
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
                ("expiryDuration", expiryDuration));
        }

        /// <param name="instance">The QlmLicense object</param>
        /// <param name="webServiceUrl">The url of the QLM License Server web service</param>
        /// <param name="eEmail">The email address as registered with the affiliate system</param>
        /// <param name="productId">The id of the product the pdf viewer should work with</param>
        /// <param name="majorVersion">The major version of the product the viewer works with. 0 = any</param>
        /// <param name="minorVersion">The minor version of the product the viewer works with. 0 = any</param>
        /// <param name="features">The product features to be included in the activation key</param>
        /// <param name="numKeysToCreate">The number of activation keys to return</param>
        /// <param name="numSeats">The number of seats for the activation</param>
        /// <param name="numFloatingSeats">The number of concurrent networked users allowed</param>
        /// <param name="useMultipleActivationsKey">whether a key that supports multiple activations should be created</param>
        /// <param name="qlmVersion">The version of QLM used to generate the activation key (e.g. "20.0.0.0")</param>
        /// <param name="vendor">The vendor ref number assigned by QLM's LicenseWebPage</param>
        /// <param name="userData1">Any userData that should be associated with the activation key</param>
        /// <param name="affiliateID">The ID of the QLM affiliate responsible for the license sale</param>
        /// <param name="expiryDate">The expiry date for the activation</param>
        /// <param name="expiryDuration">The duration in days after product first activation</param>
        /// <param name="maintenance">informaation whether the activation key should support maintenance</param>
        /// <param name="generic">informaation whether the activation key is generic (company transfer)</param>
        public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            // numKeysToCreate, numFloatingSeats, maintenance and generic are only sent by this
            // variant. The operation name string selects which service method receives them.
            return instance.CallQlmWebService(webServiceUrl, "CreateActivationKeyWithExpiryDateEx3",
                ("eEmail", eEmail),
                ("productId", productId),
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
                ("generic", generic));
        }
        #endregion
    }
}
