/*
 * Turns XML replies from a license web service into typed out-values, and sends activation-key
 * creation requests to that service. Each Parse method converts the reply with
 * QlmWebService.Instance().StringToXDoc and returns false, with every out-value at its default,
 * when that yields null. Otherwise it finds nodes with QlmXml.FindChildNode and a chain of name
 * filters, keeps the default for any node that is absent or fails to parse, and returns true. The
 * Create methods only package their arguments as name/value pairs for CallWebMethod against one
 * endpoint constant, and hand back its string unchanged.
 */
using System;
using System.Xml.Linq;
using System.Collections.Specialized;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Parsing

        /// <summary>
        /// Decodes one Base64 payload plus the result text. A true return only means the reply
        /// parsed as XML: bytes can still be null when the entry is missing, blank or not valid
        /// Base64.
        /// </summary>
        static public bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            // Assigned before anything else so that every return path, including the early false,
            // leaves a defined value in the out parameter.
            bytes = null;
            XElement xdoc = QlmWebService.Instance().StringToXDoc(response);
            if (xdoc == null)
            {
                result = String.Empty;
                return false;
            }

            // The lookup passes elementName and then ResultNodeName as filters, so the payload is
            // searched through the result node rather than across the whole document.
            XElement xEntry = QlmXml.FindChildNode(xdoc, new XElementNameFilter(elementName), new XElementNameFilter(QlmXml.ResultNodeName));

            if (xEntry != null)
            {
                // Whitespace-only content is skipped because Convert.FromBase64String would
                // produce an empty array or throw for it, and the caller should see null instead.
                if (!String.IsNullOrWhiteSpace(xEntry.Value))
                {
                    // Invalid Base64 raises FormatException; the empty catch swallows it and
                    // leaves bytes null, so a corrupt payload looks the same to the caller as a
                    // missing one.
                    try
                    {
                        bytes = Convert.FromBase64String(xEntry.Value);
                    }
                    catch { }
                }
            }

            // The result text comes from the node reached through the ResultNodeName and
            // ExceptionNodeName filters; when that node is absent, result is the empty string,
            // never null.
            XElement xResult = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmXml.ResultNodeName), new XElementNameFilter(QlmXml.ExceptionNodeName));

            if (xResult != null)
                result = xResult.Value;
            else
                result = String.Empty;
            
            // Still true when bytes is null, so callers must test bytes as well as the return
            // value.
            return true;
        }

        /// <summary>
        /// Reads a list of strings from the child elements of elementName, along with the same
        /// result text as the other parsers.
        /// </summary>
        static public bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
        {
            // Created before parsing, so the caller receives an empty collection and never null,
            // even when the method returns false.
            collection = new StringCollection();

            XElement xdoc = QlmWebService.Instance().StringToXDoc(response);
            if (xdoc == null)
            {
                result = String.Empty;
                return false;
            }

            XElement xEntry = QlmXml.FindChildNode(xdoc, new XElementNameFilter(elementName));

            if (xEntry != null)
            {
                // Only direct children named StringElementName count, added in document order;
                // duplicates stay as separate entries and other child names are ignored.
                foreach (XElement xe in xEntry.Elements(QlmLicense.StringElementName))
                {
                    collection.Add(xe.Value);
                }
            }

            XElement xResult = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmXml.ResultNodeName), new XElementNameFilter(QlmXml.ExceptionNodeName));

            if (xResult != null)
                result = xResult.Value;
            else
                result = String.Empty;

            return true;
        }

        /// <summary>
        /// Has no result parameter and reads only the database version and two update timestamps.
        /// DateTime.MinValue in either date means the node was missing or its text did not parse.
        /// </summary>
        static public bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            dbVersion = String.Empty;

            XElement xdoc = QlmWebService.Instance().StringToXDoc(response);
            if (xdoc == null)
                return false;

            // Each value is located separately through the WebServerInfoElementName filter, so a
            // missing field does not stop the others from being read.
            XElement xdbVersion = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.DBVersionElementName));
            if (xdbVersion != null)
            {
                dbVersion = xdbVersion.Value;
            }

            XElement xLastProductUpdate = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.LastProductUpdateElementName));
            if (xLastProductUpdate != null)
            {
                DateTime dt;
                // The date is taken only when QlmLicense.StringToDateTime reports success; on
                // failure the MinValue default stays in place.
                if (QlmLicense.StringToDateTime(xLastProductUpdate.Value, out dt))
                    dateLastProductUpdate = dt;
            }

            XElement xLastAffiliatesUpdate = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.LastAffiliatesUpdateElementName));
            if (xLastAffiliatesUpdate != null)
            {
                DateTime dt;
                if (QlmLicense.StringToDateTime(xLastAffiliatesUpdate.Value, out dt))
                {
                    dateLastAffiliatesUpdate = dt;
                }
            }

            return true;
        }

        /// <summary>
        /// Same as ParseServerInfoResponse, plus a product version string that stays empty when its
        /// node is absent.
        /// </summary>
        static public bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            dbVersion = String.Empty;
            productVersion = String.Empty;

            XElement xdoc = QlmWebService.Instance().StringToXDoc(response);
            if (xdoc == null)
            {
                return false;
            }

            XElement xdbVersion = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.DBVersionElementName));
            if (xdbVersion != null)
            {
                dbVersion = xdbVersion.Value;
            }

            // Unlike the neighbouring lookups, this one takes its element names from CPQlmLicense
            // rather than QlmLicense, so changing one set of constants does not move this node.
            XElement xProductVersion = QlmXml.FindChildNode(xdoc, new XElementNameFilter(CPQlmLicense.WebServerInfoElementName), new XElementNameFilter(CPQlmLicense.ProductVersionElementName));
            if (xProductVersion != null)
            {
                productVersion = xProductVersion.Value;
            }

            XElement xLastProductUpdate = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.LastProductUpdateElementName));
            if (xLastProductUpdate != null)
            {
                DateTime dt;
                if (QlmLicense.StringToDateTime(xLastProductUpdate.Value, out dt))
                    dateLastProductUpdate = dt;
            }

            XElement xLastAffiliatesUpdate = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.LastAffiliatesUpdateElementName));
            if (xLastAffiliatesUpdate != null)
            {
                DateTime dt;
                if (QlmLicense.StringToDateTime(xLastAffiliatesUpdate.Value, out dt))
                {
                    dateLastAffiliatesUpdate = dt;
                }
            }

            return true;
        }

        /// <summary>
        /// Yields the product ID and a major/minor version pair; zero in any of them means the node
        /// was missing or did not hold a whole number.
        /// </summary>
        static public bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            XElement xdoc = QlmWebService.Instance().StringToXDoc(response);
            if (xdoc == null)
            {
                result = String.Empty;
                return false;
            }

            XElement xpID = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(QlmLicense.ProductIDElementName));

            if (xpID != null)
            {
                int i;
                // Int32.TryParse rejects text like "2.5", "abc" or "3000000000" (beyond int
                // range); in each case productID keeps 0 and no exception escapes.
                if (Int32.TryParse(xpID.Value, out i))
                    productID = i;
            }

            // Three filters deep: the server-info node, then the PV element, then the
            // major-version element. The minor version below follows the same path and differs
            // only in the last filter.
            XElement xpMajVer = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName), new XElementNameFilter(CPQlmLicense.ProductInfoPV_Element), new XElementNameFilter(CPQlmLicense.ProductInfoProductVMajor_Element));

            if (xpMajVer != null)
            {
                int i;
                if (Int32.TryParse(xpMajVer.Value, out i))
                    majorVersion = i;
            }

            XElement xpMinVer = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebServerInfoElementName),
                                                     new XElementNameFilter(CPQlmLicense.ProductInfoPV_Element), new XElementNameFilter(CPQlmLicense.ProductInfoProductVMinor_Element));

            if (xpMinVer != null)
            {
                int i;
                if (Int32.TryParse(xpMinVer.Value, out i))
                    minorVersion = i;
            }

            // Same result/exception lookup as the other parsers; an absent node gives an empty
            // string.
            XElement xResult = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmXml.ResultNodeName), new XElementNameFilter(QlmXml.ExceptionNodeName));

            if (xResult != null)
                result = xResult.Value;
            else
                result = String.Empty;

            return true;
        }

        /// <summary>
        /// Builds organization details. orgInfo stays null when the organization element is absent,
        /// even though the method still returns true.
        /// </summary>
        static public bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            orgInfo = null;
            XElement xdoc = QlmWebService.Instance().StringToXDoc(response);
            if (xdoc == null)
            {
                result = String.Empty;
                return false;
            }

            // Searched from the document root; every field below is then looked up only beneath
            // this element.
            XElement xpUserOrg = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmLicense.WebUserOrganizationInfoElementName));

            if (xpUserOrg != null)
            {
                // One scratch variable serves the country parse; Country is assigned only when
                // TryParse succeeds, so a non-numeric value leaves the property at whatever the
                // new object holds.
                int i = 0;

                // Filled field by field; any field whose element is missing keeps the object's own
                // initial value instead of being cleared.
                QlmOrganizationInfo qoi = new QlmOrganizationInfo();

                XElement xpOrgCountry = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgCountry_Element));
                if (xpOrgCountry != null)
                    if (Int32.TryParse(xpOrgCountry.Value, out i))
                        qoi.Country = i;

                XElement xpOrgCompany = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgCompany_Element));
                if (xpOrgCompany != null)
                    qoi.Company = xpOrgCompany.Value;

                XElement xpOrgContact = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgContact_Element));
                if (xpOrgContact != null)
                    qoi.Contact = xpOrgContact.Value;

                XElement xpOrgDateCreated = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgDateCreated_Element));
                // Both dates are copied as raw strings with no date parsing, unlike the
                // server-info parsers, so their format is whatever the service sent.
                if (xpOrgDateCreated != null)
                    qoi.DateCreated = xpOrgDateCreated.Value;

                XElement xpOrgDateModified = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgDateModified_Element));
                if (xpOrgDateModified != null)
                    qoi.DateModified = xpOrgDateModified.Value;

                XElement xpOrgEmail = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgEmail_Element));
                if (xpOrgEmail != null)
                    qoi.Email = xpOrgEmail.Value;

                XElement xpOrgKeywordListUsed = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgKeyworkListUsed_Element));
                if (xpOrgKeywordListUsed != null)
                    qoi.KeywordListUsed = xpOrgKeywordListUsed.Value;

                XElement xpOrgName = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgName_Element));
                if (xpOrgName != null)
                    qoi.Name = xpOrgName.Value;
                
                XElement xpOrgPhone = QlmXml.FindChildNode(xpUserOrg, new XElementNameFilter(CPQlmLicense.UserOrgPhone_Element));
                if (xpOrgPhone != null)
                    qoi.Phone = xpOrgPhone.Value;

                // Published only after all fields are filled, so the caller never sees a
                // half-populated object through the out parameter.
                orgInfo = qoi;
            }

            XElement xResult = QlmXml.FindChildNode(xdoc, new XElementNameFilter(QlmXml.ResultNodeName), new XElementNameFilter(QlmXml.ExceptionNodeName));

            if (xResult != null)
                result = xResult.Value;
            else
                result = String.Empty;

            return true;
        }

        /// <summary>
        /// Delegates to ParseBytesResponse_Old with the compressed-data-set element name. The bytes
        /// are only Base64-decoded; nothing here decompresses them, and the same null-on-failure
        /// rules apply.
        /// </summary>
        static public bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            return ParseBytesResponse_Old(response, CPQlmLicense.WebCompressedDataSetElementName, out compressedDataSet, out result);
        }
        #endregion

        /// <summary>
        /// Returns CallWebMethod's reply string as-is, with no parsing or error checks. The first
        /// string of each pair is the parameter name sent to the endpoint, so renaming one changes
        /// what the service receives.
        /// </summary>
        static public string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            return QlmWebService.Instance().CallWebMethod(instance, webServiceUrl, CPQlmLicense.CreateActivationKeyEndPoint
                                                              , ("eEmail", eEmail)
                                                              , ("productId", productId)
                                                              , ("majorVersion", majorVersion)
                                                              , ("minorVersion", minorVersion)
                                                              , ("features", features ?? new int[0])
                                                              , ("numSeats", numSeats)
                                                              , ("useMultipleActivationsKey", useMultipleActivationsKey)
                                                              , ("qlmVersion", qlmVersion)
                                                              , ("vendor", vendor)
                                                              , ("userData1", userData1)
                                                              , ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Sends the same pairs as CreateActivationKey plus expiryDate and expiryDuration, to a
        /// separate endpoint constant.
        /// </summary>
        static public string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            return QlmWebService.Instance().CallWebMethod(instance, webServiceUrl, CPQlmLicense.CreateActivationKeyWithExpiryDateEndPoint,
                                                              ("eEmail", eEmail),
                                                              ("productId", productId),
                                                              ("majorVersion", majorVersion),
                                                              ("minorVersion", minorVersion),
                                                              ("features", features ?? new int[0]),
                                                              ("numSeats", numSeats),
                                                              ("useMultipleActivationsKey", useMultipleActivationsKey),
                                                              ("qlmVersion", qlmVersion),
                                                              ("vendor", vendor),
                                                              ("userData1", userData1),
                                                              ("affiliateID", affiliateID),
                                                              ("expiryDate", expiryDate),
                                                              ("expiryDuration", expiryDuration));
        }

        /// <summary>
        /// Differs from the previous overload in two ways that matter on the wire: features is a
        /// string passed through with no null substitution, and the email is sent under the name
        /// "eMail" rather than "eEmail".
        /// </summary>
        static public string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            return QlmWebService.Instance().CallWebMethod(instance, webServiceUrl, CPQlmLicense.CreateActivationKeyWithExpiryDateEx2EndPoint,
                                                              ("eMail", eEmail),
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

        /// <summary>
        /// Extends the Ex2 request with numKeysToCreate, numFloatingSeats, maintenance and generic,
        /// and keeps the "eMail" spelling and the string features argument; pair order follows the
        /// parameter list.
        /// </summary>
        static public string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            return QlmWebService.Instance().CallWebMethod(instance, webServiceUrl, CPQlmLicense.CreateActivationKeyWithExpiryDateEx3EndPoint,
                                                              ("eMail", eEmail),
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
    }
}
