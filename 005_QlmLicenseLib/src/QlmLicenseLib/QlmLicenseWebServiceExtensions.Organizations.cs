/*
 * Extension methods on QlmLicense that each call a named license-server operation at a
 * caller-supplied web service URL through HttpPostSoapRequest, passing the arguments as (parameter
 * name, value) pairs and returning the response string unchanged. Callers interpret that string
 * themselves. For organization lookups, ParseOrganizationResponse turns the XML text returned by
 * GetOrganization into an IQlmOrganizationInfo. The parser is a plain static method, not an
 * extension, so the caller posts the request first and then hands the string over. No state is
 * kept between calls.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods that implement additional QLM license server XML response parsers and 
    /// XML web service clients.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        #region QLM Web Service Wrappers

        /// <summary>
        /// Deletes a user on the portal.
        /// </summary>
        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
        {
            // The first tuple item is the operation's parameter name and the second its value, so
            // the boolean goes in boxed as an object; any null or error response comes straight
            // back to the caller.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "DeleteUserEx", new ValueTuple<string, object>("eCustomerEmail", eCustomerEmail), new ValueTuple<string, object>("deleteUserAccount", deleteUserAccount));
            return response;
        }

        /// <summary>
        /// Checks the validity of the Activation Key.
        /// </summary>
        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            // Only the key is sent, unlike IsLicenseKeyActivated below, which also sends a
            // computer identifier.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "IsLicenseKeyValid", new ValueTuple<string, object>("eActivationKey", eActivationKey));
            return response;
        }

        /// <summary>
        /// Checks if the Activation Key is registered/activated.
        /// </summary>
        public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            string response = instance.HttpPostSoapRequest(webServiceUrl, "IsLicenseKeyActivated", new ValueTuple<string, object>("eActivationKey", eActivationKey), new ValueTuple<string, object>("computerID", computerID));
            return response;
        }

        /// <summary>
        /// Gets the remaining activations for an Activation Key.
        /// </summary>
        public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            string response = instance.HttpPostSoapRequest(webServiceUrl, "GetRemainingActivations", new ValueTuple<string, object>("eActivationKey", eActivationKey));
            return response;
        }

        /// <summary>
        /// Adds an organization.
        /// </summary>
        public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            // The whole QlmOrganizationInfo object is passed as one parameter value;
            // HttpPostSoapRequest decides how it is written into the request.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "AddOrganization", new ValueTuple<string, object>("organizationInfo", organizationInfo));
            return response;
        }

        /// <summary>
        /// Updates an organization.
        /// </summary>
        public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            string response = instance.HttpPostSoapRequest(webServiceUrl, "UpdateOrganization", new ValueTuple<string, object>("organizationInfo", organizationInfo));
            return response;
        }

        /// <summary>
        /// Deletes an organization.
        /// </summary>
        public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            // The full organization object is sent even for a delete, matching AddOrganization and
            // UpdateOrganization.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "DeleteOrganization", new ValueTuple<string, object>("organizationInfo", organizationInfo));
            return response;
        }

        /// <summary>
        /// Gets an organization. 
        /// </summary>
        public static string GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string eOrganizationName)
        {
            // Both the numeric ID and the name are always sent, so callers supply both arguments;
            // the returned XML can be passed to ParseOrganizationResponse.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "GetOrganization", new ValueTuple<string, object>("organizationID", organizationID), new ValueTuple<string, object>("eOrganizationName", eOrganizationName));
            return response;
        }

        /// <summary>
        /// Returns null in three cases: the input is null or empty, no organization element is
        /// found under any accepted spelling, or any exception is thrown while parsing. Otherwise
        /// it returns a new QlmOrganizationInfo whose fields are filled leniently.
        /// </summary>
        public static IQlmOrganizationInfo ParseOrganizationResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }
            else
            {
                QlmOrganizationInfo organizationInfo;
                try
                {
                    // Malformed XML makes XDocument.Parse throw; the catch below turns that into a
                    // null result instead of letting it reach the caller.
                    XDocument responseXml = XDocument.Parse(response);

                    // Descendants searches the whole tree, so the element can sit at any depth,
                    // and the first match is used. The spellings are tried in order: underscore,
                    // hyphen, then the "organisation" variant.
                    XElement organizationElement = responseXml.Descendants("organization_info").FirstOrDefault();
                    if (organizationElement == null)
                    {
                        organizationElement = responseXml.Descendants("organization-info").FirstOrDefault();
                    }
                    if (organizationElement == null)
                    {
                        organizationElement = responseXml.Descendants("organisation_info").FirstOrDefault();
                    }
                    if (organizationElement == null)
                    {
                        return null;
                    }

                    organizationInfo = new QlmOrganizationInfo();

                    // Element looks only at direct children of the organization element. Each
                    // field tries the underscore name first and falls back to the hyphenated one.
                    string organizationIDstr = organizationElement.Element("organization_id")?.Value;
                    if (organizationIDstr == null)
                    {
                        organizationIDstr = organizationElement.Element("organization-id")?.Value;
                    }
                    int organizationID;
                    // int.TryParse fails on null, empty or non-numeric text, so a missing or bad
                    // ID becomes 0. For example, "42" gives 42, while "abc" or an absent element
                    // gives 0.
                    organizationInfo.OrganizationID = int.TryParse(organizationIDstr, out organizationID) ? organizationID : 0;

                    string name = organizationElement.Element("organization_name")?.Value;
                    if (name == null)
                    {
                        name = organizationElement.Element("organization-name")?.Value;
                        if (name == null)
                        {
                            // Text fields fall back to the empty string, so OrganizationName,
                            // Address1, Email and Country are never null in a returned object.
                            name = string.Empty;
                        }
                    }
                    organizationInfo.OrganizationName = name;

                    string address = organizationElement.Element("organization_address1")?.Value;
                    if (address == null)
                    {
                        address = organizationElement.Element("organization-address1")?.Value;
                        if (address == null)
                        {
                            address = string.Empty;
                        }
                    }
                    organizationInfo.OrganizationAddress1 = address;

                    // Both hyphenated fallbacks spell each word separately, so
                    // "organization-reseller-id" and "organization-private1-id" are matched, not
                    // "organization-reseller_id".
                    string resellerIDstr = organizationElement.Element("organization_reseller_id")?.Value;
                    if (resellerIDstr == null)
                    {
                        resellerIDstr = organizationElement.Element("organization-reseller-id")?.Value;
                    }
                    int resellerID;
                    // As with the organization ID, a missing or unparsable reseller ID is stored
                    // as 0.
                    organizationInfo.OrganizationResellerID = int.TryParse(resellerIDstr, out resellerID) ? resellerID : 0;

                    string private1IDstr = organizationElement.Element("organization_private1_id")?.Value;
                    if (private1IDstr == null)
                    {
                        private1IDstr = organizationElement.Element("organization-private1-id")?.Value;
                    }
                    int private1ID;
                    // A missing or unparsable value here is also stored as 0.
                    organizationInfo.OrganizationPrivate1ID = int.TryParse(private1IDstr, out private1ID) ? private1ID : 0;

                    string email = organizationElement.Element("organization_email")?.Value;
                    if (email == null)
                    {
                        email = organizationElement.Element("organization-email")?.Value;
                        if (email == null)
                        {
                            email = string.Empty;
                        }
                    }
                    organizationInfo.OrganizationEmail = email;

                    string country = organizationElement.Element("organization_country")?.Value;
                    if (country == null)
                    {
                        country = organizationElement.Element("organization-country")?.Value;
                        if (country == null)
                        {
                            country = string.Empty;
                        }
                    }
                    organizationInfo.OrganizationCountry = country;

                    string url = organizationElement.Element("organization_url")?.Value;
                    if (url == null)
                    {
                        url = organizationElement.Element("organization-url")?.Value;
                    }
                    bool isActive;
                    organizationInfo.OrganizationIsActive = bool.TryParse(url, out isActive) && isActive;
                }
                catch
                {
                    // Setting null here makes the single return below serve both the success path
                    // and the failure path.
                    organizationInfo = null;
                }

                return organizationInfo;
            }
        }

        /// <summary>
        /// Sends a ping request to the QLM web server.
        /// </summary>
        public static string Ping(this QlmLicense instance, string webServiceUrl)
        {
            // Ping and TestUrl send only the operation name, with no parameter pairs.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "Ping");
            return response;
        }

        /// <summary>
        /// Tests if the QLM portal is accessible.
        /// </summary>
        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            string response = instance.HttpPostSoapRequest(webServiceUrl, "TestUrl");
            return response;
        }

        /// <summary>
        /// Gets whether the specified feature is enabled.
        /// </summary>
        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
        {
            // The feature name is passed through as given; whatever the server says about it is
            // returned as raw text.
            string response = instance.HttpPostSoapRequest(webServiceUrl, "IsOperationEnabled", new ValueTuple<string, object>("eFeature", eFeature));
            return response;
        }
        #endregion
    }
}
