/*
 * Converts XML response text into typed out-values, and packs arguments for the key-creation calls
 * into name/value lists. The three XML parse methods follow the same steps. They reset every
 * output to a default, parse the whole response with XElement.Parse, and then look up children
 * under a fixed result element. An output is overwritten only when its child exists and, for
 * numbers and dates, parses cleanly. The Create methods pair each argument with a StringTable.uza
 * name and pass the instance, URL, another StringTable.uza value and the pairs to
 * WebServiceInvoker.aitb. They return its string unchanged, and no state is kept between calls.
 */
using System.Xml.Linq;

#nullable disable
#pragma warning disable CA1416

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Reads the dbVersion, productVersion and two update dates from under
        /// RetrieveServerInfoExResult. Any field that is absent, or any date that does not parse,
        /// keeps its default.
        /// </summary>
        public static bool ParseServerInfoExResponse(
            string response,
            out string dbVersion,
            out string productVersion,
            out DateTime dateLastProductUpdate,
            out DateTime dateLastAffiliatesUpdate
        )
        {
            // Defaults are assigned first so that every out parameter is set on each path. A
            // caller can detect a missing field as an empty string or DateTime.MinValue.
            dbVersion = string.Empty;
            productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            // Malformed XML throws from XElement.Parse instead of producing a false return, so
            // callers must handle the exception themselves.
            XElement element = XElement.Parse(response);
            if (element == null)
            {
                return false;
            }
            // The array is a path of element names: RetrieveServerInfoExResult first, then
            // dbVersion beneath it.
            XElement xelement1 = element.GetXElement(new string[2]
            {
                "RetrieveServerInfoExResult",
                "dbVersion"
            });
            if (xelement1 != null)
                dbVersion = xelement1.ValueString();
            XElement xelement2 = element.GetXElement(new string[2]
            {
                "RetrieveServerInfoExResult",
                "productVersion"
            });
            if (xelement2 != null)
                productVersion = xelement2.ValueString();
            XElement xelement3 = element.GetXElement(new string[2]
            {
                "RetrieveServerInfoExResult",
                "dateLastProductUpdate"
            });
            DateTime result1;
            // DateTime.TryParse uses the current culture, so the same text can parse differently
            // on different machines. If it fails, for example on "not a date",
            // dateLastProductUpdate stays DateTime.MinValue.
            if (xelement3 != null && DateTime.TryParse(xelement3.ValueString(), out result1))
                dateLastProductUpdate = result1;
            XElement xelement4 = element.GetXElement(new string[2]
            {
                "RetrieveServerInfoExResult",
                "dateLastAffiliatesUpdate"
            });
            DateTime result2;
            if (xelement4 != null && DateTime.TryParse(xelement4.ValueString(), out result2))
                dateLastAffiliatesUpdate = result2;
            // Returns true once the XML has parsed, even when none of the four fields were found.
            return true;
        }

        /// <summary>
        /// Reads the product ID, the major and minor version, and a result string from under
        /// RetrieveProductDetailResult. Numeric fields fall back to 0 when they are missing or
        /// unparseable.
        /// </summary>
        public static bool ParseProductInfoResponse(
            string response,
            out int productID,
            out int majorVersion,
            out int minorVersion,
            out string result
        )
        {
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;
            XElement element = XElement.Parse(response);
            if (element == null)
            {
                return false;
            }
            XElement xelement1 = element.GetXElement(new string[2]
            {
                "RetrieveProductDetailResult",
                "iProdID"
            });
            int result1;
            // int.TryParse rejects non-integer text and values outside the int range. For example,
            // "42" sets productID to 42, while "abc" or "99999999999" leaves it at 0.
            if (xelement1 != null && int.TryParse(xelement1.ValueString(), out result1))
                productID = result1;
            // The version numbers sit one level deeper, inside a version element, so this path has
            // three names: RetrieveProductDetailResult, version, iMajor.
            XElement xelement2 = element.GetXElement(new string[3]
            {
                "RetrieveProductDetailResult",
                "version",
                "iMajor"
            });
            int result2;
            if (xelement2 != null && int.TryParse(xelement2.ValueString(), out result2))
                majorVersion = result2;
            XElement xelement3 = element.GetXElement(new string[3]
            {
                "RetrieveProductDetailResult",
                "version",
                "iMinor"
            });
            int result3;
            if (xelement3 != null && int.TryParse(xelement3.ValueString(), out result3))
                minorVersion = result3;
            XElement xelement4 = element.GetXElement(new string[2]
            {
                "RetrieveProductDetailResult",
                "sResult"
            });
            if (xelement4 != null)
                result = xelement4.ValueString();
            // Like the other parsers, it reports success as soon as the XML parses. A 0 output can
            // therefore mean either a real zero or a missing value.
            return true;
        }

        /// <summary>
        /// Builds an organization object from the Organisation child of
        /// RetrieveOrganisationDetailResult, filling only the fields whose elements are present. It
        /// also reads the sResult text.
        /// </summary>
        public static bool ParseOrganizationResponse(
            string response,
            out IQlmOrganizationInfo orgInfo,
            out string result
        )
        {
            // orgInfo stays null when no Organisation element exists, yet the method still returns
            // true. Callers must check orgInfo for null rather than relying on the return value.
            orgInfo = null;
            result = string.Empty;
            XElement element = XElement.Parse(response);
            if (element == null)
            {
                return false;
            }
            XElement xelement1 = element.GetXElement(new string[2]
            {
                "RetrieveOrganisationDetailResult",
                "Organisation"
            });
            if (xelement1 != null)
            {
                // A fresh object comes from QlmOrganizationInfo.Create. The setters below are
                // called only for elements that are found, so any unset field keeps whatever
                // Create gave it.
                IQlmOrganizationInfo organizationInfo = QlmOrganizationInfo.Create();
                // The ID is read from iOrg when that element is present, and from id otherwise. If
                // both exist, iOrg wins.
                XElement xelement2 = xelement1.GetXElement("iOrg") ?? xelement1.GetXElement("id");
                int result1;
                if (xelement2 != null && int.TryParse(xelement2.ValueString(), out result1))
                    organizationInfo.SetOrganizationID(result1);
                XElement xelement3 = xelement1.GetXElement("fkiContact");
                if (xelement3 != null)
                    organizationInfo.SetFKContactID(xelement3.ValueString());
                XElement xelement4 = xelement1.GetXElement("fkiCustomer");
                if (xelement4 != null)
                    organizationInfo.SetFKCustomerID(xelement4.ValueString());
                XElement xelement5 = xelement1.GetXElement("bTaxExemptSpecified");
                int result2;
                // The flag is read as an integer, and only exactly 1 means tax-exempt. For
                // example, "1" gives true and "0" or "2" give false. "true" fails int.TryParse, so
                // SetTaxExempt is not called at all.
                if (xelement5 != null && int.TryParse(xelement5.ValueString(), out result2))
                    organizationInfo.SetTaxExempt(result2 == 1);
                XElement xelement7 = xelement1.GetXElement("iDefaultTaxRate");
                int result3;
                // The default tax rate must be a whole integer. Text such as "7.5" fails to parse,
                // and SetDefaultTaxRate is then skipped.
                if (xelement7 != null && int.TryParse(xelement7.ValueString(), out result3))
                    organizationInfo.SetDefaultTaxRate(result3);
                XElement xelement8 = xelement1.GetXElement("sSupportPIN");
                if (xelement8 != null)
                    organizationInfo.SetSupportPIN(xelement8.ValueString());
                XElement xelement9 = xelement1.GetXElement("sSupportPINBcc");
                if (xelement9 != null)
                    organizationInfo.SetSupportPINBCC(xelement9.ValueString());
                orgInfo = organizationInfo;
            }
            // sResult is read independently of the Organisation block, so the result text can be
            // returned even when orgInfo is null.
            XElement xelement10 = element.GetXElement(new string[2]
            {
                "RetrieveOrganisationDetailResult",
                "sResult"
            });
            if (xelement10 != null)
                result = xelement10.ValueString();
            return true;
        }

        /// <summary>
        /// Passes the response and the exportCompressedDataSetResult element name to
        /// QlmLicense.ParseCompressedByteArray, and returns that method's outputs and return value
        /// unchanged.
        /// </summary>
        public static bool ParseCompressedDataSetResponse(
            string response,
            out byte[] compressedDataSet,
            out string result
        )
        {
            return QlmLicense.ParseCompressedByteArray(response, "exportCompressedDataSetResult", out compressedDataSet,
                out result);
        }

        /// <summary>
        /// Sends the buyer email, product and version, feature list, seat count and other key
        /// options as named pairs to WebServiceInvoker.aitb. The string it returns comes back
        /// unmodified.
        /// </summary>
        public static string CreateActivationKey(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID
        )
        {
            // A null features array is replaced with an empty int array, so the pair always
            // carries an array value. The pair order follows the parameter order.
            return WebServiceInvoker.aitb(instance, webServiceUrl, StringTable.uza(57466), new (string, object)[]
            {
                (StringTable.uza(57452), eEmail),
                (StringTable.uza(57429), productId),
                (StringTable.uza(58960), majorVersion),
                (StringTable.uza(58947), minorVersion),
                (StringTable.uza(58921), features ?? new int[0]),
                (StringTable.uza(58880), numSeats),
                (StringTable.uza(59134), useMultipleActivationsKey),
                (StringTable.uza(59092), qlmVersion),
                (StringTable.uza(59073), vendor),
                (StringTable.uza(59082), userData1),
                (StringTable.uza(59056), affiliateID)
            });
        }

        /// <summary>
        /// Same as CreateActivationKey, with an expiry date and an expiry duration appended as the
        /// last two pairs. Each pair name comes from its own StringTable.uza value, not from the
        /// earlier method's.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDate(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration
        )
        {
            // features is again replaced by an empty array when null. expiryDate and
            // expiryDuration are passed as given, without validation here.
            return WebServiceInvoker.aitb(instance, webServiceUrl, StringTable.uza(59068), new (string, object)[]
            {
                (StringTable.uza(59753), eEmail),
                (StringTable.uza(59730), productId),
                (StringTable.uza(59712), majorVersion),
                (StringTable.uza(59703), minorVersion),
                (StringTable.uza(59786), features ?? new int[0]),
                (StringTable.uza(59505), numSeats),
                (StringTable.uza(59512), useMultipleActivationsKey),
                (StringTable.uza(59478), qlmVersion),
                (StringTable.uza(59459), vendor),
                (StringTable.uza(59460), userData1),
                (StringTable.uza(59442), affiliateID),
                (StringTable.uza(59454), expiryDate),
                (StringTable.uza(59435), expiryDuration)
            });
        }

        /// <summary>
        /// Differs from CreateActivationKeyWithExpiryDate in taking features as a string. That
        /// string is passed as-is, so a null features value reaches aitb as null rather than as an
        /// empty value.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            string features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration
        )
        {
            return WebServiceInvoker.aitb(instance, webServiceUrl, StringTable.uza(59401), new (string, object)[]
            {
                (StringTable.uza(59628), eEmail),
                (StringTable.uza(59570), productId),
                (StringTable.uza(59576), majorVersion),
                (StringTable.uza(59563), minorVersion),
                (StringTable.uza(59542), features),
                (StringTable.uza(60277), numSeats),
                (StringTable.uza(60240), useMultipleActivationsKey),
                (StringTable.uza(69944), qlmVersion),
                (StringTable.uza(70102), vendor),
                (StringTable.uza(69705), userData1),
                (StringTable.uza(69687), affiliateID),
                (StringTable.uza(69667), expiryDate),
                (StringTable.uza(69843), expiryDuration)
            });
        }

        /// <summary>
        /// Adds the number of keys to create, a floating-seat count, and maintenance and generic
        /// flags to the Ex2 argument set. That gives seventeen pairs in total, in parameter order.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx3(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            string features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            bool maintenance,
            bool generic
        )
        {
            // None of the counts, such as numKeysToCreate or numSeats, is range-checked here. Zero
            // or negative values are forwarded exactly as received.
            return WebServiceInvoker.aitb(instance, webServiceUrl, StringTable.uza(70544), new (string, object)[]
            {
                (StringTable.uza(70232), eEmail),
                (StringTable.uza(70209), productId),
                (StringTable.uza(70223), majorVersion),
                (StringTable.uza(70202), minorVersion),
                (StringTable.uza(70147), features),
                (StringTable.uza(70154), numKeysToCreate),
                (StringTable.uza(70394), numSeats),
                (StringTable.uza(70333), numFloatingSeats),
                (StringTable.uza(70316), useMultipleActivationsKey),
                (StringTable.uza(71061), qlmVersion),
                (StringTable.uza(72644), vendor),
                (StringTable.uza(73213), userData1),
                (StringTable.uza(66914), affiliateID),
                (StringTable.uza(66902), expiryDate),
                (StringTable.uza(66870), expiryDuration),
                (StringTable.uza(66863), maintenance),
                (StringTable.uza(66821), generic)
            });
        }

        /// <summary>
        /// Extends Ex3 with a single extra licenseModel integer, appended as the final pair. All
        /// other arguments are forwarded in the same order as in Ex3.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            string features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            bool maintenance,
            bool generic,
            int licenseModel
        )
        {
            // As in every Create method here, the result of aitb is returned directly, with no
            // parsing or error handling at this level.
            return WebServiceInvoker.aitb(instance, webServiceUrl, StringTable.uza(67021), new (string, object)[]
            {
                (StringTable.uza(66960), eEmail),
                (StringTable.uza(66969), productId),
                (StringTable.uza(66681), majorVersion),
                (StringTable.uza(66660), minorVersion),
                (StringTable.uza(66647), features),
                (StringTable.uza(66654), numKeysToCreate),
                (StringTable.uza(67194), numSeats),
                (StringTable.uza(67169), numFloatingSeats),
                (StringTable.uza(67161), useMultipleActivationsKey),
                (StringTable.uza(69001), qlmVersion),
                (StringTable.uza(69452), vendor),
                (StringTable.uza(69420), userData1),
                (StringTable.uza(69623), affiliateID),
                (StringTable.uza(69591), expiryDate),
                (StringTable.uza(69596), expiryDuration),
                (StringTable.uza(77888), maintenance),
                (StringTable.uza(77867), generic),
                (StringTable.uza(78410), licenseModel)
            });
        }
    }
}
