/*
 * Wraps named web service operations as extension methods on QlmLicense and turns one kind of XML
 * reply into an organization object. Each wrapper passes the URL, its own method name (via nameof)
 * as the operation name, and its arguments as name and value pairs to InvokeWebServiceRequestEx,
 * then returns that call's string unchanged. The wrappers hold no state, so they can be called in
 * any order. ParseOrganizationResponse stands apart: it reads a response string, such as one from
 * GetOrganization, and builds a QlmOrganizationInfo or returns null.
 */
namespace QlmLicenseLib
{
  using System;
  using System.Linq;
  using System.Xml.Linq;

    public static class QlmLicenseWebServiceExtensions
  {
    /// <summary>
    /// The operation name comes from nameof, so renaming this method also changes the operation
    /// name sent to the service.
    /// </summary>
    public static string DeleteUserEx(
      this QlmLicense instance,
      string webServiceUrl,
      string eCustomerEmail,
      bool deleteUserAccount)
    {
      // Argument names here are literal strings, so renaming the C# parameters does not change the
      // names sent.
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (DeleteUserEx), (ValueTuple<string, object>) ("eCustomerEmail", (object) eCustomerEmail), (ValueTuple<string, object>) ("deleteUserAccount", (object) deleteUserAccount));
    }

    public static string IsLicenseKeyValid(
      this QlmLicense instance,
      string webServiceUrl,
      string eActivationKey)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (IsLicenseKeyValid), (ValueTuple<string, object>) ("eActivationKey", (object) eActivationKey));
    }

    public static string IsLicenseKeyActivated(
      this QlmLicense instance,
      string webServiceUrl,
      string eActivationKey,
      string computerID)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (IsLicenseKeyActivated), (ValueTuple<string, object>) ("eActivationKey", (object) eActivationKey), (ValueTuple<string, object>) ("computerID", (object) computerID));
    }

    public static string GetRemainingActivations(
      this QlmLicense instance,
      string webServiceUrl,
      string eActivationKey)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (GetRemainingActivations), (ValueTuple<string, object>) ("eActivationKey", (object) eActivationKey));
    }

    public static string AddOrganization(
      this QlmLicense instance,
      string webServiceUrl,
      QlmOrganizationInfo organizationInfo)
    {
      // This argument name comes from nameof(organizationInfo), so renaming the parameter changes
      // the name sent; UpdateOrganization and DeleteOrganization work the same way.
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (AddOrganization), (ValueTuple<string, object>) (nameof (organizationInfo), (object) organizationInfo));
    }

    public static string UpdateOrganization(
      this QlmLicense instance,
      string webServiceUrl,
      QlmOrganizationInfo organizationInfo)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (UpdateOrganization), (ValueTuple<string, object>) (nameof (organizationInfo), (object) organizationInfo));
    }

    public static string DeleteOrganization(
      this QlmLicense instance,
      string webServiceUrl,
      QlmOrganizationInfo organizationInfo)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (DeleteOrganization), (ValueTuple<string, object>) (nameof (organizationInfo), (object) organizationInfo));
    }

    public static string GetOrganization(
      this QlmLicense instance,
      string webServiceUrl,
      int organizationID,
      string eOrganizationName)
    {
      // Both the numeric ID, boxed as an int, and the name are always sent, even when only one is
      // meaningful to the caller.
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (GetOrganization), (ValueTuple<string, object>) ("organizationID", (object) organizationID), (ValueTuple<string, object>) ("eOrganizationName", (object) eOrganizationName));
    }

        /// <summary>
        /// Not an extension method and makes no service call; null or empty input returns null
        /// before any parsing.
        /// </summary>
        public static IQlmOrganizationInfo ParseOrganizationResponse(
      string response)
    {
      if (string.IsNullOrEmpty(response))
        return (IQlmOrganizationInfo) null;
      try
      {
        // Malformed XML makes Parse throw, and the empty catch below turns that into a null
        // result.
        XDocument xmlResponseDocument = XDocument.Parse(response);
        // The first element named result anywhere in the document wins, then Customer, then
        // CustomerOrganization; if none exists the result is null.
        XElement xelement = xmlResponseDocument.Descendants((XName) "result").FirstOrDefault<XElement>() ?? xmlResponseDocument.Descendants((XName) "Customer").FirstOrDefault<XElement>() ?? xmlResponseDocument.Descendants((XName) "CustomerOrganization").FirstOrDefault<XElement>();
        if (xelement == null)
          return (IQlmOrganizationInfo) null;
        QlmOrganizationInfo qlmOrganizationInfo = new QlmOrganizationInfo();
        int result1;
        // Each field tries one element name and then a fallback; int.TryParse fails on a missing
        // element (null) or non-numeric text, leaving 0. For example, a result element holding
        // only ID 7 and Organization North yields ID 7, name "North", and empty strings or 0
        // elsewhere.
        qlmOrganizationInfo.CustomerOrganizationID = int.TryParse(xelement.Element((XName) "CustomerOrganizationID")?.Value ?? xelement.Element((XName) "ID")?.Value, out result1) ? result1 : 0;
        // String fields fall back to the empty string, never null, when neither element exists.
        qlmOrganizationInfo.CustomerOrganizationName = xelement.Element((XName) "Name")?.Value ?? xelement.Element((XName) "Organization")?.Value ?? string.Empty;
        qlmOrganizationInfo.CustomerOrganizationEmail = xelement.Element((XName) "EmailAddress")?.Value ?? xelement.Element((XName) "Email")?.Value ?? string.Empty;
        int result2;
        qlmOrganizationInfo.CustomerOrganizationCreated = int.TryParse(xelement.Element((XName) "Description")?.Value ?? xelement.Element((XName) "Desc")?.Value, out result2) ? result2 : 0;
        int result3;
        qlmOrganizationInfo.CustomerOrganizationRegion = int.TryParse(xelement.Element((XName) "State")?.Value ?? xelement.Element((XName) "Region")?.Value, out result3) ? result3 : 0;
        qlmOrganizationInfo.CustomerOrganizationCountry = xelement.Element((XName) "Country")?.Value ?? xelement.Element((XName) "CountryCode")?.Value ?? string.Empty;
        qlmOrganizationInfo.CustomerOrganizationTown = xelement.Element((XName) "City")?.Value ?? xelement.Element((XName) "Town")?.Value ?? string.Empty;
        // bool.TryParse accepts only true or false text, ignoring case, so values such as 1 or yes
        // leave Disabled false.
        qlmOrganizationInfo.CustomerOrganizationDisabled = bool.TryParse(xelement.Element((XName) "DisableInterfaceAccess")?.Value ?? xelement.Element((XName) "Disabled")?.Value, out bool result4) && result4;
        return (IQlmOrganizationInfo) qlmOrganizationInfo;
      }
      catch
      {
      }
      // Reached only after the try block threw, since every path inside it returns.
      return (IQlmOrganizationInfo) null;
    }

    /// <summary>
    /// Ping and TestUrl send nothing besides the URL and the operation name.
    /// </summary>
    public static string Ping(this QlmLicense instance, string webServiceUrl)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (Ping));
    }

    public static string TestUrl(this QlmLicense instance, string webServiceUrl)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (TestUrl));
    }

    public static string IsOperationEnabled(
      this QlmLicense instance,
      string webServiceUrl,
      string eFeature)
    {
      return instance.InvokeWebServiceRequestEx(webServiceUrl, nameof (IsOperationEnabled), (ValueTuple<string, object>) ("eFeature", (object) eFeature));
    }
  }
}
