using System;
using System.Linq;
using WSI.QualityLicensingManager.LicensingAPI;
using WSI.QualityLicensingManager.LicensingAPI.DataObjects;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Release Activation Key -> unlink the activation key from the machine, allowing the activation key to be reused on another machine.
        /// </summary>
        public static string ReleaseKeyEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string fieldName,
            string eFieldValue,
            string computerID,
            string computerKey,
            bool logRelease,
            bool useActivationCount,
            bool adminMode)
        {
            // The key strings are the parameter names the server receives, so they must stay
            // spelled exactly as shown. The C# parameter names can change freely. computerID and
            // computerKey go out under the "e"-prefixed keys "eComputerID" and "eComputerKey".
            var parameters = new (string Key, object? Value)[]
            {
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("eComputerID", computerID),
                ("eComputerKey", computerKey),
                ("logRelease", logRelease),
                ("useActivationCount", useActivationCount),
                ("adminMode", adminMode)
            };

            // nameof ties the operation name to the IQlmLicenseWebService member, so renaming that
            // member changes which operation is requested. The server's reply string is returned
            // as it comes back.
            return LicenseWebServiceCaller.Execute(
                instance,
                webServiceUrl,
                nameof(IQlmLicenseWebService.ReleaseKeyEx4),
                parameters);
        }

        /// <summary>
        /// Delete license based on a custom license field -> Deletes the license, and the license is permanently removed from the system.
        /// </summary>
        public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("historyTable", historyTable)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteLicense), parameters);
        }

        /// <summary>
        /// Unlike most methods here, this one sends the computer values as "computerId" and
        /// "computerKey", with no "e" prefix. Keep those key spellings as they are.
        /// </summary>
        public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerId", computerId),
                ("computerKey", computerKey),
                ("historyTable", historyTable)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteMultipleActivationsKeyLicenseEx), parameters);
        }

        /// <summary>
        /// Sends only the key and the computer ID. DeleteLicenseFromHistoryTableEx below sends the
        /// same two keys plus "licenseID".
        /// </summary>
        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteLicenseFromHistoryTable), parameters);
        }

        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID),
                ("licenseID", licenseID)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteLicenseFromHistoryTableEx), parameters);
        }

        /// <summary>
        /// activationKey goes out as "activationKey", while the computer values use "eComputerKey"
        /// and "eComputerID". majorVersion and minorVersion are sent as "licenseVersionMajor" and
        /// "licenseVersionMinor", not under their own names.
        /// </summary>
        public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("activationKey", activationKey),
                ("eComputerKey", computerKey),
                ("eComputerID", computerID),
                ("productID", productID),
                ("licenseVersionMajor", majorVersion),
                ("licenseVersionMinor", minorVersion),
                ("oaep", oaep),
                ("sign", sign)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetLicenseFile), parameters);
        }

        /// <summary>
        /// Delete illegal computer record.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eId">The ID of the illegal computer to be deleted.</param>
        public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eId", eId)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteIllegalComputer), parameters);
        }

        /// <summary>
        /// Resolve illegal computer which sets lgcActviate to TRUE for the corresponding entry in the illegalcomputers table.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eActivationKey">The activation key.</param>
        /// <param name="computerKey">The client computer key (key of the computer on which the user is trying to activate at that time).</param>
        /// <returns>An empty string if the call succeed, otherwise it will return an error message.</returns>
        public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey),
                ("eComputerKey", computerKey)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.ResolveIllegalComputer), parameters);
        }

        /// <summary>
        /// Add a user to the qlm_customers table.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="customerInfo">Customer Information object.</param>
        /// <param name="updateIfExists">If true, will update the user using customer info if it already exists, otherwise returns an error 'The user already exists'</param>
        /// <param name="createUserAccount">If true, will subscribe the customer to a virtual user</param>
        public static string AddUserEx5(this QlmLicense instance,
            string webServiceUrl,
            IQlmCustomerInfo customerInfo,
            bool updateIfExists,
            bool createUserAccount)
        {
            // customerInfo is passed as one object value, not split into separate keys. How it is
            // written into the request is left to LicenseWebServiceCaller.
            var parameters = new (string Key, object? Value)[]
            {
                ("customerInfo", customerInfo),
                ("updateIfExists", updateIfExists),
                ("createUserAccount", createUserAccount)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.AddUserEx5), parameters);

        }

        /// <summary>
        /// Sends the same keys in the same order as UpdateUserEx3, except "organizationID", which
        /// only UpdateUserEx3 adds.
        /// </summary>
        public static string UpdateUserEx2(this QlmLicense instance,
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
            var parameters = new (string Key, object? Value)[]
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
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateUserEx2), parameters);
        }

        /// <summary>
        /// Same keys as UpdateUserEx2, with "organizationID" appended last.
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
            var parameters = new (string Key, object? Value)[]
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
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateUserEx3), parameters);
        }

        /// <summary>
        /// Update a customer.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="ePreviousEmail">The customer email to be updated. The customer information which defined in customerInfo will replace the information corresponding to this email.</param>
        /// <param name="customerInfo">Customer Information Object.</param>
        public static string UpdateUserEx4(this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            IQlmCustomerInfo customerInfo)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("ePreviousEmail", ePreviousEmail),
                ("customerInfo", customerInfo)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateUserEx4), parameters);
        }

        /// <summary>
        /// Update the privacy consent for a the customer corresponding to the given email. If the given email does not exist in the table qlm_customers, nothing will happen
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eCustomerEmail">The customer's email</param>
        /// <param name="consent">The customer privacy consent value</param>
        public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eCustomerEmail", eCustomerEmail),
                ("consent", consent)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdatePrivacyConsent), parameters);
        }

        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eCustomerEmail", eCustomerEmail),
                ("deleteUserAccount", deleteUserAccount)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteUserEx), parameters);
        }

        /// <summary>
        /// Returns true or false depending on whether or not the activation key is valid or not. This is a boolean operation.
        /// M means success, F means failure.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eActivationKey">The activation key.</param>
        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            // The reply is returned raw, so callers read the marker text themselves. Nothing here
            // turns it into a bool.
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.IsLicenseKeyValid), parameters);
        }

        /// <summary>
        /// Returns true or false depending on whether or not the activation key is activated or not. This is a boolean operation.
        /// M means success ( IF PRODUCT IS ACTIVATED ), F means failure.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eActivationKey">The activation key.</param>
        /// <param name="computerID">The ID of the computer - the machine already activated.</param>
        public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey),
                ("eComputerID", computerID)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.IsLicenseKeyActivated), parameters);
        }

        /// <summary>
        /// Returns the amount of remaining activations of an activation key.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eActivationKey">The activation key.</param>
        /// <returns>A string representing the number of remaining activations for the specified activation key.</returns>
        public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            // The count comes back as text, and turning it into a number is left to the caller.
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetRemainingActivations), parameters);
        }

        /// <summary>
        /// Add organization.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="organizationInfo">Organization information object.</param>
        public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            // The whole QlmOrganizationInfo is sent under one key. UpdateOrganization and
            // DeleteOrganization send the same single key.
            var parameters = new (string Key, object? Value)[]
            {
                ("organizationInfo", organizationInfo)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.AddOrganization), parameters);
        }

        /// <summary>
        /// Update organization.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="organizationInfo">Organization information object.</param>
        public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("organizationInfo", organizationInfo)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateOrganization), parameters);
        }

        /// <summary>
        /// Delete organization.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="organizationInfo">Organization information object.</param>
        public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("organizationInfo", organizationInfo)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DeleteOrganization), parameters);
        }

        /// <summary>
        /// Get organization by its id and name.
        /// </summary>
        public static string GetOrganization(this QlmLicense instance,
            string webServiceUrl,
            int organizationID,
            string eOrganizationName)
        {
            // The ID and the name are always sent together, whichever one the caller fills in.
            var parameters = new (string Key, object? Value)[]
            {
                ("organizationID", organizationID),
                ("eOrganizationName", eOrganizationName)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetOrganization), parameters);
        }

        /// <summary>
        /// Parse the organization web service response
        /// </summary>
        /// <param name="response">Response to parse</param>
        public static IQlmOrganizationInfo ParseOrganizationResponse(string response)
        {
            // Null or empty input returns null before any XML parsing. A caller gets the same null
            // for no reply as for an unusable one.
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            // Any exception while parsing or reading, such as malformed XML, is swallowed and ends
            // at the final return null. A half-filled object is never returned.
            try
            {
                XDocument xmldoc = XDocument.Parse(response);

                XElement rootElement = xmldoc.Root;
                string rootName = rootElement?.Name.LocalName;
                StringComparer.Ordinal.Compare(rootName, "ErrorMessage");

                // Descendants searches the whole document, not only the root's direct children.
                // The chain gives priority by name, not position. If any "organization_response"
                // element exists, the first one wins. Otherwise the first "organization" element
                // wins, even when an "organizations" element comes earlier in the document.
                XElement organizationResponseElement = xmldoc.Descendants("organization_response").FirstOrDefault() ??
                    xmldoc.Descendants("organization").FirstOrDefault() ??
                    xmldoc.Descendants("organizations").FirstOrDefault();

                // A reply that has none of the three element names, such as an error reply, yields
                // null rather than an empty object.
                if (organizationResponseElement == null)
                {
                    return null;
                }

                // Each block below reads a direct child of the matched element under one name and
                // falls back to a second spelling. Replies using either naming style fill the same
                // property.
                QlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

                // organization id
                {
                    XElement itemElement = organizationResponseElement.Element("organization_id") ??
                    organizationResponseElement.Element("organizationid");

                    string value = itemElement?.Value;

                    // A missing element or non-integer text sets the ID to 0, so 0 covers both
                    // "absent" and "unparsable". For example, "12" gives 12, while "12a" or ""
                    // gives 0.
                    organizationInfo.OrganizationID = int.TryParse(value, out int number) ? number : 0;
                }

                // organization name
                {
                    // The fallback "organization" is looked up as a child of the matched element,
                    // not as the matched element itself.
                    XElement itemElement = organizationResponseElement.Element("organization_name") ??
                    organizationResponseElement.Element("organization");

                    string value = itemElement?.Value;

                    // Missing text becomes an empty string, so this property is never null after
                    // parsing. The address, city and fax blocks follow the same rule.
                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    organizationInfo.OrganizationName = value;
                }

                // organization address
                {
                    // The fallback spelling here is "organization_addr1".
                    XElement itemElement = organizationResponseElement.Element("organization_addr") ??
                        organizationResponseElement.Element("organization_addr1");

                    string value = itemElement?.Value;

                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    organizationInfo.OrganizationAddress = value;
                }

                // primary contact id
                {
                    XElement itemElement = organizationResponseElement.Element("primary_contact_id") ??
                        organizationResponseElement.Element("primarycontactid");

                    string value = itemElement?.Value;

                    // Same rule as the organization ID: a missing or non-numeric value gives 0.
                    organizationInfo.PrimaryContactID = int.TryParse(value, out int number) ? number : 0;
                }

                // secondary contact id
                {
                    XElement itemElement = organizationResponseElement.Element("secondary_contact_id") ??
                        organizationResponseElement.Element("secondarycontactid");

                    string value = itemElement?.Value;

                    // Same 0 default as the other ID fields.
                    organizationInfo.SecondaryContactID = int.TryParse(value, out int number) ? number : 0;
                }

                // organization city
                {
                    XElement itemElement = organizationResponseElement.Element("organization_city") ??
                        organizationResponseElement.Element("organizationcity");

                    string value = itemElement?.Value;

                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    organizationInfo.OrganizationCity = value;
                }

                // organization fax
                {
                    // The fallback spelling here is "organization_fax_num".
                    XElement itemElement = organizationResponseElement.Element("organization_fax") ??
                        organizationResponseElement.Element("organization_fax_num");

                    string value = itemElement?.Value;

                    if (value == null)
                    {
                        value = string.Empty;
                    }

                    organizationInfo.OrganizationFax = value;
                }

                // organization license key
                {
                    // Here the name without underscores is tried first, the reverse of the other
                    // blocks.
                    XElement itemElement = organizationResponseElement.Element("organizationlicensekey") ??
                        organizationResponseElement.Element("organization_license_key");

                    string value = itemElement?.Value;

                    // bool.TryParse accepts only "true" or "false", in any case and with
                    // surrounding whitespace. Anything else, including "1" or a missing element,
                    // leaves the flag false.
                    organizationInfo.OrganizationLicenseKey = bool.TryParse(value, out bool flag) && flag;
                }

                return organizationInfo;
            }
            catch
            {
            }

            // Reached only when parsing or reading threw inside the try block.
            return null;
        }

        /// <summary>
        /// Check whether the QLM Server web service url is reachable or not.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        public static string Ping(this QlmLicense instance, string webServiceUrl)
        {
            // An empty array, not null, so the operation is called with no parameters at all.
            // TestUrl below does the same.
            var parameters = new (string Key, object? Value)[]
            {
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.Ping), parameters);
        }

        /// <summary>
        /// Checks the correctness of the configured address (URL) for the QLM Web Service. This address may include a load-balancing or failover server.
        /// </summary>
        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            var parameters = new (string Key, object? Value)[]
            {
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.TestUrl), parameters);
        }

        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eFeature", eFeature)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.IsOperationEnabled), parameters);
        }

        /// <summary>
        /// lastProductUpdate is sent with its current value and then overwritten from the reply.
        /// nameof(lastProductUpdate) passes the text "lastProductUpdate", so renaming this ref
        /// parameter also changes the name handed to the helper. response is passed by ref as well,
        /// so the returned string can differ from the raw reply.
        /// </summary>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eRequest", eRequest),
                ("lastProductUpdate", lastProductUpdate)
            };

            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DownloadProducts), parameters);
            WebServiceExtensionHelpers.ExtractLastUpdateAndDataSet(response, nameof(lastProductUpdate), ref lastProductUpdate, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// updatedUtcDate is sent exactly as given. Nothing here converts it to UTC or checks its
        /// Kind.
        /// </summary>
        public static string UploadProductsEx2(this QlmLicense instance,
            string webServiceUrl,
            string eVersion,
            string productsXml,
            DateTime updatedUtcDate,
            bool overwrite)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eVersion", eVersion),
                ("productsXml", productsXml),
                ("updatedUtcDate", updatedUtcDate),
                ("overwrite", overwrite)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UploadProductsEx2), parameters);
        }

        public static string UpdateProductLatestVersionInformation(this QlmLicense instance,
            string webServiceUrl,
            string eXmlVersionInformation,
            int productID, int majorVersion, int minorVersion)
        {
            // Unlike GetLicenseFile, the version numbers go out as "majorVersion" and
            // "minorVersion".
            var parameters = new (string Key, object? Value)[]
            {
                ("eXmlVersionInformation", eXmlVersionInformation),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateProductLatestVersionInformation), parameters);
        }

        /// <summary>
        /// Downloads affiliates.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eRequest">The xml request.</param>
        /// <param name="lastAffiliateUpdate">The last affiliate update</param>
        /// <param name="dataSet">To store data</param>
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            // Same flow as DownloadProducts. The ref date is sent first and then replaced from the
            // reply, and renaming lastAffiliateUpdate changes the name passed to the helper.
            var parameters = new (string Key, object? Value)[]
            {
                ("eRequest", eRequest),
                ("lastAffiliateUpdate", lastAffiliateUpdate)
            };

            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DownloadAffiliates), parameters);
            WebServiceExtensionHelpers.ExtractLastUpdateAndDataSet(response, nameof(lastAffiliateUpdate), ref lastAffiliateUpdate, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets user group information.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eUsername">The user name.</param>
        /// <param name="dataSet">To store data</param>
        public static string GetUserGroup(this QlmLicense instance,
            string webServiceUrl,
            string eUsername,
            ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eUsername", eUsername)
            };

            // response is passed by ref to ExtractDataSet, so the returned string can differ from
            // the raw reply. There is no date to update here.
            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetUserGroup), parameters);
            ResultSplitter.ExtractDataSet(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets computer information for the given activation key
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eActivationKey">The activation key - which is already activated on another computer.</param>
        /// <param name="dataSet">To store data</param>
        public static string DownloadComputerProperties(this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eActivationKey", eActivationKey)
            };

            // Same split as GetUserGroup. dataSet and the returned string are both set from one
            // reply.
            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DownloadComputerProperties), parameters);
            ResultSplitter.ExtractDataSet(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Downloads organizations
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eRequest">The xml request</param>
        /// <param name="lastUpdate">The last organization update</param>
        /// <param name="dataSet">To store data</param>
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eRequest", eRequest),
                ("lastUpdate", lastUpdate)
            };

            // This parameter is named lastUpdate, so the helper receives "lastUpdate", unlike the
            // more specific names used by the other Download methods.
            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DownloadOrganizations), parameters);
            WebServiceExtensionHelpers.ExtractLastUpdateAndDataSet(response, nameof(lastUpdate), ref lastUpdate, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets organization informations.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eFilter">The filter.</param>
        /// <param name="dataSet">To store data</param>
        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter,
            ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eFilter", eFilter)
            };

            // Same split as GetUserGroup, with the filter as the only key sent.
            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetOrganizations), parameters);
            ResultSplitter.ExtractDataSet(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Update an organization for all customers who have no organization and who are using the domain of the given organization name. 
        /// No organization will be updated if the given organization name is empty.
        /// Operation failed will also result if the given organization is unknow by the server.
        /// Outcome: Set organization name on customer for which organization is currently empty. 
        /// If two organizations share the same domain (like example.com and example.us), then both organization will be updated with the same email domain!
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eOrganization">The organization name.</param>
        /// <returns>Returns either an empty string, or an error message.</returns>
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eOrganization", eOrganization)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateCustomersOrganizationByDomain), parameters);
        }

        /// <summary>
        /// Update the organization for a single customer.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eOrganization">The organization name which will be applied on the customer matching the given email.</param>
        /// <param name="customerEmail">The customer email. If the email does not exist on the server, or if the organization is empty or not found on the server, nothing will happen.</param>
        /// <returns>Returns an empty string when everything goes well</returns>
        public static string UpdateCustomerOrganization(this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            string customerEmail)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eOrganization", eOrganization),
                ("customerEmail", customerEmail)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateCustomerOrganization), parameters);
        }

        /// <summary>
        /// Update the primary and secondary contact id of an organization
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eOrganization">The organization to update</param>
        /// <param name="primaryContactID">The primary contact id</param>
        /// <param name="secondaryContactID">The secondary contact id</param>
        /// <returns>Empty response upon success, otherwise returns a valid response</returns>
        public static string UpdateOrganizationContacts(this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            int primaryContactID,
            int secondaryContactID)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eOrganization", eOrganization),
                ("primaryContactID", primaryContactID),
                ("secondaryContactID", secondaryContactID)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UpdateOrganizationContacts), parameters);
        }

        /// <summary>
        /// Uploads queries.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eQueriesXml">The queries in xml</param>
        /// <returns>If everything goes well, returns an empty string. Otherwise, returns an error message.</returns>
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eQueriesXml", eQueriesXml)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.UploadQueries), parameters);
        }

        /// <summary>
        /// Downloads queries.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eRequest">the request in xml</param>
        /// <param name="lastQueriesUpdate">The last query update</param>
        /// <param name="dataSet">To store data</param>
        /// <returns>If everything goes well, returns an empty string. Otherwise, returns an error message.</returns>
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest,
            ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eRequest", eRequest),
                ("lastQueriesUpdate", lastQueriesUpdate)
            };

            // Same flow as DownloadProducts. The helper receives "lastQueriesUpdate" through
            // nameof.
            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DownloadQueries), parameters);
            WebServiceExtensionHelpers.ExtractLastUpdateAndDataSet(response, nameof(lastQueriesUpdate), ref lastQueriesUpdate, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Downloads vendors.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eRequest">the request in xml</param>
        /// <param name="lastVendorUpdate">The last vendor update</param>
        /// <param name="dataSet">To store data</param>
        /// <returns>If everything goes well, returns an empty string. Otherwise, returns an error message.</returns>
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest,
            ref DateTime lastVendorUpdate, ref string dataSet)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("eRequest", eRequest),
                ("lastVendorUpdate", lastVendorUpdate)
            };

            // Same flow as DownloadProducts. The helper receives "lastVendorUpdate" through
            // nameof.
            var response = LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.DownloadVendors), parameters);
            WebServiceExtensionHelpers.ExtractLastUpdateAndDataSet(response, nameof(lastVendorUpdate), ref lastVendorUpdate, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Gets product informations by its vendor product ID.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="vendorProductID">The vendor product ID</param>
        /// <returns>Either an error message, or a pipe delimited list of three numbers: ProductID, Major Version, Minor Version.</returns>
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl,
            string vendorProductID)
        {
            var parameters = new (string Key, object? Value)[]
            {
                ("vendorProductID", vendorProductID)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetProductByVendorProductID), parameters);
        }

        /// <summary>
        /// Parse `GetProductByVendorProductID`'s  response
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID,
            out int major, out int minor, out string result)
        {
            // Pure delegation to VendorProductResponseParser. The out values and the bool result
            // come straight from it.
            return VendorProductResponseParser.Parse(response, out productID, out major, out minor, out result);
        }

        /// <summary>
        /// Get Product Info.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">QLM Server web service URL.</param>
        /// <param name="eProductName">The product name.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="major">Major version.</param>
        /// <param name="minor">Minor version.</param>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl,
            string eProductName, int productID, int major, int minor)
        {
            // The versions go out as "major" and "minor", spelled differently from both
            // GetLicenseFile and UpdateProductLatestVersionInformation.
            var parameters = new (string Key, object? Value)[]
            {
                ("eProductName", eProductName),
                ("productID", productID),
                ("major", major),
                ("minor", minor)
            };

            return LicenseWebServiceCaller.Execute(instance, webServiceUrl, nameof(IQlmLicenseWebService.GetProductInfo), parameters);
        }
    }
}
