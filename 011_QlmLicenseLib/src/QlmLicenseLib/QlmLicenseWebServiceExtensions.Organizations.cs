/*
 * Extension methods on QlmLicense that call named web-service operations, plus a parser that turns
 * an organization response into an info object. Each call method hands MakeHttpRequest the service
 * URL, an operation name and an array of name/value tuples, then casts the returned object to
 * string. A non-string result makes that cast throw an InvalidCastException.
 * ParseOrganizationResponse is a plain static method, not an extension, and is independent of the
 * calls. No state is shared, so the methods can be called in any order.
 */
using System;
using System.Linq;
using QlmLicenseLib;
using QlmServerUtils;
using System.Diagnostics;
using System.Xml.Linq;
using System.Reflection.Emit;


namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {  
        public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
        {
            // The first item of each tuple is a string literal, so renaming the C# parameter
            // leaves the name passed to MakeHttpRequest unchanged; the bool is boxed into the
            // object slot.
            return (string)instance.MakeHttpRequest(webServiceUrl, "UpdatePrivacyConsent", new (string, object)[] {
                ("eCustomerEmail", eCustomerEmail),
                ("consent", consent)
            });
        }

        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "DeleteUserEx", new (string, object)[] {
                ("eCustomerEmail", eCustomerEmail),
                ("deleteUserAccount", deleteUserAccount)
            });
        }

        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "IsLicenseKeyValid", new (string, object)[] {
                ("eActivationKey", eActivationKey)
            });
        }

        public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "IsLicenseKeyActivated", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("computerID", computerID )
            });
        }

        public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "GetRemainingActivations", new (string, object)[] {
                ("eActivationKey", eActivationKey)
            });
        }

        public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "AddOrganization", new (string, object)[] {
                ("organizationInfo", organizationInfo)
            });
        }

        public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "UpdateOrganization", new (string, object)[] {
                ("organizationInfo", organizationInfo)
            });
        }

        public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return (string)instance.MakeHttpRequest(webServiceUrl, "DeleteOrganization", new (string, object)[] {
                ("organizationInfo", organizationInfo)
            });
        }

        public static string GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string eOrganizationName)
        {
            // Both the ID and the name are always passed together; nothing here chooses between
            // them or checks that either is set.
            return (string)instance.MakeHttpRequest(webServiceUrl, "GetOrganization", new (string, object)[] {
                ("organizationID", organizationID),
                ("eOrganizationName", eOrganizationName )
            });
        }

        public static IQlmOrganizationInfo ParseOrganizationResponse(String response)
        {
            // These two variables are reused as the out targets of every TryParse below, so each
            // value is read right after its own parse.
            int intResult;
            bool boolResult;
            // A null or empty response returns null before any XML parsing is attempted.
            if (String.IsNullOrEmpty(response)) return null;
            try
            {
                XDocument doc = XDocument.Parse(response);
                // The root's namespace qualifies every element lookup, so responses with a default
                // namespace still match.
                var ns = doc.Root?.Name.Namespace ?? XNamespace.None;
                // The record element is looked for as Struct, then Table, then
                // QlmOrganizationInfo, taking the first match in document order. A document
                // holding both Table and Struct uses Struct.
                XElement structElement = doc.Descendants(ns + "Struct").FirstOrDefault();
                if (structElement == null) structElement = doc.Descendants(ns + "Table").FirstOrDefault();
                if (structElement == null) structElement = doc.Descendants(ns + "QlmOrganizationInfo").FirstOrDefault();
                if (structElement == null) return null;

                var result = new QlmOrganizationInfo();
                // Each field tries the namespaced name first and then the bare name. A missing
                // element gives null, TryParse fails, and the field becomes 0. For example, "42"
                // gives 42, while "abc" or an absent element gives 0.
                result.OrganizationID = int.TryParse((structElement.Element(ns + "OrganizationID")?.Value ?? structElement.Element("OrganizationID")?.Value), out intResult) ? intResult : 0;
                // Missing string fields become String.Empty, never null.
                result.OrganizationName = structElement.Element(ns + "OrganizationName")?.Value ?? structElement.Element("OrganizationName")?.Value ?? String.Empty;
                result.OrganizationAddress1 = structElement.Element(ns + "OrganizationAddress1")?.Value ?? structElement.Element("OrganizationAddress1")?.Value ?? String.Empty;
                result.OrganizationAddressCountry = int.TryParse((structElement.Element(ns + "OrganizationAddressCountry")?.Value ?? structElement.Element("OrganizationAddressCountry")?.Value), out intResult) ? intResult : 0;
                result.OrganizationAddressState = int.TryParse((structElement.Element(ns + "OrganizationAddressState")?.Value ?? structElement.Element("OrganizationAddressState")?.Value), out intResult) ? intResult : 0;
                result.OrganizationAddressPhone = structElement.Element(ns + "OrganizationAddressPhone")?.Value ?? structElement.Element("OrganizationAddressPhone")?.Value ?? String.Empty;
                result.OrganizationEmail = structElement.Element(ns + "OrganizationEmail")?.Value ?? structElement.Element("OrganizationEmail")?.Value ?? String.Empty;
                // Active is true only when the text parses as a Boolean and is true.
                // Boolean.TryParse ignores case, so "True" and "true" work, but "1" gives false.
                result.Active = Boolean.TryParse(structElement.Element(ns + "Active")?.Value ?? structElement.Element("Active")?.Value, out boolResult) && boolResult;

                return result;
            }
            catch { }

            // Any exception in the try block is swallowed and ends here, so malformed XML gives
            // the same null as a response with no record element.
            return null;
        }


        #region Debug and Test Methods

        public static string Ping(this QlmLicense instance, string webServiceUrl)
        {
            // No parameters are sent; Array.Empty returns a shared empty array instead of
            // allocating a new one.
            return (string)instance.MakeHttpRequest(webServiceUrl, "Ping", Array.Empty<(string, object)>());
        }

        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            // Like Ping, this sends only the operation name with an empty parameter array and
            // returns the raw string.
            return (string)instance.MakeHttpRequest(webServiceUrl, "TestUrl", Array.Empty<(string, object)>());
        }
        #endregion



    }
}
