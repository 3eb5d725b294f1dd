/*
 * Extension methods on QlmLicense forward requests to a license web service and return its raw
 * string reply. Each wrapper hands WebServiceInvoker.CallService the instance, the service URL, a
 * fixed operation name and any arguments as name/value tuples. No state is kept between calls, so
 * they need no particular order. A separate static parser turns an organization XML string into a
 * QlmOrganizationInfo. It fills in defaults rather than failing when elements are missing or
 * malformed.
 */
using System.Linq;
using System.Xml.Linq;
using QlmServerUtils;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    // ---- Basic QLM service methods ----

    public static string Ping(this QlmLicense instance, string webServiceUrl)
    {
        // The reply is returned as is, with no parsing or error checking, so callers must
        // interpret the string themselves.
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmPing");
    }

    public static string TestUrl(this QlmLicense instance, string webServiceUrl)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmTestUrl");
    }

    public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmIsOperationEnabled",
            ("eFeature", eFeature));
    }

    public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmIsLicenseKeyValid",
            ("eActivationKey", eActivationKey));
    }

    public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
    {
        // Both arguments go in a single call, in the order given, with the tuple names as the
        // parameter names.
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmIsLicenseKeyActivated",
            ("eActivationKey", eActivationKey), ("computerID", computerID));
    }

    public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmGetRemainingActivations",
            ("eActivationKey", eActivationKey));
    }

    // ---- Organization methods ----

    public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmAddOrganization",
            ("organizationInfo", organizationInfo));
    }

    public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmUpdateOrganization",
            ("organizationInfo", organizationInfo));
    }

    public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
    {
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmDeleteOrganization",
            ("organizationInfo", organizationInfo));
    }

    public static string GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string eOrganizationName)
    {
        // The numeric ID and the name are always sent together; this wrapper does not choose
        // between them.
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmGetOrganization",
            ("organizationID", organizationID), ("eOrganizationName", eOrganizationName));
    }

    public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
    {
        // The boolean flag is passed as a typed value rather than as text.
        return WebServiceInvoker.CallService(instance, webServiceUrl, "QlmDeleteUserEx",
            ("eCustomerEmail", eCustomerEmail), ("deleteUserAccount", deleteUserAccount));
    }

    /// <summary>
    /// Parses a QlmOrganizationInfo from an organization response XML.
    /// </summary>
    public static IQlmOrganizationInfo? ParseOrganizationResponse(string response)
    {
        // A null or empty reply yields null without attempting XML parsing.
        if (string.IsNullOrEmpty(response))
            return null;

        try
        {
            XDocument doc = XDocument.Parse(response);

            // The lookup order matters: a QlmLicenseWebServiceResult element anywhere in the
            // document wins over QlmOrganization, which wins over Organization. Only the first
            // match in document order is used.
            XElement? orgElement = doc.Descendants("QlmLicenseWebServiceResult").FirstOrDefault();
            orgElement ??= doc.Descendants("QlmOrganization").FirstOrDefault();
            orgElement ??= doc.Descendants("Organization").FirstOrDefault();
            if (orgElement == null)
                return null;

            QlmOrganizationInfo info = new QlmOrganizationInfo();
            // Each field tries its primary element name and falls back to the alternate only when
            // the primary is absent. For example, if OrganizationID is present with the text
            // "abc", OrganizationId is never read, TryParse fails, and the ID becomes 0.
            info.OrganizationID = int.TryParse(orgElement.Element("OrganizationID")?.Value ?? orgElement.Element("OrganizationId")?.Value, out int id) ? id : 0;
            // String fields default to empty, so they are never null after parsing.
            info.Name = orgElement.Element("Name")?.Value ?? orgElement.Element("OrganizationName")?.Value ?? string.Empty;
            info.Address = orgElement.Element("Address")?.Value ?? orgElement.Element("OrganizationAddress")?.Value ?? string.Empty;
            info.MaxCustomers = int.TryParse(orgElement.Element("MaxCustomers")?.Value ?? orgElement.Element("Seats")?.Value, out int maxCustomers) ? maxCustomers : 0;
            info.CustomerCount = int.TryParse(orgElement.Element("CustomerCount")?.Value ?? orgElement.Element("Count")?.Value, out int customerCount) ? customerCount : 0;
            info.Phone = orgElement.Element("Phone")?.Value ?? orgElement.Element("PhoneNumber")?.Value ?? string.Empty;
            info.EmailAddress = orgElement.Element("EmailAddress")?.Value ?? orgElement.Element("Email")?.Value ?? string.Empty;
            // IsActive is true only when the text parses as a boolean true, such as "true" or
            // "True". Values like "1" or a missing element give false.
            info.IsActive = bool.TryParse(orgElement.Element("IsActive")?.Value ?? orgElement.Element("Active")?.Value, out bool active) && active;

            return info;
        }
        catch
        {
            // Malformed XML or any other exception also yields null, so callers cannot tell a bad
            // reply from a missing organization element.
            return null;
        }
    }
}
