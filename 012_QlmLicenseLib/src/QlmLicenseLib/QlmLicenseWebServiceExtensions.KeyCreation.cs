/*
 * Parses XML replies from the license web service into plain out values, and builds activation-key
 * requests for that service. Each Parse method loads the reply with XMLHelpers.GetDocumentElement
 * and treats a found root element as success. It then reads optional child elements and keeps
 * defaults where an element is missing or its text does not parse. The Create and Issue extension
 * methods share one pattern: resolve a web method name through StringTable.Resolve, pair each
 * argument with a resolved parameter name, and hand the tuples with the service URL to the
 * instance's CreateActivationKey overload. None of these methods keeps state between calls.
 */
using System.Xml.Linq;
using System;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Reads a product ID, major and minor version numbers and a result text from one reply. It
        /// returns true whenever a document element is found, even if none of the expected children
        /// are present.
        /// </summary>
        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            // Defaults are set before the try, so every out value is assigned on every path. A
            // value parsed before an exception keeps its parsed value even though the method then
            // returns false.
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;

            try
            {
                // Success depends only on the root element being found; a missing child element
                // never turns the result into false.
                XElement element = XMLHelpers.GetDocumentElement(response);
                bool success = element != null;

                if (success)
                {
                    // QlmLicense.XMAL_ID is passed as a second tag name, so the lookup is not
                    // limited to PRODUCT_ID_TAG.
                    XElement productIDElem = XMLHelpers.GetChildElement(element, XML_Tag.PRODUCT_ID_TAG, QlmLicense.XMAL_ID);
                    // Text "42" sets productID to 42. Text "4.2", "abc" or empty text fails
                    // int.TryParse, so productID stays 0, the same as when the element is absent.
                    if ((productIDElem != null) && int.TryParse(XMLHelpers.GetElementValue(productIDElem), out int prodID))
                    {
                        productID = prodID;
                    }

                    // Three tag names are passed for the major version, so differently tagged
                    // replies reach the same out value. Text such as "v3" fails to parse and
                    // leaves 0.
                    XElement majorVerElem = XMLHelpers.GetChildElement(element, XML_Tag.MAJOR_VERSION_TAG, XML_Tag.VERSION_MAJOR_TAG, XML_Tag.VERSION_MAJOR_TAG_MOSY);
                    if ((majorVerElem != null) && int.TryParse(XMLHelpers.GetElementValue(majorVerElem), out int majorVer))
                    {
                        majorVersion = majorVer;
                    }

                    // The minor version is read the same way, with its own three tag names and 0
                    // as the value for missing or unreadable text.
                    XElement minorVerElem = XMLHelpers.GetChildElement(element, XML_Tag.VERSION_MINOR_TAG, XML_Tag.VERSION_MINOR_TAG_ALT, XML_Tag.VERSION_MINOR_TAG_MOSY);
                    if ((minorVerElem != null) && int.TryParse(XMLHelpers.GetElementValue(minorVerElem), out int minorVer))
                    {
                        minorVersion = minorVer;
                    }

                    // get the result
                    XElement resultElem = XMLHelpers.GetChildElement(element, XML_Tag.RESULT_TAG, XML_Tag.INFO_TAG);
                    // Without a result or info element, result stays the empty string set at the
                    // top.
                    if (resultElem != null)
                    {
                        result = XMLHelpers.GetElementValue(resultElem);
                    }
                }

                // A true return alone does not say the numbers were present. A productID or
                // version of 0 is the only trace of a missing or unreadable element.
                return success;
            }
            catch (Exception)
            {
                // Any exception is swallowed and reported as false, with the out values as far as
                // they had been filled.
                return false;
            }
        }

        /// <summary>
        /// Builds an organization record from the first organization or customer element and also
        /// reads the result text. As in ParseProductInfoResponse, true only means a root element
        /// was found.
        /// </summary>
        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            // orgInfo stays null unless an organization or customer element exists, so callers can
            // test it for null to tell whether organization data came back.
            orgInfo = null;
            result = string.Empty;

            try
            {
                XElement element = XMLHelpers.GetDocumentElement(response);
                bool success = element != null;

                if (success)
                {
                    // get the organization
                    XElement orgElem = XMLHelpers.GetChildElement(element, XML_Tag.ORGANIZATION_TAG, XML_Tag.CUSTOMER_TAG);
                    if (orgElem != null)
                    {
                        // Fields are filled one by one. A missing or unparseable child leaves that
                        // property at whatever value a new QlmOrganizationInfo holds.
                        QlmOrganizationInfo info = new();

                        XElement customerNumElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.CUSTOMER_NO_TAG, XML_Tag.CUSTOMER_CUSTOMER_TAG);
                        // The customer number is parsed as long, so a value such as 3000000000,
                        // beyond int range, is still accepted. Non-numeric text leaves
                        // CustomerNumber untouched.
                        if ((customerNumElem != null) && long.TryParse(XMLHelpers.GetElementValue(customerNumElem), out long custNum))
                        {
                            info.CustomerNumber = custNum;
                        }

                        // ORGANIZATION_TAG is searched again, this time inside orgElem, to read
                        // the organization name.
                        XElement orgNameElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.ORGANIZATION_TAG);
                        if (orgNameElem != null)
                        {
                            info.OrganizationName = XMLHelpers.GetElementValue(orgNameElem);
                        }

                        XElement orgDeptElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.DEPARTMENT_TAG);
                        if (orgDeptElem != null)
                        {
                            info.Department = XMLHelpers.GetElementValue(orgDeptElem);
                        }

                        XElement orgAddr1Elem = XMLHelpers.GetChildElement(orgElem, XML_Tag.ADDRESS1_TAG);
                        if (orgAddr1Elem != null)
                        {
                            info.Address1 = XMLHelpers.GetElementValue(orgAddr1Elem);
                        }

                        XElement orgAddr2Elem = XMLHelpers.GetChildElement(orgElem, XML_Tag.ADDRESS2_TAG);
                        if (orgAddr2Elem != null)
                        {
                            info.Address2 = XMLHelpers.GetElementValue(orgAddr2Elem);
                        }

                        XElement orgZIPElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.ZIP_TAG);
                        // ZIP is parsed as int. "01234" becomes 1234, losing the leading zero, and
                        // text like "SW1A 1AA" fails the parse, so ZIP keeps its initial value.
                        if ((orgZIPElem != null) && int.TryParse(XMLHelpers.GetElementValue(orgZIPElem), out int zip))
                        {
                            info.ZIP = zip;
                        }

                        XElement orgCityElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.CITY_TAG);
                        if (orgCityElem != null)
                        {
                            info.City = XMLHelpers.GetElementValue(orgCityElem);
                        }

                        XElement orgPhoneElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.PHONE_TAG);
                        if (orgPhoneElem != null)
                        {
                            info.Phone = XMLHelpers.GetElementValue(orgPhoneElem);
                        }

                        XElement orgFaxElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.FAX_TAG);
                        if (orgFaxElem != null)
                        {
                            info.Fax = XMLHelpers.GetElementValue(orgFaxElem);
                        }

                        XElement orgVATNumberElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.VAT_NUMBER_TAG);
                        if (orgVATNumberElem != null)
                        {
                            info.VATNumber = XMLHelpers.GetElementValue(orgVATNumberElem);
                        }

                        // Country is looked up under two tag names, like the organization element
                        // itself.
                        XElement orgCountryElem = XMLHelpers.GetChildElement(orgElem, XML_Tag.COUNTRY_TAG, XML_Tag.CUSTOMER_COUNTRY_TAG);
                        if (orgCountryElem != null)
                        {
                            info.Country = XMLHelpers.GetElementValue(orgCountryElem);
                        }

                        // orgInfo is assigned only after all fields are read, so an exception
                        // while reading them leaves orgInfo null. An exception in the later result
                        // lookup keeps it set while false is returned.
                        orgInfo = info;
                    }

                    // get the result
                    XElement resultElem = XMLHelpers.GetChildElement(element, XML_Tag.RESULT_TAG, XML_Tag.INFO_TAG);
                    // As in the product parser, result stays empty when no result or info element
                    // exists.
                    if (resultElem != null)
                    {
                        result = XMLHelpers.GetElementValue(resultElem);
                    }
                }

                return success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Delegates entirely to QlmLicense.ParseCompressedDataSetResponse, supplying
        /// COMPRESSED_DATASET_TAG as the element to look for. Both out values and the return come
        /// from that call.
        /// </summary>
        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            return QlmLicense.ParseCompressedDataSetResponse(response, XML_Tag.COMPRESSED_DATASET_TAG, out compressedDataSet, out result);
        }

        /// <summary>
        /// Requests an activation key by naming a web method and sending each argument as a (name,
        /// value) tuple. The key string comes back unchanged from the instance's
        /// CreateActivationKey overload.
        /// </summary>
        public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            // Both the method name and the parameter names are resolved through
            // StringTable.Resolve on every call rather than cached here.
            string method = StringTable.Resolve(103227);

            // features ?? [] sends an empty int array instead of null when no features are given.
            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(103240), eEmail),
                (StringTable.Resolve(108390), productId),
                (StringTable.Resolve(108474), majorVersion),
                (StringTable.Resolve(108469), minorVersion),
                (StringTable.Resolve(108448), features ?? []),
                (StringTable.Resolve(108447), numSeats),
                (StringTable.Resolve(108542), useMultipleActivationsKey),
                (StringTable.Resolve(108484), qlmVersion),
                (StringTable.Resolve(108037), vendor),
                (StringTable.Resolve(108158), userData1),
                (StringTable.Resolve(114128), affiliateID)
                );

            return activationKey;
        }

        /// <summary>
        /// Same request shape as CreateActivationKey with its own resolved names, adding expiryDate
        /// and expiryDuration as the last two pairs. No check between the two is made here.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            string method = StringTable.Resolve(113755);

            // features is replaced by an empty array when null, as in CreateActivationKey.
            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(113849), eEmail),
                (StringTable.Resolve(114556), productId),
                (StringTable.Resolve(114541), majorVersion),
                (StringTable.Resolve(114610), minorVersion),
                (StringTable.Resolve(112043), features ?? []),
                (StringTable.Resolve(112027), numSeats),
                (StringTable.Resolve(112018), useMultipleActivationsKey),
                (StringTable.Resolve(112120), qlmVersion),
                (StringTable.Resolve(112106), vendor),
                (StringTable.Resolve(112096), userData1),
                (StringTable.Resolve(111756), affiliateID),
                (StringTable.Resolve(111864), expiryDate),
                (StringTable.Resolve(111855), expiryDuration)
                );

            return activationKey;
        }

        /// <summary>
        /// Unlike the int[] variants, features is a string here and is forwarded as given, so a
        /// null string is sent as null rather than replaced.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            string method = StringTable.Resolve(111832);

            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(112423), eEmail),
                (StringTable.Resolve(112412), productId),
                (StringTable.Resolve(112502), majorVersion),
                (StringTable.Resolve(112618), minorVersion),
                (StringTable.Resolve(112604), features),
                (StringTable.Resolve(112186), numSeats),
                (StringTable.Resolve(110759), useMultipleActivationsKey),
                (StringTable.Resolve(115313), qlmVersion),
                (StringTable.Resolve(115288), vendor),
                (StringTable.Resolve(122172), userData1),
                (StringTable.Resolve(122158), affiliateID),
                (StringTable.Resolve(122381), expiryDate),
                (StringTable.Resolve(122466), expiryDuration)
                );

            return activationKey;
        }

        /// <summary>
        /// Extends the Ex2 request with numKeysToCreate, numFloatingSeats, maintenance and generic.
        /// Every value still travels as one resolved name paired with the raw argument.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            string method = StringTable.Resolve(126349);

            // features is a string here as well and passes through without a null substitute.
            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(126418), eEmail),
                (StringTable.Resolve(126152), productId),
                (StringTable.Resolve(126770), majorVersion),
                (StringTable.Resolve(126756), minorVersion),
                (StringTable.Resolve(126607), features),
                (StringTable.Resolve(124747), numKeysToCreate),
                (StringTable.Resolve(124912), numSeats),
                (StringTable.Resolve(124484), numFloatingSeats),
                (StringTable.Resolve(122960), useMultipleActivationsKey),
                (StringTable.Resolve(123070), qlmVersion),
                (StringTable.Resolve(123802), vendor),
                (StringTable.Resolve(123437), userData1),
                (StringTable.Resolve(123507), affiliateID),
                (StringTable.Resolve(123467), expiryDate),
                (StringTable.Resolve(130792), expiryDuration),
                (StringTable.Resolve(129286), maintenance),
                (StringTable.Resolve(129946), generic)
                );

            return activationKey;
        }

        /// <summary>
        /// Identical to Ex3 except that licenseModel is appended as the final pair. Callers
        /// switching from Ex3 only add that last argument.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            string method = StringTable.Resolve(129999);

            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(129639), eEmail),
                (StringTable.Resolve(128475), productId),
                (StringTable.Resolve(128465), majorVersion),
                (StringTable.Resolve(128460), minorVersion),
                (StringTable.Resolve(128080), features),
                (StringTable.Resolve(128797), numKeysToCreate),
                (StringTable.Resolve(128887), numSeats),
                (StringTable.Resolve(128900), numFloatingSeats),
                (StringTable.Resolve(129003), useMultipleActivationsKey),
                (StringTable.Resolve(128977), qlmVersion),
                (StringTable.Resolve(128974), vendor),
                (StringTable.Resolve(128964), userData1),
                (StringTable.Resolve(128619), affiliateID),
                (StringTable.Resolve(68794), expiryDate),
                (StringTable.Resolve(68791), expiryDuration),
                (StringTable.Resolve(68768), maintenance),
                (StringTable.Resolve(68748), generic),
                (StringTable.Resolve(67907), licenseModel)
                );

            return activationKey;
        }

        /// <summary>
        /// Sends the whole QlmArguments object as a single value next to the email. How its
        /// contents reach the service is decided by the CreateActivationKey overload, not here.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            string method = StringTable.Resolve(68143);

            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(68186), eEmail),
                (StringTable.Resolve(68179), args)
                );

            return activationKey;
        }

        /// <summary>
        /// Its parameter order differs from the Create variants: key counts and the maintenance and
        /// generic flags come before qlmVersion and features. Positional calls copied from Ex4
        /// would bind values to the wrong parameters. It adds orderID, orderStatus and comment to
        /// the request.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            string method = StringTable.Resolve(66359);

            // The tuples follow the signature order. features takes an int array again and is
            // replaced by an empty array when null.
            string activationKey = instance.CreateActivationKey(webServiceUrl, method,
                (StringTable.Resolve(66329), eEmail),
                (StringTable.Resolve(66322), productId),
                (StringTable.Resolve(66312), majorVersion),
                (StringTable.Resolve(66427), minorVersion),
                (StringTable.Resolve(66422), numKeysToIssue),
                (StringTable.Resolve(66378), numSeats),
                (StringTable.Resolve(66374), numFloatingSeats),
                (StringTable.Resolve(66485), maintenance),
                (StringTable.Resolve(66556), generic),
                (StringTable.Resolve(66507), multipleActivationsKey),
                (StringTable.Resolve(66077), qlmVersion),
                (StringTable.Resolve(66062), features ?? []),
                (StringTable.Resolve(71720), userData1),
                (StringTable.Resolve(71718), affiliateID),
                (StringTable.Resolve(71698), expiryDate),
                (StringTable.Resolve(71695), expiryDuration),
                (StringTable.Resolve(71800), orderID),
                (StringTable.Resolve(71792), orderStatus),
                (StringTable.Resolve(71788), comment),
                (StringTable.Resolve(71780), licenseModel)
                );

            // The key is returned exactly as CreateActivationKey produced it; no check or parsing
            // happens here.
            return activationKey;
        }
    }
}
