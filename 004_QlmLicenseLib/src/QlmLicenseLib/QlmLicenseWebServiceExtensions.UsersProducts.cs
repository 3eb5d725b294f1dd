/*
 * Exposes license-server operations as extension methods on QlmLicense: each wrapper packs its
 * arguments into an ordered array of (name, value) pairs and passes it, with the operation name
 * and the service URL, to InvokeWebService, returning the raw reply string. The download and
 * lookup wrappers that take a data-set string by reference pass the reply to ParseDataSetResponse
 * or ParseDateTimeDataSetResponse, which hands back through an out argument the string the wrapper
 * returns. Two parsers, ParseOrganizationResponse and ParseGetProductInfoResponse, build
 * organization and product info objects from reply XML. They accept several spellings of each
 * element name and return null instead of throwing.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Requests a license file for one activation key and computer. The two booleans are sent
        /// as flags named oaep and sign and are not examined here; the reply string is returned
        /// unchanged.
        /// </summary>
        public static string GetLicenseFile(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            // Only the first tuple casts its value to object?, so the implicitly typed array gets
            // the element type (string, object?) that the other methods spell out. Without that
            // cast the tuples have no common type (string, int, bool) and the array does not
            // compile. The names are sent exactly as written, so ComputerID and ProductID start
            // with capitals here while other methods send productID; changing the casing changes
            // the request.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "GetLicenseFile",
                new[]
                {
                    ("activationKey", (object?)activationKey),
                    ("computerKey", computerKey),
                    ("ComputerID", computerID),
                    ("ProductID", productID),
                    ("MajorVersion", majorVersion),
                    ("MinorVersion", minorVersion),
                    ("oaep", oaep),
                    ("sign", sign)
                });
        }

        /// <summary>
        /// Sends the single value eId to the DeleteIllegalComputer operation and returns the
        /// server's reply string without interpreting it.
        /// </summary>
        public static string DeleteIllegalComputer(
            this QlmLicense instance,
            string webServiceUrl,
            string eId)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "DeleteIllegalComputer",
                new (string, object?)[]
                {
                    ("eId", eId)
                });
        }

        /// <summary>
        /// Sends an activation key together with a computer key to ResolveIllegalComputer. The pair
        /// order in the array matches the parameter order, and the reply is returned as received.
        /// </summary>
        public static string ResolveIllegalComputer(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string computerKey)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "ResolveIllegalComputer",
                new (string, object?)[]
                {
                    ("eActivationKey", eActivationKey),
                    ("computerKey", computerKey)
                });
        }

        // AddUserEx5(IQlmCustomerInfo, updateIfExists, createUserAccount)
        public static string AddUserEx5(
            this QlmLicense instance,
            string webServiceUrl,
            IQlmCustomerInfo customerInfo,
            bool updateIfExists,
            bool createUserAccount)
        {
            // Sends the customer-info object itself as one value next to the two flags. How that
            // object is turned into request data is left entirely to InvokeWebService.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "AddUserEx5",
                new (string, object?)[]
                {
                    ("customerInfo", customerInfo),
                    ("updateIfExists", updateIfExists),
                    ("createUserAccount", createUserAccount)
                });
        }

        /// <summary>
        /// Sends eighteen named customer fields; ePreviousEmail comes first and is kept apart from
        /// customerEmail, so both the old and the new address reach the server. Every argument is
        /// forwarded even when empty or null.
        /// </summary>
        public static string UpdateUserEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool privacyConsent)
        {
            // The pair names mirror the parameter names one for one. A parameter added to the
            // signature reaches the server only after a matching pair is added to this list.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateUserEx2",
                new (string, object?)[]
                {
                    ("ePreviousEmail", ePreviousEmail),
                    ("customerName", customerName),
                    ("customerEmail", customerEmail),
                    ("customerPhone", customerPhone),
                    ("customerFax", customerFax),
                    ("customerMobile", customerMobile),
                    ("customerCompany", customerCompany),
                    ("customerAddress1", customerAddress1),
                    ("customerAddress2", customerAddress2),
                    ("customerCity", customerCity),
                    ("customerState", customerState),
                    ("customerZip", customerZip),
                    ("customerCountry", customerCountry),
                    ("customerIP", customerIP),
                    ("customerNotes", customerNotes),
                    ("includeInMailList", includeInMailList),
                    ("affiliateID", affiliateID),
                    ("privacyConsent", privacyConsent)
                });
        }

        /// <summary>
        /// Same field list as UpdateUserEx2, with organizationID appended as a nineteenth value and
        /// sent to the UpdateUserEx3 operation.
        /// </summary>
        public static string UpdateUserEx3(
            this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool privacyConsent,
            int organizationID)
        {
            // Identical to the UpdateUserEx2 list except for the final organizationID pair. Keep
            // the two lists in step when a shared field changes.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateUserEx3",
                new (string, object?)[]
                {
                    ("ePreviousEmail", ePreviousEmail),
                    ("customerName", customerName),
                    ("customerEmail", customerEmail),
                    ("customerPhone", customerPhone),
                    ("customerFax", customerFax),
                    ("customerMobile", customerMobile),
                    ("customerCompany", customerCompany),
                    ("customerAddress1", customerAddress1),
                    ("customerAddress2", customerAddress2),
                    ("customerCity", customerCity),
                    ("customerState", customerState),
                    ("customerZip", customerZip),
                    ("customerCountry", customerCountry),
                    ("customerIP", customerIP),
                    ("customerNotes", customerNotes),
                    ("includeInMailList", includeInMailList),
                    ("affiliateID", affiliateID),
                    ("privacyConsent", privacyConsent),
                    ("organizationID", organizationID)
                });
        }

        // UpdateUserEx4(ePreviousEmail, IQlmCustomerInfo)
        public static string UpdateUserEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            IQlmCustomerInfo customerInfo)
        {
            // Sends the previous email next to a whole customer-info object, which replaces the
            // eighteen separate fields of UpdateUserEx2 and UpdateUserEx3.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateUserEx4",
                new (string, object?)[]
                {
                    ("ePreviousEmail", ePreviousEmail),
                    ("customerInfo", customerInfo)
                });
        }

        /// <summary>
        /// Sends a customer email and a boolean consent value to UpdatePrivacyConsent and returns
        /// the reply unchanged.
        /// </summary>
        public static string UpdatePrivacyConsent(
            this QlmLicense instance,
            string webServiceUrl,
            string eCustomerEmail,
            bool consent)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdatePrivacyConsent",
                new (string, object?)[]
                {
                    ("eCustomerEmail", eCustomerEmail),
                    ("consent", consent)
                });
        }

        /// <summary>
        /// Sends the customer email with the deleteUserAccount flag to DeleteUserEx. Whether an
        /// account is removed depends on the server, not on any check made here.
        /// </summary>
        public static string DeleteUserEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eCustomerEmail,
            bool deleteUserAccount)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "DeleteUserEx",
                new (string, object?)[]
                {
                    ("eCustomerEmail", eCustomerEmail),
                    ("deleteUserAccount", deleteUserAccount)
                });
        }

        /// <summary>
        /// Returns the raw reply of IsLicenseKeyValid as a string; no parsing into a boolean
        /// happens in this method.
        /// </summary>
        public static string IsLicenseKeyValid(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "IsLicenseKeyValid",
                new (string, object?)[]
                {
                    ("eActivationKey", eActivationKey)
                });
        }

        /// <summary>
        /// Asks whether a key is activated for the given computerID, sent under the lowercase name
        /// computerID, unlike the ComputerID sent by GetLicenseFile.
        /// </summary>
        public static string IsLicenseKeyActivated(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string computerID)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "IsLicenseKeyActivated",
                new (string, object?)[]
                {
                    ("eActivationKey", eActivationKey),
                    ("computerID", computerID)
                });
        }

        /// <summary>
        /// Returns the raw reply of GetRemainingActivations; any count in it is not extracted here.
        /// </summary>
        public static string GetRemainingActivations(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "GetRemainingActivations",
                new (string, object?)[]
                {
                    ("eActivationKey", eActivationKey)
                });
        }

        // AddOrganization(QlmOrganizationInfo)
        public static string AddOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            QlmOrganizationInfo organizationInfo)
        {
            // Passes the organization object as one value; its fields are not read or checked
            // before sending.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "AddOrganization",
                new (string, object?)[]
                {
                    ("organizationInfo", organizationInfo)
                });
        }

        /// <summary>
        /// Same request shape as AddOrganization, sent under the operation name UpdateOrganization.
        /// </summary>
        public static string UpdateOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            QlmOrganizationInfo organizationInfo)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateOrganization",
                new (string, object?)[]
                {
                    ("organizationInfo", organizationInfo)
                });
        }

        // DeleteOrganization(QlmOrganizationInfo organizationInfo)
        public static string DeleteOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            QlmOrganizationInfo organizationInfo)
        {
            // Sends the whole organization object to the DeleteOrganization operation, not just an
            // identifier.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "DeleteOrganization",
                new (string, object?)[]
                {
                    ("organizationInfo", organizationInfo)
                });
        }

        // GetOrganization(int organizationID, string eOrganizationName)
        public static string GetOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            int organizationID,
            string eOrganizationName)
        {
            // Sends a numeric ID and a name together. Both are always included, so the caller
            // chooses which of them to fill.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "GetOrganization",
                new (string, object?)[]
                {
                    ("organizationID", organizationID),
                    ("eOrganizationName", eOrganizationName)
                });
        }

        /// <summary>
        /// Builds an organization object from reply XML, or returns null when the string is null or
        /// empty, cannot be parsed, or holds no matching element. A null result therefore does not
        /// say which of these happened.
        /// </summary>
        public static IQlmOrganizationInfo? ParseOrganizationResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;

            // Any exception inside the block, such as malformed XML from XDocument.Parse, is
            // caught and turned into a null result.
            try
            {
                // Parses the raw string directly with XDocument.Parse, while
                // ParseGetProductInfoResponse goes through ParseQlmXmlResponse first.
                XDocument doc = XDocument.Parse(response);

                // Searches the whole document, at any depth, for the first QlmOrganizationInfo
                // element, then OrganizationInfo, then Organization. For example, a reply holding
                // only an Organization element is still accepted, but if both names appear,
                // QlmOrganizationInfo wins.
                XElement? xOrg = doc.Descendants("QlmOrganizationInfo").FirstOrDefault()
                                ?? doc.Descendants("OrganizationInfo").FirstOrDefault()
                                ?? doc.Descendants("Organization").FirstOrDefault();

                if (xOrg == null)
                    return null;

                // Fields are read only from direct children of the element that was found. For
                // each field the first spelling present wins, even if its text is empty: an empty
                // OrganizationID element stops the fallback to OrganizationId, and TryParse then
                // gives 0. Missing numbers become 0 and missing strings become empty. The flag is
                // true only for text bool.TryParse accepts as true, so "True" gives true while "1"
                // gives false.
                QlmOrganizationInfo info = new QlmOrganizationInfo
                {
                    OrganizationID = int.TryParse(xOrg.Element("OrganizationID")?.Value
                                              ?? xOrg.Element("OrganizationId")?.Value, out int x1) ? x1 : 0,

                    OrganizationName = xOrg.Element("OrganizationName")?.Value
                                       ?? xOrg.Element("Name")?.Value
                                       ?? string.Empty,

                    OrganizationNotes = xOrg.Element("OrganizationNotes")?.Value
                                        ?? xOrg.Element("Notes")?.Value
                                        ?? string.Empty,

                    PrimaryContactID = int.TryParse(xOrg.Element("PrimaryContactID")?.Value
                                                   ?? xOrg.Element("PrimaryContactId")?.Value, out int x2) ? x2 : 0,

                    SecondaryContactID = int.TryParse(xOrg.Element("SecondaryContactID")?.Value
                                                     ?? xOrg.Element("SecondaryContactId")?.Value, out int x3) ? x3 : 0,

                    UserGroupID = xOrg.Element("UserGroupID")?.Value
                                  ?? xOrg.Element("UserGroupId")?.Value
                                  ?? string.Empty,

                    Domains = xOrg.Element("Domains")?.Value
                              ?? string.Empty,

                    AllowOrganizationUsersToAcquireLicenses = bool.TryParse(xOrg.Element("AllowOrganizationUsersToAcquireLicenses")?.Value, out bool x4) && x4
                };

                // Returns the concrete QlmOrganizationInfo through the IQlmOrganizationInfo?
                // return type.
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Calls Ping with no parameter array and returns its reply string.
        /// </summary>
        public static string Ping(this QlmLicense instance, string webServiceUrl)
        {
            return InvokeWebService(instance, webServiceUrl, "Ping");
        }

        /// <summary>
        /// Calls TestUrl the same way as Ping, with only the URL and the operation name.
        /// </summary>
        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            return InvokeWebService(instance, webServiceUrl, "TestUrl");
        }

        /// <summary>
        /// Sends a single eFeature value and returns the reply without turning it into a boolean.
        /// </summary>
        public static string IsOperationEnabled(
            this QlmLicense instance,
            string webServiceUrl,
            string eFeature)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "IsOperationEnabled",
                new (string, object?)[]
                {
                    ("eFeature", eFeature)
                });
        }

        // DownloadProducts(string, ref DateTime, ref string dataSet)
        public static string DownloadProducts(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastProductUpdate,
            ref string dataSet)
        {
            // Sends the current lastProductUpdate value along with the request, before it can be
            // overwritten below.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "DownloadProducts",
                new (string, object?)[]
                {
                    ("eRequest", eRequest),
                    ("lastProductUpdate", lastProductUpdate)
                });

            // The first argument is evaluated before the call, so the helper receives the raw
            // reply, while out response then replaces that variable with the string the method
            // returns. The key name lastProductUpdate matches the request pair, and the timestamp
            // and data set are passed by reference so the helper can write them back to the
            // caller.
            ParseDateTimeDataSetResponse(
                response,
                "lastProductUpdate",
                ref lastProductUpdate,
                ref dataSet,
                out response);

            // Returns the value produced by the parse helper, not the raw reply from the service.
            return response;
        }

        /// <summary>
        /// Uploads a product XML string with a UTC timestamp and an overwrite flag. No parsing or
        /// validation of the XML happens here.
        /// </summary>
        public static string UploadProductsEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eVersion,
            string productsXml,
            DateTime updatedUtcDate,
            bool overwrite)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UploadProductsEx2",
                new (string, object?)[]
                {
                    ("eVersion", eVersion),
                    ("productsXml", productsXml),
                    ("updatedUtcDate", updatedUtcDate),
                    ("overwrite", overwrite)
                });
        }

        /// <summary>
        /// Sends version information for one product and version. Here productID is lowercase while
        /// MajorVersion and MinorVersion are capitalised; the names are sent exactly as written.
        /// </summary>
        public static string UpdateProductLatestVersionInformation(
            this QlmLicense instance,
            string webServiceUrl,
            string eXmlVersionInformation,
            int productID,
            int majorVersion,
            int minorVersion)
        {
            // The pair order follows the parameter order; the reply is returned unchanged.
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateProductLatestVersionInformation",
                new (string, object?)[]
                {
                    ("eXmlVersionInformation", eXmlVersionInformation),
                    ("productID", productID),
                    ("MajorVersion", majorVersion),
                    ("MinorVersion", minorVersion)
                });
        }

        // DownloadAffiliates(string, ref DateTime, ref string dataSet)
        public static string DownloadAffiliates(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastAffiliateUpdate,
            ref string dataSet)
        {
            // Works like DownloadProducts: the current lastAffiliateUpdate value goes out with the
            // request.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "DownloadAffiliates",
                new (string, object?)[]
                {
                    ("eRequest", eRequest),
                    ("lastAffiliateUpdate", lastAffiliateUpdate)
                });

            // Passes the same name lastAffiliateUpdate that was used as the request key, and
            // replaces response with the helper's out value.
            ParseDateTimeDataSetResponse(
                response,
                "lastAffiliateUpdate",
                ref lastAffiliateUpdate,
                ref dataSet,
                out response);

            return response;
        }

        // GetUserGroup(string eUsername, ref string dataSet)
        public static string GetUserGroup(
            this QlmLicense instance,
            string webServiceUrl,
            string eUsername,
            ref string dataSet)
        {
            // Sends only the username. There is no timestamp, so the plain data-set helper is used
            // below.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "GetUserGroup",
                new (string, object?)[]
                {
                    ("eUsername", eUsername)
                });

            // The raw reply goes in as the first argument, and the dataSet reference and the
            // returned string come back from the helper.
            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        // DownloadComputerProperties(string eActivationKey, ref string dataSet)
        public static string DownloadComputerProperties(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            ref string dataSet)
        {
            // Sends the activation key, then runs the reply through ParseDataSetResponse in the
            // same way as GetUserGroup.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "DownloadComputerProperties",
                new (string, object?)[]
                {
                    ("eActivationKey", eActivationKey)
                });

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        // DownloadOrganizations(string eRequest, ref DateTime lastUpdate, ref string dataSet)
        public static string DownloadOrganizations(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastUpdate,
            ref string dataSet)
        {
            // The request key here is the generic lastUpdate rather than a name tied to the
            // entity, and the same name is passed to the parse helper below.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "DownloadOrganizations",
                new (string, object?)[]
                {
                    ("eRequest", eRequest),
                    ("lastUpdate", lastUpdate)
                });

            // Hands back the updated lastUpdate and dataSet through the ref arguments, and the
            // returned string through out response.
            ParseDateTimeDataSetResponse(
                response,
                "lastUpdate",
                ref lastUpdate,
                ref dataSet,
                out response);

            return response;
        }

        // GetOrganizations(string eFilter, ref string dataSet)
        public static string GetOrganizations(
            this QlmLicense instance,
            string webServiceUrl,
            string eFilter,
            ref string dataSet)
        {
            // Sends a filter string, then extracts the data set with the plain helper, which has
            // no timestamp argument.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "GetOrganizations",
                new (string, object?)[]
                {
                    ("eFilter", eFilter)
                });

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Sends only the organization value to UpdateCustomersOrganizationByDomain. Any customers
        /// affected are determined by the server.
        /// </summary>
        public static string UpdateCustomersOrganizationByDomain(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateCustomersOrganizationByDomain",
                new (string, object?)[]
                {
                    ("eOrganization", eOrganization)
                });
        }

        /// <summary>
        /// Sends the organization value with one customer email to UpdateCustomerOrganization.
        /// </summary>
        public static string UpdateCustomerOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            string customerEmail)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateCustomerOrganization",
                new (string, object?)[]
                {
                    ("eOrganization", eOrganization),
                    ("customerEmail", customerEmail)
                });
        }

        /// <summary>
        /// Sends the two contact IDs under the capitalised names PrimaryContactID and
        /// SecondaryContactID, as written.
        /// </summary>
        public static string UpdateOrganizationContacts(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            int primaryContactID,
            int secondaryContactID)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UpdateOrganizationContacts",
                new (string, object?)[]
                {
                    ("eOrganization", eOrganization),
                    ("PrimaryContactID", primaryContactID),
                    ("SecondaryContactID", secondaryContactID)
                });
        }

        /// <summary>
        /// Uploads a queries XML string and returns the reply without parsing it.
        /// </summary>
        public static string UploadQueries(
            this QlmLicense instance,
            string webServiceUrl,
            string eQueriesXml)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "UploadQueries",
                new (string, object?)[]
                {
                    ("eQueriesXml", eQueriesXml)
                });
        }

        // DownloadQueries(string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        public static string DownloadQueries(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastQueriesUpdate,
            ref string dataSet)
        {
            // Same pattern as the other timestamped downloads, using the name lastQueriesUpdate
            // both as the request key and for the parse.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "DownloadQueries",
                new (string, object?)[]
                {
                    ("eRequest", eRequest),
                    ("lastQueriesUpdate", lastQueriesUpdate)
                });

            // After this call, response holds the helper's output, while lastQueriesUpdate and
            // dataSet may have been rewritten for the caller.
            ParseDateTimeDataSetResponse(
                response,
                "lastQueriesUpdate",
                ref lastQueriesUpdate,
                ref dataSet,
                out response);

            return response;
        }

        // DownloadVendors(string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        public static string DownloadVendors(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastVendorUpdate,
            ref string dataSet)
        {
            // Sends the current lastVendorUpdate value; the reply is then parsed with the same key
            // name.
            string response = InvokeWebService(
                instance,
                webServiceUrl,
                "DownloadVendors",
                new (string, object?)[]
                {
                    ("eRequest", eRequest),
                    ("lastVendorUpdate", lastVendorUpdate)
                });

            ParseDateTimeDataSetResponse(
                response,
                "lastVendorUpdate",
                ref lastVendorUpdate,
                ref dataSet,
                out response);

            return response;
        }

        /// <summary>
        /// Looks up a product by the vendor's product ID. The reply is returned raw and is meant to
        /// be passed to ParseGetProductByVendorProductIDResponse.
        /// </summary>
        public static string GetProductByVendorProductID(
            this QlmLicense instance,
            string webServiceUrl,
            string vendorProductID)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "GetProductByVendorProductID",
                new (string, object?)[]
                {
                    ("vendorProductID", vendorProductID)
                });
        }

        /// <summary>
        /// A static helper, not an extension method, that reads the product ID, major and minor
        /// version, and a result string out of a GetProductByVendorProductID reply.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(
            string response,
            out int productID,
            out int major,
            out int minor,
            out string? result)
        {
            // Forwards all four out parameters and the boolean result of ParseProductInfoResponse
            // unchanged.
            return ParseProductInfoResponse(response, out productID, out major, out minor, out result);
        }

        /// <summary>
        /// Sends a product name together with an ID and version numbers under the lowercase names
        /// major and minor. Its reply can be read with ParseGetProductInfoResponse.
        /// </summary>
        public static string GetProductInfo(
            this QlmLicense instance,
            string webServiceUrl,
            string eProductName,
            int productID,
            int major,
            int minor)
        {
            return InvokeWebService(
                instance,
                webServiceUrl,
                "GetProductInfo",
                new (string, object?)[]
                {
                    ("eProductName", eProductName),
                    ("productID", productID),
                    ("major", major),
                    ("minor", minor)
                });
        }

        /// <summary>
        /// Builds a product-info object from reply XML. Null or empty input, a null document from
        /// ParseQlmXmlResponse, no matching element, or any exception all give null.
        /// </summary>
        public static IQlmProductInfo? ParseGetProductInfoResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;

            try
            {
                // Uses ParseQlmXmlResponse instead of XDocument.Parse, and treats its null result
                // as a failed parse.
                XDocument? doc = ParseQlmXmlResponse(response);
                if (doc == null)
                    return null;

                // Looks for the first QlmProductInfo element anywhere in the document, then
                // ProductInfo, then Product.
                XElement? xProduct = doc.Descendants("QlmProductInfo").FirstOrDefault()
                                    ?? doc.Descendants("ProductInfo").FirstOrDefault()
                                    ?? doc.Descendants("Product").FirstOrDefault();

                if (xProduct == null)
                    return null;

                // Only ProductID and ProductName have a second spelling; MajorVersion and
                // MinorVersion must use exactly those names. For example, a MajorVersion of "x" or
                // a missing element gives 0.
                QlmProductInfo info = new QlmProductInfo
                {
                    ProductID = int.TryParse(xProduct.Element("ProductID")?.Value
                                        ?? xProduct.Element("ProductId")?.Value, out int x1) ? x1 : 0,

                    ProductName = xProduct.Element("ProductName")?.Value
                                  ?? xProduct.Element("Name")?.Value
                                  ?? string.Empty,

                    MajorVersion = int.TryParse(xProduct.Element("MajorVersion")?.Value, out int x2) ? x2 : 0,

                    MinorVersion = int.TryParse(xProduct.Element("MinorVersion")?.Value, out int x3) ? x3 : 0,

                    Features = xProduct.Element("Features")?.Value ?? string.Empty,

                    LatestVersion = xProduct.Element("LatestVersion")?.Value ?? string.Empty,
                    LatestVersionUrl = xProduct.Element("LatestVersionUrl")?.Value ?? string.Empty,
                    LatestVersionNotes = xProduct.Element("LatestVersionNotes")?.Value ?? string.Empty,

                    ProductData = xProduct.Element("ProductData")?.Value ?? string.Empty
                };

                // ReleaseDate is set only when DateTime.TryParse, which uses the current culture,
                // accepts the text. Otherwise it keeps whatever value the new object was created
                // with.
                if (DateTime.TryParse(xProduct.Element("ReleaseDate")?.Value, out DateTime releaseDate))
                    info.ReleaseDate = releaseDate;

                return info;
            }
            catch
            {
                // Any exception while reading the XML ends up here, so callers see null instead of
                // an exception.
                return null;
            }
        }
    }
}
