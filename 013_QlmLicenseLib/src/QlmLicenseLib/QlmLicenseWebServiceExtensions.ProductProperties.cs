/*
 * Extension methods on QlmLicense for the license web service. Every method except
 * ParseGetLatestVersionResponse sends one request through WebServiceInvoker to a fixed relative
 * endpoint, passing named parameters as (name, value) pairs. It returns the response string to the
 * caller. GetProductProperties also pulls a "data" value out of the response, and the two
 * latest-version methods run LatestVersionResponseParser to fill their ref outputs.
 * ParseGetLatestVersionResponse is a plain static helper that reads an XML response on its own,
 * and no state is shared between the methods.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The caller's dataSet is left untouched unless a "data" value is found, so it should be
        /// initialised before the call.
        /// </summary>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string data = null;

            // Send request and wait for response
            string result = WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/license/v2/properties", new (string, object)[] { ("ActivationKey", eActivationKey) });

            // result is passed by ref here as well, so the string returned is whatever TryRead
            // leaves in it, not necessarily the raw response.
            bool valueFound = PropertyReader.TryRead(result, "data", ref data, ref result);
            if (valueFound) { dataSet = data; }
            return result;
        }

        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/license/activationkey/properties/set", new (string, object)[] { ("ActivationKey", eActivationKey), ("ProductProperties", productProperties) });
        }

        /// <summary>
        /// The whole request is the single Filter value; this is the only method here that takes no
        /// activation key or account data.
        /// </summary>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/product/properties/update", new (string, object)[] { ("Filter", eFilter) });
        }

        /// <summary>
        /// latestVersion, downloadUrl and notes are filled by the parser, and the raw response JSON
        /// is returned unchanged so callers can inspect it themselves.
        /// </summary>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            string result = null;

            // Send request and wait for response
            string responseJson = WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/product/version/latest", new (string, object)[] { ("ProductID", productID), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion) });

            // Parse response
            LatestVersionResponseParser.Parse(responseJson, ref latestVersion, ref downloadUrl, ref notes, ref result);
            return responseJson;
        }

        /// <summary>
        /// Same flow as GetLatestVersion, but the request also carries the activation key and
        /// computer key, and it goes to the eligible-version endpoint.
        /// </summary>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            string result = null;

            // Send request and wait for response
            string responseJson = WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/product/version/eligible", new (string, object)[] { ("ActivationKey", activationKey), ("ComputerKey", computerKey), ("ProductID", productID), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion) });

            // Parse response
            LatestVersionResponseParser.Parse(responseJson, ref latestVersion, ref downloadUrl, ref notes, ref result);
            return responseJson;
        }

        /// <summary>
        /// Not an extension method, since it takes no QlmLicense instance.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // Every output is set to an empty string first, so a missing element yields "" rather
            // than null.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;

            XElement tree = XmlParser.Parse(response);
            // False is returned only when the response cannot be turned into a tree; a tree with
            // none of the expected elements still returns true.
            if (tree == null)
            {
                return false;
            }

            // Each of the four lookups walks GetLatestVersionResult to a child and is independent
            // of the others. For example, a response holding only latestVersion returns true, with
            // downloadUrl, notes and result left empty.
            XElement elem = XmlElementFinder.Find(tree, new string[] { "GetLatestVersionResult", "latestVersion" });
            bool valueFound = elem != null;
            if (valueFound)
            {
                latestVersion = ElementValueReader.Read(elem);
            }

            elem = XmlElementFinder.Find(tree, new string[] { "GetLatestVersionResult", "downloadUrl" });
            valueFound = elem != null;
            if (valueFound)
            {
                downloadUrl = ElementValueReader.Read(elem);
            }

            elem = XmlElementFinder.Find(tree, new string[] { "GetLatestVersionResult", "notes" });
            valueFound = elem != null;
            if (valueFound)
            {
                notes = ElementValueReader.Read(elem);
            }

            elem = XmlElementFinder.Find(tree, new string[] { "GetLatestVersionResult", "result" });
            valueFound = elem != null;
            if (valueFound)
            {
                result = ElementValueReader.Read(elem);
            }
            return true;
        }

        /// <summary>
        /// The flag is sent as a bool value, not a string, and its encoding is left to
        /// WebServiceInvoker.
        /// </summary>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList) 
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/license/v2/programs/join", new (string, object)[] { ("CustomerEmail", eCustomerEmail), ("IncludeInMailList", includeInMailList) });
        }

        /// <summary>
        /// UpdatedUtcDate is passed as a DateTime object, so its wire format depends on how
        /// WebServiceInvoker serialises it.
        /// </summary>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/affiliates/upload", new (string, object)[] { ("AffiliatesXml", eAffiliatesXml), ("UpdatedUtcDate", updatedUtcDate) });
        }

        /// <summary>
        /// The XML properties string is sent as is under PropertiesXml.
        /// </summary>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/computer/properties/json", new (string, object)[] { ("PropertiesXml", ePropertiesXml) });
        }

        /// <summary>
        /// Same shape as UploadAffiliates: an XML payload plus a DateTime sent as UpdatedUtcDate.
        /// </summary>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/organizations/upload", new (string, object)[] { ("OrganizationsXml", eOrganizationsXml), ("UpdatedUtcDate", updatedUtcDate) });
        }

        /// <summary>
        /// Unlike the affiliate and organization uploads, no timestamp is sent with the accounts.
        /// </summary>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/useraccounts/upload", new (string, object)[] { ("UserAccountsXml", eUserAccountsXml) });
        }

        /// <summary>
        /// The account identifier is sent under the CustomerEmail key to the grace-period endpoint.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount) {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/exceptions/limitgraceperiod/turnoff", new (string, object)[] { ("CustomerEmail", userAccount) });
        }

        /// <summary>
        /// Both the serialized account string and the account object are sent, under separate keys.
        /// </summary>
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/useraccounts/add", new (string, object)[] { ("UserAccountJson", eUserAccount), ("UserAccount", ua) });
        }

        /// <summary>
        /// Takes the same parameter pair as CreateUserAccount but posts to the update endpoint.
        /// </summary>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua) {
            // Send request and wait for response
            return WebServiceInvoker.Invoke(instance, webServiceUrl, "/api/useraccounts/update", new (string, object)[] { ("UserAccountJson", eUserAccount), ("UserAccount", ua) });
        }
    }
}
